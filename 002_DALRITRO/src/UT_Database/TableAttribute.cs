using System;

namespace UT_Database
{
    /// <summary>
    /// 表格属性
    /// </summary>
    public class TableAttribute : System.Attribute
    {
        /// <summary>
        /// 表名
        /// </summary>
        private string m_Name;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="table"></param>
        public TableAttribute(string table)
        {
            m_Name = table;
        }
        /// <summary>
        /// 表名
        /// </summary>
        public string name
        {
            get { return m_Name; }
        }
    }
}
