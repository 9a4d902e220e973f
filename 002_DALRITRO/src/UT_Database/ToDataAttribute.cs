/*************************************/
/*可以用于将表格结果转换到具体数据对象上*/
/*************************************/
using System;

using UT_Config;

namespace UT_Database
{
    /// <summary>
    /// 关联转换数据类型
    /// </summary>
    public class ToDataAttribute : System.Attribute
    {
        /// <summary>
        /// 目标数据类型
        /// </summary>
        private Type m_type;
        /// <summary>
        /// 数据基类类型
        /// </summary>
        private static Type m_dataType = typeof(UT_Config.Data);
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="type">指定类型</param>
        public ToDataAttribute(Type type)
        {
            // 判断类型是否继承于Data
            if (m_dataType.IsAssignableFrom(type))
            {
                m_type = type;
            }
            else
            {
                m_type = null;
            }
        }
        /// <summary>
        /// 目标数据类型
        /// </summary>
        public Type type
        {
            get { return m_type; }
        }
    }
}
