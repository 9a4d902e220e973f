/*
 * Single-precision blackboard variable registered as "float", stored in the element's "value"
 * attribute and edited with a label-less float field. Each operator builds a new VFloat from the
 * two stored values and leaves both operands unchanged.
 */
using System.Xml;
using UT_UI;

namespace NORRONIA
{
    /// <summary>
    /// 单浮点变量
    /// </summary>
    [ATypeAttribute("float")]
    public class VFloat : Variable, IArithmetic,ICompare
    {
        private float m_value;
        /// <summary>
        /// 
        /// </summary>
        public VFloat()
        {

        }
        public float value
        {
            get { return m_value; }
        }
        /// <summary>
        /// The result has an empty key, so Blackboard.Add names it var_N if it is added there.
        /// </summary>
        public static VFloat operator +(VFloat left, VFloat right)
        {
            VFloat property = new VFloat();
            property.m_value = left.m_value + right.m_value;
            return property;
        }
        public static VFloat operator -(VFloat left, VFloat right)
        {
            VFloat property = new VFloat();
            property.m_value = left.m_value - right.m_value;
            return property;
        }
        public static VFloat operator /(VFloat left, VFloat right)
        {
            VFloat property = new VFloat();
            // Float division follows IEEE rules: 1 / 0 gives positive infinity and 0 / 0 gives
            // NaN, with no exception.
            property.m_value = left.m_value / right.m_value;
            return property;
        }
        public static VFloat operator *(VFloat left, VFloat right)
        {
            VFloat property = new VFloat();
            property.m_value = left.m_value * right.m_value;
            return property;              
        }
 
        protected override void OnLoad(XmlElement current)
        {
            this.m_value = HXml.ReadFloat(current, "value");
        }
        protected override void OnSave(XmlElement current)
        {
            HXml.WriteFloat(current, "value", this.m_value);
        }
        protected override void OnRender()
        {
            m_value = UIHelper.FloatField(string.Empty, 0, m_value);
        }
    }
}
