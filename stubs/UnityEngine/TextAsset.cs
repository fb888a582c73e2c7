// Stands in for the engine's UnityEngine.TextAsset (a text file loaded by Resources).
using System.Text;

namespace UnityEngine
{
    /// <summary>A text file's content.</summary>
    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            m_bytes = bytes;
        }

        /// <summary>The content as text (UTF-8).</summary>
        public string text
        {
            get { return Encoding.UTF8.GetString(m_bytes); }
        }

        /// <summary>The raw content.</summary>
        public byte[] bytes
        {
            get { return (byte[])m_bytes.Clone(); }
        }

        /// <summary>The text.</summary>
        public override string ToString()
        {
            return text;
        }
    }
}
