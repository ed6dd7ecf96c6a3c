// Stand-in for UnityEngine.Networking and Unity's asset bundles: requests run on HttpClient in the
// background while frames go on; a bundle is what the server serves at its address, kept in a
// cache folder under the data path, and an asset loaded from it is a blank placeholder of the asked
// type and name (the game's art is not in this repository); so is a bundle missing from StreamingAssets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
    }

    public class DownloadHandler
    {
        internal byte[] bytes;
        public string text { get { return bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        internal AssetBundle bundle;
        public static AssetBundle GetContent(UnityWebRequest www) { return (www.downloadHandler as DownloadHandlerAssetBundle)?.bundle; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Every request gives up after 30 seconds here; Unity's timeout defaults to none.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        public string url;
        public string method = "GET";
        internal WWWForm form;
        internal Func<byte[], bool> onBytes;
        internal string localFile;
        Task task;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public string error { get; private set; }
        int sentFrame;
        // Done at a frame boundary: from the frame after it was sent, whenever its thread finished.
        public bool isDone { get { return task != null && task.IsCompleted && Simulator.frame > sentFrame; } }
        /// <summary>
        /// Fixed at 0.5 until done here, unlike Unity, which reports the share actually received.
        /// </summary>
        public float downloadProgress { get { return isDone ? 1f : 0.5f; } }

        public UnityWebRequest(string url)
        {
            this.url = url;
            // A local path (StreamingAssets) is read from the disk.
            if (!url.StartsWith("http")) { localFile = url.StartsWith("file://") ? url.Substring(7) : url; }
        }
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }
        public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest(uri) { method = "POST", form = formData }; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation { check = () => isDone };
            sentFrame = Simulator.frame;
            task = Task.Run(async () =>
            {
                try
                {
                    if (localFile != null)
                    {
                        // A bundle the app ships in StreamingAssets is art: missing art is a blank placeholder.
                        bool shipped = onBytes != null && localFile.StartsWith(Application.streamingAssetsPath);
                        if (!File.Exists(localFile) && !shipped) { error = "Cannot open " + localFile; return; }
                        downloadHandler.bytes = File.Exists(localFile) ? File.ReadAllBytes(localFile) : new byte[0];
                        onBytes?.Invoke(downloadHandler.bytes);
                        return;
                    }
                    HttpResponseMessage res = method == "POST"
                        ? await client.PostAsync(url, new FormUrlEncodedContent(form.fields))
                        : await client.GetAsync(url);
                    byte[] body = await res.Content.ReadAsByteArrayAsync();
                    if (!res.IsSuccessStatusCode) { error = "HTTP/1.1 " + (int)res.StatusCode + " " + res.ReasonPhrase; }
                    else if (onBytes != null && !onBytes(body)) { error = "Failed to decompress data for the AssetBundle"; }
                    downloadHandler.bytes = body;
                }
                catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
            });
            Simulator.inflight.Add(task);
            return op;
        }

        /// <summary>
        /// Aborts and frees nothing here; Unity's Dispose aborts an unfinished request and releases
        /// its resources.
        /// </summary>
        public void Dispose() { }
    }

    public static class UnityWebRequestAssetBundle
    {
        /// <summary>
        /// crc is ignored here, while Unity checks a non-zero crc against the downloaded bundle.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, CachedAssetBundle cachedBundle, uint crc)
        {
            string key = cachedBundle.name + "@" + cachedBundle.hash;
            DownloadHandlerAssetBundle handler = new DownloadHandlerAssetBundle();
            UnityWebRequest www = new UnityWebRequest(uri) { downloadHandler = handler };
            if (Caching.IsVersionCached(cachedBundle)) { www.localFile = Caching.Path(key); }
            if (www.localFile != null && www.localFile != Caching.Path(key)) { key = null; }
            www.onBytes = body =>
            {
                handler.bundle = new AssetBundle { name = cachedBundle.name };
                if (key != null) { Caching.Keep(key, body); }
                return true;
            };
            return www;
        }
    }
}

namespace UnityEngine
{
    public struct Hash128
    {
        string value;
        /// <summary>
        /// Keeps the string as given, with no check; Unity's Parse reads it as hex digits into 128
        /// bits.
        /// </summary>
        public static Hash128 Parse(string hashString) { return new Hash128 { value = hashString }; }
        public override string ToString() { return value ?? "00000000000000000000000000000000"; }
    }

    public struct CachedAssetBundle
    {
        public string name;
        public Hash128 hash;
        public CachedAssetBundle(string name, Hash128 hash) { this.name = name; this.hash = hash; }
    }

    public static class Caching
    {
        static string folder { get { return System.IO.Path.Combine(Application.persistentDataPath, "bundles"); } }
        internal static string Path(string key) { return System.IO.Path.Combine(folder, Uri.EscapeDataString(key)); }
        internal static void Keep(string key, byte[] body)
        {
            Directory.CreateDirectory(folder);
            // Written whole, then put in place: another request may be reading the cached copy.
            string part = Path(key) + "." + Guid.NewGuid().ToString("N");
            File.WriteAllBytes(part, body);
            File.Move(part, Path(key), true);
        }
        public static bool IsVersionCached(CachedAssetBundle cachedBundle) { return File.Exists(Path(cachedBundle.name + "@" + cachedBundle.hash)); }
    }

    public class AssetBundle : Object
    {
        /// <summary>A blank placeholder of the asked type and name.</summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            // Any name gives an object here, even one the bundle lacks; Unity's LoadAsset returns
            // null for that.
            Object o;
            if (typeof(T) == typeof(Sprite)) { o = Sprite.Create(new Texture2D(16, 16) { name = name }, new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f)); }
            else if (typeof(T) == typeof(Texture2D)) { o = new Texture2D(16, 16); }
            else if (typeof(T) == typeof(TextAsset)) { o = new TextAsset(string.Empty); }
            else { o = (Object)Activator.CreateInstance(typeof(T), true); }
            o.name = name;
            return (T)o;
        }
    }
}
