using System;

namespace NORRONIA
{
    /// <summary>
    /// 类型标签: the node kind, inherited by subclasses.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class ATagAttribute : Attribute
    {
        private EKind m_kind;

        public ATagAttribute(EKind kind)
        {
            m_kind = kind;
        }

        public EKind kind
        {
            get { return m_kind; }
        }
    }
}
