// Stands in for the AWS SDK for Unity: the Amazon namespace (region, configuration, Unity initialiser).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Amazon
{
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint EUCentral1 = new RegionEndpoint();

        private RegionEndpoint()
        {
        }
    }

    // Accepted and kept; nothing here goes over the network.
    public static class AWSConfigs
    {
        public enum HttpClientOption
        {
            UnityWebRequest
        }

        public static HttpClientOption HttpClient { get; set; }
    }

    public static class UnityInitializer
    {
        private static UnityMainThreadDispatcher dispatcher;

        // Adds the dispatcher that hands the service callbacks back on the main thread.
        public static void AttachToGameObject(GameObject gameObject)
        {
            if (gameObject == null)
            {
                throw new ArgumentNullException(nameof(gameObject));
            }
            var existing = gameObject.GetComponent<UnityMainThreadDispatcher>();
            dispatcher = existing != null ? existing : gameObject.AddComponent<UnityMainThreadDispatcher>();
        }

        // Queues the callback on the attached dispatcher; without a live one it runs at once.
        internal static void Post(Action callback)
        {
            if (dispatcher != null)
            {
                dispatcher.Enqueue(callback);
            }
            else
            {
                UnityMainThreadDispatcher.Run(callback);
            }
        }
    }

    // Runs the queued callbacks in its Update, one frame after they were queued.
    public class UnityMainThreadDispatcher : MonoBehaviour
    {
        private List<Action> queue = new List<Action>();

        internal void Enqueue(Action callback)
        {
            queue.Add(callback);
        }

        private void Update()
        {
            if (queue.Count == 0)
            {
                return;
            }
            // Callbacks queued while these run wait for the next frame.
            var due = queue;
            queue = new List<Action>();
            foreach (var callback in due)
            {
                Run(callback);
            }
        }

        // As the SDK does, an exception thrown by a callback is logged, not passed on.
        internal static void Run(Action callback)
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
    }
}
