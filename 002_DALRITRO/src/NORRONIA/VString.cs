/*
 * String blackboard variable registered as "string", kept in the element's "value" attribute and
 * edited through a label-less text field.
 */
using UnityEngine;
using System.Xml;
using UT_UI;

namespace NORRONIA
{
    /// <summary>
    /// 字符串型变量
    /// </summary>
    [ATypeAttribute("string")]
    public class VString : Variable
    {

        /// <summary>
        /// Starts empty rather than null, so a fresh variable concatenates as the empty string.
        /// </summary>
        private string m_value = string.Empty;
        /// <summary>
        /// 
        /// </summary>
        public VString()
        {

        }
        public string value
        {
            get { return m_value; }
        }
        public static VString operator +(VString left, VString right)
        {
            VString property = new VString();
            // Concatenates the two stored strings into a new VString with an empty key; "ab" + "c"
            // gives "abc".
            property.m_value = left.m_value + right.m_value;
            return property;
        }

        protected override void OnLoad(XmlElement current)
        {
            this.m_value = HXml.ReadString(current, "value");
        }
        protected override void OnSave(XmlElement current)
        {
            HXml.WriteString(current, "value", this.m_value);
        }
        protected override void OnRender()
        {
            m_value = UIHelper.TextField(string.Empty, 0, m_value);
        }
    }
}
