// Stands in for the AWS SDK for Unity: Amazon.S3.Model (the request and response types of the S3 calls).
using System.Collections.Generic;
using System.IO;
using Amazon.Runtime;

namespace Amazon.S3.Model
{
    public class S3Bucket
    {
        public string BucketName { get; set; }
    }

    public class S3Object
    {
        // Relative path inside the bucket, '/' separated.
        public string Key { get; set; }
    }

    public class KeyVersion
    {
        public string Key { get; set; }
    }

    public class ListBucketsRequest : AmazonWebServiceRequest
    {
    }

    public class ListBucketsResponse : AmazonWebServiceResponse
    {
        public List<S3Bucket> Buckets { get; set; } = new List<S3Bucket>();
    }

    /// <summary>
    /// Empty in this stub, unlike the SDK's GetObjectRequest, which carries BucketName and Key.
    /// </summary>
    public class GetObjectRequest : AmazonWebServiceRequest
    {
    }

    public class GetObjectResponse : AmazonWebServiceResponse
    {
        public Stream ResponseStream { get; set; }
    }

    public class ListObjectsRequest : AmazonWebServiceRequest
    {
        public string BucketName { get; set; }

        public string Prefix { get; set; }
    }

    public class ListObjectsResponse : AmazonWebServiceResponse
    {
        public List<S3Object> S3Objects { get; set; } = new List<S3Object>();
    }

    public class PostObjectRequest : AmazonWebServiceRequest
    {
        public string Bucket { get; set; }

        public string Key { get; set; }

        public Stream InputStream { get; set; }

        public S3CannedACL CannedACL { get; set; }

        public RegionEndpoint Region { get; set; }
    }

    public class PostObjectResponse : AmazonWebServiceResponse
    {
    }

    public class DeleteObjectsRequest : AmazonWebServiceRequest
    {
        public string BucketName { get; set; }

        public List<KeyVersion> Objects { get; set; } = new List<KeyVersion>();
    }

    /// <summary>
    /// Empty in this stub; the SDK's response lists DeletedObjects and DeleteErrors.
    /// </summary>
    public class DeleteObjectsResponse : AmazonWebServiceResponse
    {
    }
}
