using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UT_Config;

namespace UT_Database
{
    /// <summary>
    /// Base of the database tables (UT_Table). A subclass names its table with [Table] and its
    /// columns with [Item] on fields named like the Data fields they take. A row is written by the
    /// stored procedure &lt;table&gt;_commit, which inserts it or, when its primary key is there,
    /// updates it; &lt;table&gt;_query reads it back by primary key. CreateTable makes the table
    /// and both procedures when the table is missing. Values go in as procedure parameters; a
    /// field type the database has no column type for goes through Data's encoders as text.
    /// </summary>
    public class Table
    {
        public static BindingFlags bindingFlags = BindingFlags.Public |
                                          BindingFlags.NonPublic |
                                          BindingFlags.Instance;

        private static Dictionary<Type, List<ItemAttribute>> m_items = new Dictionary<Type, List<ItemAttribute>>();
        private static Dictionary<Type, TableSql> m_sqls = new Dictionary<Type, TableSql>();

        private IAdapter m_adapter;

        public Table()
        {
        }

        public static Table CreateTable(IAdapter adapter, Type type)
        {
            Table table = Activator.CreateInstance(type) as Table;
            table.m_adapter = adapter;
            string name = table.tableName;
            if (!adapter.ExistTable(name))
            {
                List<ItemAttribute> items = table.GetItems();
                adapter.Define(table.GetSql().m_sqlCreate);
                adapter.Define(string.Format("DROP PROCEDURE IF EXISTS `{0}_commit`", name));
                adapter.Define(string.Format("CREATE PROCEDURE `{0}_commit`({1}) BEGIN INSERT INTO `{0}` ({2}) VALUES ({3}) ON DUPLICATE KEY UPDATE {4}; END",
                    name, Join(items, m_allItems, "IN `p_{0}` {1}", ", "), Join(items, m_allItems, "`{0}`", ","),
                    Join(items, m_allItems, "`p_{0}`", ","), Join(items, m_valueItems, "`{0}`=`p_{0}`", ",")));
                adapter.Define(string.Format("DROP PROCEDURE IF EXISTS `{0}_query`", name));
                adapter.Define(string.Format("CREATE PROCEDURE `{0}_query`({1}) BEGIN SELECT * FROM `{0}` WHERE {2}; END",
                    name, Join(items, m_keyItems, "IN `p_{0}` {1}", ", "), Join(items, m_keyItems, "`{0}`=`p_{0}`", " AND ")));
            }
            return table;
        }

        private string tableName
        {
            get
            {
                TableAttribute attribute = UT_Utility.Helper.GetAttribute<TableAttribute>(GetType(), false);
                return attribute != null ? attribute.name : GetType().Name;
            }
        }

        public List<ItemAttribute> GetItems()
        {
            Type type = GetType();
            List<ItemAttribute> items;
            if (!m_items.TryGetValue(type, out items))
            {
                items = new List<ItemAttribute>();
                foreach (FieldInfo info in type.GetFields(bindingFlags))
                {
                    object[] attributes = info.GetCustomAttributes(typeof(ItemAttribute), false);
                    if (attributes.Length > 0)
                        items.Add(attributes[0] as ItemAttribute);
                }
                m_items.Add(type, items);
            }
            return items;
        }

        /// <summary>
        /// Takes the values of the record's fields named like the items.
        /// </summary>
        public void FromData(Data data)
        {
            foreach (ItemAttribute item in GetItems())
            {
                FieldInfo source = data.GetType().GetField(item.name, Data.bindingFlags);
                if (source != null)
                    GetType().GetField(item.name, bindingFlags).SetValue(this, source.GetValue(data));
            }
        }

        /// <summary>
        /// Writes the row: inserted when new, updated when its primary key is there.
        /// </summary>
        public void Commit()
        {
            Dictionary<string, object> kvs = new Dictionary<string, object>();
            foreach (ItemAttribute item in GetItems())
                kvs.Add("p_" + item.name, ToDb(GetType().GetField(item.name, bindingFlags).GetValue(this)));
            m_adapter.Execute(GetSql().m_sqlCommit, kvs);
        }

        /// <summary>
        /// Reads the row of this primary key back into the fields; nothing changes when there is
        /// none.
        /// </summary>
        public void Update()
        {
            Dictionary<string, object> kvs = new Dictionary<string, object>();
            foreach (ItemAttribute item in GetItems())
            {
                if (item.Primary)
                    kvs.Add("p_" + item.name, ToDb(GetType().GetField(item.name, bindingFlags).GetValue(this)));
            }
            List<Dictionary<string, object>> rows = m_adapter.Query(GetSql().m_sqlQuery, kvs);
            if (rows.Count == 0)
                return;
            foreach (ItemAttribute item in GetItems())
            {
                object value;
                if (rows[0].TryGetValue(item.name, out value) && !(value is DBNull))
                {
                    FieldInfo info = GetType().GetField(item.name, bindingFlags);
                    info.SetValue(this, FromDb(info.FieldType, value));
                }
            }
        }

        private TableSql GetSql()
        {
            Type type = GetType();
            TableSql sql;
            if (!m_sqls.TryGetValue(type, out sql))
            {
                List<ItemAttribute> items = GetItems();
                StringBuilder create = new StringBuilder();
                create.AppendFormat("CREATE TABLE IF NOT EXISTS `{0}` (", tableName);
                foreach (ItemAttribute item in items)
                {
                    create.AppendFormat("`{0}` {1} {2} COMMENT '{3}', ", item.name, ColumnType(item),
                        item.Empty ? "NULL" : "NOT NULL", (item.Comment ?? string.Empty).Replace("'", "''"));
                }
                create.AppendFormat("PRIMARY KEY ({0})) DEFAULT CHARSET=utf8mb4", Join(items, m_keyItems, "`{0}`", ","));
                sql = new TableSql();
                sql.m_sqlCreate = create.ToString();
                sql.m_sqlCommit = tableName + "_commit";
                sql.m_sqlQuery = tableName + "_query";
                m_sqls.Add(type, sql);
            }
            return sql;
        }

        private static string ColumnType(ItemAttribute item)
        {
            return item.Length > 0 ? string.Format("{0}({1})", item.Type, item.Length) : item.Type;
        }

        private static Predicate<ItemAttribute> m_allItems = item => true;
        private static Predicate<ItemAttribute> m_keyItems = item => item.Primary;
        private static Predicate<ItemAttribute> m_valueItems = item => !item.Primary;

        /// <summary>
        /// Joins the matching items, each formatted with {0} = name and {1} = column type.
        /// </summary>
        private static string Join(List<ItemAttribute> items, Predicate<ItemAttribute> match, string format, string separator)
        {
            List<string> values = new List<string>();
            foreach (ItemAttribute item in items)
            {
                if (match(item))
                    values.Add(string.Format(format, item.name, ColumnType(item)));
            }
            return string.Join(separator, values);
        }

        private static object ToDb(object value)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value is decimal)
                return value;
            encoder ec;
            if (Data.encoders.TryGetValue(value.GetType(), out ec))
                return ec(value);
            return value.ToString();
        }

        private static object FromDb(Type type, object value)
        {
            decoder dc;
            if (value is string && type != typeof(string) && Data.decoders.TryGetValue(type, out dc))
                return dc((string)value);
            return Convert.ChangeType(value, type);
        }
    }
}
