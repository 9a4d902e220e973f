using System;
using UnityEngine;

namespace UT_Database
{
    /// <summary>
    /// 属性属性
    /// </summary>
    public class ItemAttribute : System.Attribute
    {
        /// <summary>
        /// 属性项名
        /// </summary>
        private string m_Name;
        /// <summary>
        /// 属性项数据类型
        /// </summary>
        private string m_Type;
        // 长度
        private Int32 m_Length;
        // 是否是主键
        private Boolean m_Primary;
        // 是否可以为null
        private Boolean m_Empty;
        // 描述
        private string m_Comment;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="item"></param>
        /// <param name="comment"></param>
        public ItemAttribute(string item,
                             string type,
                             Int32 length,
                             Boolean primary,
                             Boolean empty,
                             string comment)
        {
            m_Name = item;
            m_Type = type;
            m_Length = length;
            m_Primary = primary;
            m_Empty = empty;
            m_Comment = comment;
        }
        /// <summary>
        /// 属性项名
        /// </summary>
        public string name
        {
            get { return m_Name; }
        }
        /// <summary>
        /// 属性项数据类型
        /// </summary>
        public string Type
        {
            get { return m_Type; }
        }
        /// <summary>
        /// 长度
        /// </summary>
        public Int32 Length
        {
            get { return m_Length; }
        }
        /// <summary>
        /// 主键
        /// </summary>
        public Boolean Primary
        {
            get { return m_Primary; }
        }
        /// <summary>
        /// 可空属性
        /// </summary>
        public Boolean Empty
        {
            get { return m_Empty; }
        }
        /// <summary>
        /// 描述
        /// </summary>
        public string Comment
        {
            get { return m_Comment; }
        }
    }
    /// <summary>
    /// 数据库表格操作SQL类
    /// </summary>
    public class TableSql
    {
        /// <summary>
        /// 已初始化SQL创建表格
        /// </summary>
        public string m_sqlCreate = string.Empty;
        /// <summary>
        /// 已初始化SQL提交数据
        /// </summary>
        public string m_sqlCommit = string.Empty;
        /// <summary>
        /// 已初始化SQL查询数据
        /// </summary>
        public string m_sqlQuery = string.Empty;
        /// <summary>
        /// 已初始化SQL拉取数据
        /// </summary>
        public string m_sqlFetch = string.Empty;
        /// <summary>
        /// 已初始化SQL删除数据
        /// </summary>
        public string m_sqlDelete = string.Empty;
        /// <summary>
        /// 构造函数
        /// </summary>
        public TableSql()
        {
        }
    }
}
