// Stand-in for UnityEngine.WWW: file paths and file:// URLs are read at once; there is no network here.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW
    {
        public readonly string url, error;
        public readonly byte[] bytes;

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (path.Contains("://")) { error = "offline"; return; }
            try { bytes = File.ReadAllBytes(path); }
            catch (Exception e) { error = e.Message; }
        }

        public bool isDone { get { return true; } }
        public string text { get { return bytes == null ? "" : new StreamReader(new MemoryStream(bytes)).ReadToEnd(); } }
    }
}
