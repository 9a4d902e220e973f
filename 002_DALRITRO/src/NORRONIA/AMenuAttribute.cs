using System;

namespace NORRONIA
{
    /// <summary>
    /// 菜单: the path under which the editor offers the node, such as "任务/等待".
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class AMenuAttribute : Attribute
    {
        private string m_path;

        public AMenuAttribute(string path)
        {
            m_path = path;
        }

        public string path
        {
            get { return m_path; }
        }
    }
}
