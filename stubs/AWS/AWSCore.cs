// Stand-in for the old AWS SDK for Unity, core part (namespaces Amazon, Amazon.Runtime; not the SDK).
using System;
using UnityEngine;

namespace Amazon
{
    /// <summary>
    /// In this stub every endpoint is an empty object with no system name, unlike the SDK, where
    /// each region carries its name, such as us-east-1.
    /// </summary>
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint APNortheast1 = new RegionEndpoint();
        public static readonly RegionEndpoint APNortheast2 = new RegionEndpoint();
        public static readonly RegionEndpoint APSouth1 = new RegionEndpoint();
        public static readonly RegionEndpoint APSoutheast1 = new RegionEndpoint();
        public static readonly RegionEndpoint APSoutheast2 = new RegionEndpoint();
        public static readonly RegionEndpoint CNNorth1 = new RegionEndpoint();
        public static readonly RegionEndpoint EUCentral1 = new RegionEndpoint();
        public static readonly RegionEndpoint EUWest1 = new RegionEndpoint();
        public static readonly RegionEndpoint SAEast1 = new RegionEndpoint();
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint();
        public static readonly RegionEndpoint USEast2 = new RegionEndpoint();
        public static readonly RegionEndpoint USGovCloudWest1 = new RegionEndpoint();
        public static readonly RegionEndpoint USWest1 = new RegionEndpoint();
        public static readonly RegionEndpoint USWest2 = new RegionEndpoint();
    }

    public static class AWSConfigs
    {
        public enum HttpClientOption { UnityWebRequest }

        public static HttpClientOption HttpClient { get; set; }
    }

    public static class UnityInitializer
    {
        // The SDK puts its main-thread dispatcher on the object; here callbacks come through EngineLoop.OnFrameEnd.
        public static void AttachToGameObject(GameObject gameObject)
        {
        }
    }
}

namespace Amazon.Runtime
{
    public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject);

    public class AmazonServiceResult<TRequest, TResponse>
    {
        public TResponse Response { get; set; }
        public Exception Exception { get; set; }
    }
}
