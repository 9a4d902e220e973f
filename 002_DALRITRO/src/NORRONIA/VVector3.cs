/*
 * Wraps a Unity Vector3 as a blackboard variable registered under "vector3", starting at zero.
 */
using UnityEngine;
using System.Xml;

namespace NORRONIA
{
    /// <summary>
    /// 3D向量变量
    /// </summary>
    [ATypeAttribute("vector3")]
    public class VVector3 : Variable
    {
        private Vector3 m_value = Vector3.zero;
        public VVector3()
        {

        }
        public Vector3 value
        {
            get { return m_value; }
        }
        /// <summary>
        /// Adds component by component into a new VVector3 with an empty key, so (1, 2, 3) + (1, 1,
        /// 1) gives (2, 3, 4); subtraction below works the same way.
        /// </summary>
        public static VVector3 operator +(VVector3 left, VVector3 right)
        {
            VVector3 property = new VVector3();
            property.m_value = left.m_value + right.m_value;
            return property;
        }
        public static VVector3 operator -(VVector3 left, VVector3 right)
        {
            VVector3 property = new VVector3();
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
