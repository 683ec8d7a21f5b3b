// Stand-in for the old AWS SDK for Unity, S3 part (namespaces Amazon.S3, Amazon.S3.Model; not the SDK): a local folder is the bucket.
using System;
using System.IO;
using Amazon.Runtime;
using Amazon.S3.Model;
using UnityEngine;

namespace Amazon.S3
{
    public class AmazonS3Client
    {
        // The folder standing for the bucket: an object's key is its path under it (the bucket name is not used).
        public static string localBucketFolder = Path.Combine(AppContext.BaseDirectory, "AWS", "bucket");

        public AmazonS3Client(string awsAccessKeyId, string awsSecretAccessKey, RegionEndpoint region)
        {
        }

        public void GetObjectMetadataAsync(string bucketName, string key, AmazonServiceCallback<GetObjectMetadataRequest, GetObjectMetadataResponse> callback)
        {
            answerLater(key, callback, path => new GetObjectMetadataResponse());
        }

        public void GetObjectAsync(string bucketName, string key, AmazonServiceCallback<GetObjectRequest, GetObjectResponse> callback)
        {
            answerLater(key, callback, path => new GetObjectResponse { ResponseStream = new MemoryStream(File.ReadAllBytes(path)) });
        }

        // Calls back on the main thread at the end of a later frame, as the SDK does through its Unity dispatcher.
        private static void answerLater<TRequest, TResponse>(string key, AmazonServiceCallback<TRequest, TResponse> callback, Func<string, TResponse> read)
        {
            int frame = Time.frameCount;
            Action onFrameEnd = null;
            onFrameEnd = () =>
            {
                if (Time.frameCount == frame) return;
                EngineLoop.OnFrameEnd -= onFrameEnd;
                AmazonServiceResult<TRequest, TResponse> result = new AmazonServiceResult<TRequest, TResponse>();
                string path = Path.Combine(localBucketFolder, key);
                if (File.Exists(path))
                {
                    result.Response = read(path);
                }
                else
                {
                    result.Exception = new Exception("The specified key does not exist.");
                }
                callback(result);
            };
            EngineLoop.OnFrameEnd += onFrameEnd;
        }
    }
}

namespace Amazon.S3.Model
{
    public class GetObjectRequest
    {
    }

    public class GetObjectResponse
    {
        public Stream ResponseStream { get; set; }
    }

    public class GetObjectMetadataRequest
    {
    }

    public class GetObjectMetadataResponse
    {
    }
}
