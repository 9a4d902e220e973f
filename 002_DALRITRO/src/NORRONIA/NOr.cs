/*
 * Decorator that passes its two chosen boolean blackboard variables to VBool.Or and records
 * Succeeded or Failed from the result. Both operands are picked by key in the editor panel and
 * saved as the arg1 and arg2 attributes. On load the keys are resolved back into variables through
 * the owning tree's blackboard.
 */
using System.Xml;
using UT_UI;

namespace NORRONIA
{
    [AMenu("装饰/逻辑/或")]
    public class NOr : NDecorator
    {
        private VBool m_leftArg = null;
        private VBool m_rightArg = null;

        /// <summary>
        /// Empty until a variable is chosen; otherwise the chosen variable's key, which the button
        /// shows and OnSave writes.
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
            // If either operand is missing, the result is failure and Or is never called; Check
            // stops at any status other than Succeeded.
            if (m_leftArg == null || m_rightArg == null)
            {
                m_status = EStatus.Failed;
            }
            else
            {
                m_status = m_leftArg.Or(m_rightArg) ? EStatus.Succeeded : EStatus.Failed;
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
                        // The picked key is resolved to its variable straight away, so the field
                        // and the key shown on the button stay in step.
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

            // Runs after the owner has attached this decorator, so GetProperty can reach the
            // owner's blackboard.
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
