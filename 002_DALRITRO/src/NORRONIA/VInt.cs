/*
 * Integer blackboard variable registered as "int", stored in the element's "value" attribute and
 * edited with a label-less int field; each operator returns a new VInt with an empty key and
 * leaves both operands unchanged.
 */
using System.Xml;
using UT_UI;

namespace NORRONIA
{
    /// <summary>
    /// 整数型变量
    /// </summary>
     [ATypeAttribute("int")]
    public class VInt : Variable,IArithmetic,ICompare
    {
        private int m_value;
        /// <summary>
        /// 值
        /// </summary>
        public VInt()
        {

        }
        public int value
        {
            get { return m_value; }
        }
        public static VInt operator +(VInt left, VInt right)
        {
            VInt property = new VInt();
            property.m_value = left.m_value + right.m_value;
            return property;
        }
        public static VInt operator -(VInt left, VInt right)
        {
            VInt property = new VInt();
            property.m_value = left.m_value - right.m_value;
            return property;
        }
        public static VInt operator /(VInt left, VInt right)
        {
            VInt property = new VInt();
            // Integer division truncates toward zero, so 7 / 2 is 3 and -7 / 2 is -3; a zero
            // divisor throws DivideByZeroException.
            property.m_value = left.m_value / right.m_value;
            return property;
        }
        public static VInt operator *(VInt left, VInt right)
        {
            VInt property = new VInt();
            // In the default unchecked context an overflowing product wraps around instead of
            // throwing.
            property.m_value = left.m_value * right.m_value;
            return property;              
        }

        protected override void OnLoad(XmlElement current)
        {
            this.m_value = HXml.ReadInt(current, "value");
        }
        protected override void OnSave(XmlElement current)
        {
            HXml.WriteInt(current, "value", this.m_value);
        }
        protected override void OnRender()
        {
            m_value = UIHelper.IntField(string.Empty,0, m_value);
        }
    }
}
