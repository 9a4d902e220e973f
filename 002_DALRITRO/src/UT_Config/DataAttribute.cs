using System;

namespace UT_Config
{
    /// <summary>
    /// 扩展的类型标签
    /// </summary>
    public class DataAttribute : Attribute
    {
        // Fields
        private string m_name;  //名称
        /// <summary>
        /// 构造类型标签
        /// </summary>
        /// <param name="name"></param>
        public DataAttribute(string name)
        {
            // This name is the config table name and the key for registration.
            this.m_name = name;
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string name
        {
            get { return m_name; }
        }
    }
}
