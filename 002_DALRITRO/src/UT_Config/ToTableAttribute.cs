/*
 * Names the Table subclass that Data.FlushTable writes a record into.
 */
using System;
using UT_Database;

namespace UT_Config
{
    /// <summary>
    /// 扩展类型标签
    /// </summary>
    public class ToTableAttribute : Attribute
    {
        // Fields
        private Type m_type;                
        private static Type m_tableType = typeof(Table);
        /// <summary>
        /// 构造一个转表标签
        /// </summary>
        /// <param name="type">表类型</param>
        public ToTableAttribute(Type type)
        {
            // Table itself or any subclass is kept; any other type, or null, leaves type null and
            // FlushTable skips the record.
            if (m_tableType.IsAssignableFrom(type))
            {
                this.m_type = type;
            }
            else
            {
                this.m_type = null;
            }
        }
        /// <summary>
        /// 类型
        /// </summary>
        public Type type
        {
            get { return m_type; }
        }
    }
}
