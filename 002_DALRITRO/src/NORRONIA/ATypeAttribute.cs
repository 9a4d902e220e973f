/*
 * Attribute that gives a Variable subclass its type name: Variable.Register maps each name to its
 * class, and Variable.typename reads it back for XML element names.
 */
using System;

namespace NORRONIA
{
    /// <summary>
    /// 注册类型自定义属性(通过预留反射构建出来的一些参数初始化)
    /// </summary>
    public class ATypeAttribute : Attribute
    {
        private string m_type = string.Empty;
        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        public ATypeAttribute(string name)
        {
            this.m_type = name;
        }
        /// <summary>
        /// 
        /// </summary>
        public string typename
        {
            get { return m_type; }
        }
    }
}
