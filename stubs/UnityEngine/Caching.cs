// Stands in for UnityEngine.Caching: remembers which (url, version) pairs
// WWW.LoadFromCacheOrDownload has stored; the cache is always ready.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Caching
    {
        private static readonly HashSet<(string url, int version)> _cached = new HashSet<(string url, int version)>();

        public static bool ready => true;

        public static bool CleanCache()
        {
            _cached.Clear();
            return true;
        }

        // Matches the exact URL string and version, as Unity does.
        public static bool IsVersionCached(string url, int version)
        {
            return _cached.Contains((url, version));
        }

        internal static void Record(string url, int version)
        {
            _cached.Add((url, version));
        }
    }
}
