/*
 * Decorator that calls VBool.Not on one chosen boolean blackboard variable and succeeds when that
 * call returns true. It fails when no variable is chosen. The variable's key is picked in the
 * editor panel, stored in the arg attribute and looked up on the blackboard again at load.
 */
using System.Xml;
using UT_UI;

namespace NORRONIA
{
    [AMenu("装饰/逻辑/非")]
    public class NNot : NDecorator
    {
        private VBool m_arg = null;

        /// <summary>
        /// Empty while no variable is chosen, and that empty key is then what gets saved.
        /// </summary>
        public string result
        {
            get
            {
                if (m_arg == null) return string.Empty;

                return m_arg.key;
            }
        }

        protected override void OnStart()
        {
            if (m_arg == null)
            {
                m_status = EStatus.Failed;
            }
            else
            {
                m_status = m_arg.Not() ? EStatus.Succeeded : EStatus.Failed;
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
                    SelectProperty<VBool>("输入", 30, result, delegate (object args)
                    {
                        m_arg = GetProperty<VBool>(args as string);
                    });
                }
                UIHelper.EndContents();
            }

            return true;
        }

        protected override void OnLoad(XmlElement current)
        {
            base.OnLoad(current);

            // The owner attaches this decorator before loading it, so the owner's blackboard can
            // be reached for this lookup.
            string arg = HXml.ReadString(current, "arg");
            m_arg = GetProperty<VBool>(arg);
        }
        protected override void OnSave(XmlElement current)
        {
            base.OnSave(current);

            HXml.WriteString(current, "arg", result);
        }
    }
}
