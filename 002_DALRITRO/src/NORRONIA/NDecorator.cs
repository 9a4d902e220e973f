using System.Xml;
using UT_UI;

namespace NORRONIA
{
    /// <summary>
    /// 修饰节点: a check hung on a node. A prepose check runs before the node starts and a failed
    /// one fails the node; a post check runs when the node reports and a failed one starts the node
    /// again. The check passes when its start leaves the status Succeeded.
    /// </summary>
    [ATag(EKind.Stalk)]
    public abstract class NDecorator : Node
    {
        /// <summary>
        /// 状态
        /// </summary>
        protected EStatus m_status = EStatus.Ready;
        /// <summary>
        /// 是否前置
        /// </summary>
        private bool m_prepose = true;

        public bool prepose
        {
            get { return m_prepose; }
        }
        public override EStatus status
        {
            get { return m_status; }
        }
        /// <summary>
        /// Decorators hold no children.
        /// </summary>
        public override bool spawn
        {
            get { return false; }
        }

        protected override void OnReset()
        {
            base.OnReset();

            m_status = EStatus.Ready;
        }
        protected override bool OnProperty()
        {
            if (!base.OnProperty())
            {
                return false;
            }
            m_prepose = UIHelper.ToggleField("前置", 50f, m_prepose);

            return true;
        }
        protected override void OnLoad(XmlElement current)
        {
            m_prepose = HXml.ReadBool(current, "prepose");
        }
        protected override void OnSave(XmlElement current)
        {
            HXml.WriteBool(current, "prepose", m_prepose);
        }
    }
}
