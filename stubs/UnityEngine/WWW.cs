// Stand-in for Unity 4's WWW: a file:// URL reads the file; any other URL ends at once with its
// error set, since nothing here may reach outside this machine.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private readonly byte[] m_bytes = new byte[0];

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("file://"))
            {
                string path = url.Substring("file://".Length);
                if (File.Exists(path))
                    m_bytes = File.ReadAllBytes(path);
                else
                    error = "Couldn't open file " + path;
            }
            else
            {
                error = "Cannot connect to destination host";
            }
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public string text { get { return Encoding.UTF8.GetString(m_bytes); } }

        /// <summary>There are no images to decode here: an empty texture.</summary>
        public Texture2D texture { get { return new Texture2D(2, 2); } }

        public void Dispose()
        {
        }
    }
}
