/*
 * Decorator that passes its two chosen boolean blackboard variables to VBool.And and records
 * success or failure in its status. In the editor panel the user picks each variable by key. The
 * arg1 and arg2 XML attributes store those keys, and on load each key is looked up on the
 * blackboard again.
 */
using System.Xml;
using UT_UI;

namespace NORRONIA
{
    [AMenu("装饰/逻辑/与")]
    public class NAnd : NDecorator
    {
        private VBool m_leftArg = null;
        private VBool m_rightArg = null;

        /// <summary>
        /// Key of the chosen variable, or an empty string while none is chosen; the editor button
        /// shows this value and OnSave writes it.
        /// </summary>
        public string leftArg
        {
            get
            {
                if (m_leftArg == null) return string.Empty;

                return m_leftArg.key;
            }
        }
        public string rightArg
        {
            get
            {
                if (m_rightArg == null) return string.Empty;

                return m_rightArg.key;
            }
        }

        protected override void OnStart()
        {
            // A missing operand fails the decorator without calling And; Node.Check treats any
            // status other than Succeeded as a condition that is not met.
            if (m_leftArg == null || m_rightArg == null)
            {
                m_status = EStatus.Failed;
            }
            else
            {
                m_status = m_leftArg.And(m_rightArg) ? EStatus.Succeeded : EStatus.Failed;
            }
        }

        protected override bool OnProperty()
        {
            if (!base.OnProperty())
            {
                return false;
            }
            if (UIHelper.DrawHeader("节点内容", path))
            {
                UIHelper.BeginContents();
                {
                    SelectProperty<VBool>("参数1", 30, leftArg, delegate (object args)
                    {
                        m_leftArg = GetProperty<VBool>(args as string);
                    });
                    SelectProperty<VBool>("参数2", 30, rightArg, delegate (object args)
                    {
                        m_rightArg = GetProperty<VBool>(args as string);
                    });
                }
                UIHelper.EndContents();
            }

            return true;
        }

        protected override void OnLoad(XmlElement current)
        {
            base.OnLoad(current);

            // Node.Load attaches the decorator to its owner before loading it, so the owner's tree
            // and blackboard can be reached when the keys are resolved here.
            string arg1 = HXml.ReadString(current, "arg1");
            m_leftArg = GetProperty<VBool>(arg1);
            string arg2 = HXml.ReadString(current, "arg2");
            m_rightArg = GetProperty<VBool>(arg2);
        }
        protected override void OnSave(XmlElement current)
        {
            base.OnSave(current);

            HXml.WriteString(current, "arg1", leftArg);
            HXml.WriteString(current, "arg2", rightArg);
        }
    }
}
