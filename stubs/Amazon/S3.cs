// Stands in for the AWS SDK for Unity: Amazon.S3. The service is a folder of this machine
// (AmazonS3Client.ServiceFolder): one subfolder a bucket, keys are '/'-separated relative paths in it.
using System;
using System.Collections.Generic;
using System.IO;
using Amazon.Runtime;
using Amazon.S3.Model;

namespace Amazon.S3
{
    public class S3CannedACL
    {
        public static readonly S3CannedACL Private = new S3CannedACL("private");

        private S3CannedACL(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }

        public override string ToString()
        {
            return Value;
        }
    }

    public class AmazonS3Exception : Exception
    {
        public AmazonS3Exception(string errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        // The S3 error code, e.g. "NoSuchKey" or "NoSuchBucket".
        public string ErrorCode { get; private set; }
    }

    public interface IAmazonS3
    {
        void ListBucketsAsync(ListBucketsRequest request, AmazonServiceCallback<ListBucketsRequest, ListBucketsResponse> callback, AsyncOptions options = null);

        void GetObjectAsync(string bucketName, string key, AmazonServiceCallback<GetObjectRequest, GetObjectResponse> callback, AsyncOptions options = null);

        void ListObjectsAsync(ListObjectsRequest request, AmazonServiceCallback<ListObjectsRequest, ListObjectsResponse> callback, AsyncOptions options = null);

        void PostObjectAsync(PostObjectRequest request, AmazonServiceCallback<PostObjectRequest, PostObjectResponse> callback, AsyncOptions options = null);

        void DeleteObjectsAsync(DeleteObjectsRequest request, AmazonServiceCallback<DeleteObjectsRequest, DeleteObjectsResponse> callback, AsyncOptions options = null);
    }

    // Each call does its file work at once; the callback comes back through UnityInitializer's
    // dispatcher (a later frame, main thread), or at once when none is attached.
    public class AmazonS3Client : IAmazonS3
    {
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

        public void ListBucketsAsync(ListBucketsRequest request, AmazonServiceCallback<ListBucketsRequest, ListBucketsResponse> callback, AsyncOptions options = null)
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

        public void GetObjectAsync(string bucketName, string key, AmazonServiceCallback<GetObjectRequest, GetObjectResponse> callback, AsyncOptions options = null)
        {
            var request = new GetObjectRequest { BucketName = bucketName, Key = key };
            Answer(request, callback, () =>
            {
                var file = KeyPath(BucketPath(bucketName), key);
                if (file == null || !File.Exists(file))
                {
                    throw new AmazonS3Exception("NoSuchKey", "The specified key does not exist.");
                }
                return new GetObjectResponse
                {
                    BucketName = bucketName,
                    Key = key,
                    ResponseStream = new MemoryStream(File.ReadAllBytes(file), false)
                };
            });
        }

        public void ListObjectsAsync(ListObjectsRequest request, AmazonServiceCallback<ListObjectsRequest, ListObjectsResponse> callback, AsyncOptions options = null)
        {
            Answer(request, callback, () =>
            {
                var bucket = BucketPath(request.BucketName);
                var prefix = request.Prefix ?? "";
                var response = new ListObjectsResponse();
                foreach (var file in Directory.GetFiles(bucket, "*", SearchOption.AllDirectories))
                {
                    var key = Path.GetRelativePath(bucket, file).Replace(Path.DirectorySeparatorChar, '/');
                    if (key.StartsWith(prefix, StringComparison.Ordinal))
                    {
                        response.S3Objects.Add(new S3Object { Key = key, Size = new FileInfo(file).Length });
                    }
                }
                response.S3Objects.Sort((a, b) => string.CompareOrdinal(a.Key, b.Key));
                return response;
            });
        }

        public void PostObjectAsync(PostObjectRequest request, AmazonServiceCallback<PostObjectRequest, PostObjectResponse> callback, AsyncOptions options = null)
        {
            Answer(request, callback, () =>
            {
                var file = KeyPath(BucketPath(request.Bucket), request.Key);
                if (file == null)
                {
                    throw new AmazonS3Exception("InvalidArgument", "The specified key is not valid.");
                }
                if (request.InputStream == null)
                {
                    throw new AmazonS3Exception("InvalidArgument", "The request has no content to upload.");
                }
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

        public void DeleteObjectsAsync(DeleteObjectsRequest request, AmazonServiceCallback<DeleteObjectsRequest, DeleteObjectsResponse> callback, AsyncOptions options = null)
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
                        if (file != null && File.Exists(file))
                        {
                            File.Delete(file);
                            RemoveEmptyFolders(Path.GetDirectoryName(file), bucket);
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
            catch (ArgumentException e)
            {
                result = new AmazonServiceResult<TRequest, TResponse>(request, null, new AmazonS3Exception("InvalidArgument", e.Message));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                result = new AmazonServiceResult<TRequest, TResponse>(request, null, new AmazonS3Exception("InternalError", e.Message));
            }
            if (callback != null)
            {
                UnityInitializer.Post(() => callback(result));
            }
        }

        private static string BucketPath(string bucketName)
        {
            if (string.IsNullOrEmpty(bucketName) || bucketName == "." || bucketName == ".."
                || bucketName.IndexOfAny(new[] { '/', '\\' }) >= 0)
            {
                throw new AmazonS3Exception("InvalidBucketName", "The specified bucket is not valid.");
            }
            var path = Path.GetFullPath(Path.Combine(ServiceFolder, bucketName));
            if (!Directory.Exists(path))
            {
                throw new AmazonS3Exception("NoSuchBucket", "The specified bucket does not exist.");
            }
            return path;
        }

        // The file for a key, null when the key cannot name a file; keys that would leave the bucket folder are refused.
        private static string KeyPath(string bucketPath, string key)
        {
            if (string.IsNullOrEmpty(key) || key.EndsWith("/", StringComparison.Ordinal))
            {
                return null;
            }
            var path = Path.GetFullPath(Path.Combine(bucketPath, key.Replace('/', Path.DirectorySeparatorChar)));
            if (!path.StartsWith(bucketPath + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {
                throw new AmazonS3Exception("InvalidArgument", "The specified key is not valid.");
            }
            return path;
        }

        private static void RemoveEmptyFolders(string folder, string bucketPath)
        {
            while (folder != null && folder.Length > bucketPath.Length
                && Directory.Exists(folder) && Directory.GetFileSystemEntries(folder).Length == 0)
            {
                Directory.Delete(folder);
                folder = Path.GetDirectoryName(folder);
            }
        }
    }
}
