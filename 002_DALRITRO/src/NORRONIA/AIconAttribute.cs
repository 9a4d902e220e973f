using System;

namespace NORRONIA
{
    /// <summary>
    /// 图标: the texture under Resources and the size of the node's box in the editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class AIconAttribute : Attribute
    {
        private string m_filePath;
        private int m_width;
        private int m_height;

        public AIconAttribute(string filePath, int width, int height)
        {
            m_filePath = filePath;
            m_width = width;
            m_height = height;
        }

        public string filePath
        {
            get { return m_filePath; }
        }

        public int width
        {
            get { return m_width; }
        }

        public int height
        {
            get { return m_height; }
        }
    }
}
