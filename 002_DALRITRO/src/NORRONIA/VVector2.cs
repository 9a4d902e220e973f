/*
 * Wraps a Unity Vector2 as a blackboard variable registered under "vector2", starting at zero.
 */
using UnityEngine;
using System.Xml;

namespace NORRONIA
{
    /// <summary>
    /// 2D向量变量
    /// </summary>
     [ATypeAttribute("vector2")]
    public class VVector2 : Variable
    {
        private Vector2 m_value = Vector2.zero;
        /// <summary>
        /// 
        /// </summary>
        public VVector2()
        {

        }
        public Vector2 value
        {
            get { return m_value; }
        }
        /// <summary>
        /// Both operators work component by component into a new VVector2 with an empty key: (1, 2)
        /// + (3, 4) gives (4, 6), and (1, 2) - (3, 4) gives (-2, -2).
        /// </summary>
        public static VVector2 operator +(VVector2 left, VVector2 right)
        {
            VVector2 property = new VVector2();
            property.m_value = left.m_value + right.m_value;
            return property;
        }
        public static VVector2 operator -(VVector2 left, VVector2 right)
        {
            VVector2 property = new VVector2();
            property.m_value = left.m_value - right.m_value;
            return property;
        }

        protected override void OnLoad(XmlElement current)
        {

        }
        protected override void OnSave(XmlElement current)
        {

        }
    }
}
