// Stand-in for Unity's legacy WWW loader: done at once; a file:// URL is read (a missing file sets error), any other scheme fails with "no network".
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        readonly byte[] data;
        Texture2D textureValue;

        public WWW(string url)
        {
            if (url == null || !url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) { error = "no network"; return; }
            string path = Uri.UnescapeDataString(url.Substring(7));
            if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
            try { data = File.ReadAllBytes(path); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                error = "Cannot open file " + path + ": " + e.Message;
            }
        }

        public override bool keepWaiting { get { return false; } }
        public string error { get; }

        // Only the picture's size is read (from a PNG header); the pixels stay blank. Anything else gives Unity's 8x8.
        public Texture2D texture
        {
            get
            {
                if (textureValue != null) return textureValue;
                bool png = data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
                textureValue = png ? new Texture2D(BigEndian(data, 16), BigEndian(data, 20)) : new Texture2D(8, 8);
                return textureValue;
            }
        }

        static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
    }
}
