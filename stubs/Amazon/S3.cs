// Stands in for the AWS SDK for Unity: Amazon.S3. The service is a folder of this machine
// (AmazonS3Client.ServiceFolder): one subfolder a bucket, keys are '/'-separated relative paths in it.
// A full-game purchase record (a key ending in purchasedFullGame.bgs) is the store's answer, and the
// store always refuses: for this stand-in that record never exists. A get of it answers as for a
// missing key and a listing leaves it out, even when such a file lies in the folder.
using System;
using System.Collections.Generic;
using System.IO;
using Amazon.Runtime;
using Amazon.S3.Model;

namespace Amazon.S3
{
    public class S3CannedACL
    {
        public static readonly S3CannedACL Private = new S3CannedACL();

        private S3CannedACL()
        {
        }
    }

    public class AmazonS3Exception : Exception
    {
        public AmazonS3Exception(string message) : base(message)
        {
        }
    }

    public interface IAmazonS3
    {
        void ListBucketsAsync(ListBucketsRequest request, AmazonServiceCallback<ListBucketsRequest, ListBucketsResponse> callback);

        void GetObjectAsync(string bucketName, string key, AmazonServiceCallback<GetObjectRequest, GetObjectResponse> callback);

        void ListObjectsAsync(ListObjectsRequest request, AmazonServiceCallback<ListObjectsRequest, ListObjectsResponse> callback);

        void PostObjectAsync(PostObjectRequest request, AmazonServiceCallback<PostObjectRequest, PostObjectResponse> callback);

        void DeleteObjectsAsync(DeleteObjectsRequest request, AmazonServiceCallback<DeleteObjectsRequest, DeleteObjectsResponse> callback);
    }

    // Each call does its file work at once; the callback comes back through UnityInitializer's
    // dispatcher (a later frame, main thread), or at once when none is attached.
    public class AmazonS3Client : IAmazonS3
    {
        private const string PurchaseRecord = "purchasedFullGame.bgs";

        private static string serviceFolder;

        // Credentials and region are accepted and ignored.
        public AmazonS3Client(string awsAccessKeyId, string awsSecretAccessKey, RegionEndpoint region)
        {
        }

        // The folder standing for the service. From AWS_S3_FOLDER, default <cwd>/S3; null restores the default.
        public static string ServiceFolder
        {
            get
            {
                if (serviceFolder == null)
                {
                    var fromEnvironment = Environment.GetEnvironmentVariable("AWS_S3_FOLDER");
                    serviceFolder = string.IsNullOrEmpty(fromEnvironment)
                        ? Path.Combine(Directory.GetCurrentDirectory(), "S3")
                        : fromEnvironment;
                }
                return serviceFolder;
            }
            set
            {
                serviceFolder = value;
            }
        }

        public void ListBucketsAsync(ListBucketsRequest request, AmazonServiceCallback<ListBucketsRequest, ListBucketsResponse> callback)
        {
            Answer(request, callback, () =>
            {
                var response = new ListBucketsResponse();
                if (Directory.Exists(ServiceFolder))
                {
                    var names = new List<string>();
                    foreach (var folder in Directory.GetDirectories(ServiceFolder))
                    {
                        names.Add(Path.GetFileName(folder));
                    }
                    names.Sort(StringComparer.Ordinal);
                    foreach (var name in names)
                    {
                        response.Buckets.Add(new S3Bucket { BucketName = name });
                    }
                }
                return response;
            });
        }

        public void GetObjectAsync(string bucketName, string key, AmazonServiceCallback<GetObjectRequest, GetObjectResponse> callback)
        {
            var request = new GetObjectRequest();
            Answer(request, callback, () =>
            {
                var file = KeyPath(BucketPath(bucketName), key);
                if (!File.Exists(file) || IsPurchaseRecord(key))
                {
                    throw new AmazonS3Exception("The specified key does not exist.");
                }
                return new GetObjectResponse { ResponseStream = new MemoryStream(File.ReadAllBytes(file), false) };
            });
        }

        public void ListObjectsAsync(ListObjectsRequest request, AmazonServiceCallback<ListObjectsRequest, ListObjectsResponse> callback)
        {
            Answer(request, callback, () =>
            {
                var bucket = BucketPath(request.BucketName);
                var prefix = request.Prefix ?? "";
                var response = new ListObjectsResponse();
                foreach (var file in Directory.GetFiles(bucket, "*", SearchOption.AllDirectories))
                {
                    var key = Path.GetRelativePath(bucket, file).Replace(Path.DirectorySeparatorChar, '/');
                    if (key.StartsWith(prefix, StringComparison.Ordinal) && !IsPurchaseRecord(key))
                    {
                        response.S3Objects.Add(new S3Object { Key = key });
                    }
                }
                response.S3Objects.Sort((a, b) => string.CompareOrdinal(a.Key, b.Key));
                return response;
            });
        }

        public void PostObjectAsync(PostObjectRequest request, AmazonServiceCallback<PostObjectRequest, PostObjectResponse> callback)
        {
            Answer(request, callback, () =>
            {
                var file = KeyPath(BucketPath(request.Bucket), request.Key);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                // The upload reads the stream to its end and closes it.
                using (var input = request.InputStream)
                using (var output = File.Create(file))
                {
                    input.CopyTo(output);
                }
                return new PostObjectResponse();
            });
        }

        public void DeleteObjectsAsync(DeleteObjectsRequest request, AmazonServiceCallback<DeleteObjectsRequest, DeleteObjectsResponse> callback)
        {
            Answer(request, callback, () =>
            {
                var bucket = BucketPath(request.BucketName);
                if (request.Objects != null)
                {
                    foreach (var version in request.Objects)
                    {
                        var file = KeyPath(bucket, version.Key);
                        // A missing key counts as deleted, as on S3.
                        if (File.Exists(file))
                        {
                            File.Delete(file);
                        }
                    }
                }
                return new DeleteObjectsResponse();
            });
        }

        private static void Answer<TRequest, TResponse>(TRequest request, AmazonServiceCallback<TRequest, TResponse> callback, Func<TResponse> work)
            where TRequest : AmazonWebServiceRequest
            where TResponse : AmazonWebServiceResponse
        {
            AmazonServiceResult<TRequest, TResponse> result;
            try
            {
                result = new AmazonServiceResult<TRequest, TResponse>(request, work(), null);
            }
            catch (AmazonS3Exception e)
            {
                result = new AmazonServiceResult<TRequest, TResponse>(request, null, e);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                result = new AmazonServiceResult<TRequest, TResponse>(request, null, new AmazonS3Exception(e.Message));
            }
            if (callback != null)
            {
                UnityInitializer.Post(() => callback(result));
            }
        }

        private static string BucketPath(string bucketName)
        {
            var path = Path.Combine(ServiceFolder, bucketName);
            if (!Directory.Exists(path))
            {
                throw new AmazonS3Exception("The specified bucket does not exist.");
            }
            return path;
        }

        private static bool IsPurchaseRecord(string key)
        {
            return key == PurchaseRecord || key.EndsWith("/" + PurchaseRecord, StringComparison.Ordinal);
        }

        // The file for a key: keys are '/'-separated paths in the bucket folder.
        private static string KeyPath(string bucketPath, string key)
        {
            return Path.Combine(bucketPath, key.Replace('/', Path.DirectorySeparatorChar));
        }
    }
}
