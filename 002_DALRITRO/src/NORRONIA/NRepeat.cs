/*
 * Repeat decorator that counts how many times it has started and reports Running until that count
 * reaches totalTime, or forever when the flag is set. OnReset zeroes the count; the inspector and
 * the XML carry isForever and totalTime, while the run count is only shown read-only and never
 * saved.
 */
using UnityEngine;
using System.Xml;

namespace NORRONIA
{
    using UT_UI;
    /// <summary>
    /// 重复
    /// </summary>
    [AMenu("装饰/重复")]
    public class NRepeat : NDecorator
    {
        private int m_totalTime;
        private int m_runTime;
        private bool m_isForever;
        /// <summary>
        /// 
        /// </summary>
        public NRepeat()
        {

        }

        protected override void OnReset()
        {
            base.OnReset();
            // The base reset runs first; zeroing the count here makes the next start count from
            // one again.
            m_runTime = 0;
        }

        protected override void OnStart()
        {
            // Pre-increment counts this start before comparing. With totalTime 3, the first two
            // starts report Running and the third reports Succeeded. A totalTime of 0 or 1 gives
            // Succeeded on the first start.
            m_status = m_isForever || ++m_runTime < m_totalTime ? EStatus.Running : EStatus.Succeeded;
        }
        protected override bool OnProperty()
        {
            if (!base.OnProperty())
            {
                return false;
            }
            if (UIHelper.DrawHeader("节点内容", this.path, false))
            {
                UIHelper.BeginContents();
                m_isForever = UIHelper.ToggleField("是否永久", 50f, m_isForever);
                // With the forever flag on, the count fields are hidden, since OnStart ignores
                // them then.
                if (!m_isForever)
                {
                    m_totalTime = UIHelper.IntField("总次数", 50f,m_totalTime);
                    UIHelper.LabelField("运行次数", 50f, m_runTime.ToString());
                }
                UIHelper.EndContents();
            }
            // Returns true whenever the base drew its part, even if this header is collapsed.
            return true;
        }
        protected override void OnLoad(XmlElement current)
        {
            base.OnLoad(current);
            m_isForever = HXml.ReadBool(current, "isForever");
            m_totalTime = HXml.ReadInt(current, "totalTime");
        }
        protected override void OnSave(XmlElement current)
        {
            base.OnSave(current);
            HXml.WriteBool(current, "isForever", m_isForever);
            HXml.WriteInt(current, "totalTime", m_totalTime);
        }
    }
}
