/*
 * Boolean blackboard variable registered as "bool"; its value is edited through a label-less
 * toggle and stored in the element's "value" attribute, and the logic methods combine stored
 * values without changing either operand.
 */
using System.Xml;
using UT_UI;


namespace NORRONIA
{
    /// <summary>
    /// 布尔变量
    /// </summary>
    [ATypeAttribute("bool")]
    public class VBool : Variable,ILogic
    {
        private bool m_value;
        /// <summary>
        /// 
        /// </summary>
        public VBool()
        {

        }
        public bool value
        {
            get { return m_value; }
        }
        /// <summary>
        /// And, Or and Not return plain bools, not new variables.
        /// </summary>
        public virtual bool And(VBool property)
        {
            return this.m_value && property.m_value;
        }
        public virtual bool Or(VBool property)
        {
            return this.m_value || property.m_value;
        }
        public virtual bool Not()
        {
            return !this.m_value;
        }
        protected override void OnLoad(XmlElement current)
        {
            this.m_value = HXml.ReadBool(current, "value");
        }
        protected override void OnSave(XmlElement current)
        {
            HXml.WriteBool(current, "value", this.m_value);
        }
        protected override void OnRender()
        {
            m_value = UIHelper.ToggleField(string.Empty, 0, m_value);
        }
    }
}
