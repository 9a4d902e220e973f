using System;

namespace NORRONIA
{
    /// <summary>
    /// 菜单项: one node type the editor can create, with its menu path.
    /// </summary>
    public class NodeMenu
    {
        private string m_path;
        private Type m_type;
        private EKind m_kind;

        public NodeMenu(string path, Type type, EKind kind)
        {
            m_path = path;
            m_type = type;
            m_kind = kind;
        }

        /// <summary>
        /// The menu path, such as "装饰/逻辑/与".
        /// </summary>
        public string name
        {
            get { return m_path; }
        }

        public Type type
        {
            get { return m_type; }
        }

        public EKind kind
        {
            get { return m_kind; }
        }
    }
}
