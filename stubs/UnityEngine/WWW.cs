// Stands in for UnityEngine.WWW: a request that completes at once and never uses the network.
// file:// URLs read the local file; http(s)://host/path reads <EngineHost.WebFolder>/host/path,
// and fails as an unreachable host when the web folder is unset or has no folder for that host.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private readonly byte[] _bytes;
        private readonly string _error;
        private AssetBundle _assetBundle;

        private readonly string url;

        public WWW(string url)
        {
            this.url = url;
            _error = Fetch(url, out _bytes);
        }

        private WWW(string url, byte[] bytes, string error)
        {
            this.url = url;
            _bytes = bytes;
            _error = error;
        }

        public bool isDone => true;
        public float progress => 1f;

        // null when the request succeeded.
        public string error => _error;

        // A new texture on each read, as in Unity; null when the request failed.
        public Texture2D texture => _error == null ? Texture2D.FromEncoded(_bytes, FileName(url)) : null;

        public AssetBundle assetBundle
        {
            get
            {
                if (_error != null)
                {
                    return null;
                }
                if (_assetBundle == null)
                {
                    _assetBundle = new AssetBundle(FileName(url));
                }
                return _assetBundle;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (texture != null && _error == null)
            {
                texture.LoadEncoded(_bytes);
            }
        }

        // A bundle already stored for this exact url and version comes from the cache; otherwise the
        // file must exist, and it is then recorded in Caching.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            if (Caching.IsVersionCached(url, version))
            {
                return new WWW(url, new byte[0], null);
            }
            string error = Fetch(url, out byte[] data);
            if (error == null)
            {
                Caching.Record(url, version);
            }
            return new WWW(url, data, error);
        }

        public void Dispose()
        {
        }

        private static string FileName(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }
            string trimmed = url;
            int cut = trimmed.IndexOf('?');
            if (cut >= 0)
            {
                trimmed = trimmed.Substring(0, cut);
            }
            trimmed = trimmed.TrimEnd('/');
            return trimmed.Substring(trimmed.LastIndexOf('/') + 1);
        }

        // Returns the error text, or null with the body in data.
        private static string Fetch(string url, out byte[] data)
        {
            data = new byte[0];
            if (string.IsNullOrEmpty(url))
            {
                return "Malformed URL";
            }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                // "file:////data/x" and "file:///data/x" give "/data/x".
                string path = "/" + url.Substring("file://".Length).TrimStart('/');
                if (!File.Exists(path))
                {
                    return "Couldn't open file " + path + ": File not found";
                }
                data = File.ReadAllBytes(path);
                return null;
            }
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                string webFolder = EngineHost.WebFolder;
                if (string.IsNullOrEmpty(webFolder) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || uri.Host.Length == 0)
                {
                    return "Cannot resolve destination host";
                }
                string hostFolder = Path.Combine(webFolder, uri.Host);
                if (!Directory.Exists(hostFolder))
                {
                    return "Cannot resolve destination host";
                }
                string relative = Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/');
                string file = relative.Length == 0 ? hostFolder : Path.Combine(hostFolder, relative);
                // A folder answers with its index.html, or with an empty page when it has none.
                if (Directory.Exists(file))
                {
                    string index = Path.Combine(file, "index.html");
                    data = File.Exists(index) ? File.ReadAllBytes(index) : new byte[0];
                    return null;
                }
                if (!File.Exists(file))
                {
                    return "404 Not Found";
                }
                data = File.ReadAllBytes(file);
                return null;
            }
            return "Unsupported URL";
        }
    }
}
