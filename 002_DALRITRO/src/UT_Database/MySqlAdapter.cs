/*
 * Wraps one MySQL connection built from the stored host, port, database, user and password. Open
 * creates and opens it, and Close closes and drops it. IsOpen is true only for a non-null
 * connection in the Open state, and it gates every other call. ExistTable checks
 * information_schema for a table in this database, Execute and Query run stored procedures whose
 * dictionary keys become ?-prefixed parameters, and Define runs a plain statement. On a closed
 * connection, Execute returns 0, Query returns an empty list and ExistTable returns false.
 */
using System;
using System.Collections.Generic;

namespace UT_Database
{
    /// <summary>
    /// MYSQL数据库调用接口
    /// </summary>
    public class MySqlAdapter : IAdapter
    {
        /// <summary>
        /// 数据库IP
        /// </summary>
        private string m_IP;
        /// <summary>
        /// 数据库端口
        /// </summary>
        private UInt32 m_Port;
        /// <summary>
        /// 数据库名称
        /// </summary>
        private string m_Name;
        /// <summary>
        /// 登录数据库用户
        /// </summary>
        private string m_User;
        /// <summary>
        /// 登录数据库密码
        /// </summary>
        private string m_Password;

        /// <summary>
        /// Null until Open succeeds and again after a successful Close; because it is public,
        /// outside code can also use or replace it.
        /// </summary>
        public MySql.Data.MySqlClient.MySqlConnection m_sqlConnection;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ip">数据库IP</param>
        /// <param name="port">数据库端口</param>
        /// <param name="name">数据库名称</param>
        /// <param name="user">登录数据库用户</param>
        /// <param name="password">登录数据库密码</param>
        public MySqlAdapter(string ip, UInt32 port, string name, string user, string password)
        {
            m_IP = ip;
            m_Port = port;
            m_Name = name;
            m_User = user;
            m_Password = password;
        }
        /// <summary>
        /// 数据库IP
        /// </summary>
        public string IP
        {
            get { return m_IP; }
        }
        /// <summary>
        /// 数据库端口
        /// </summary>
        public UInt32 Port
        {
            get { return m_Port; }
        }
        /// <summary>
        /// 数据库名称
        /// </summary>
        public string Name
        {
            get { return m_Name; }
        }
        /// <summary>
        /// 登录数据库用户
        /// </summary>
        public string User
        {
            get { return m_User; }
        }
        /// <summary>
        /// 登录数据库密码
        /// </summary>
        public string Password
        {
            get { return m_Password; }
        }
        /// <summary>
        /// 返回数据库连接状态(true:打开 false:关闭)
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return (
                        (m_sqlConnection != null) &&
                        (m_sqlConnection.State == System.Data.ConnectionState.Open)
                    );
            }
        }
        /// <summary>
        /// 打开数据库连接
        /// </summary>
        /// <returns>true:打开 false:失败</returns>
        public bool Open()
        {
            // An already open connection is kept and not rebuilt.
            if (IsOpen == true) return true;
            // 服务器IP
            string strIP = m_IP;
            // 服务器端口
            UInt32 iPort = m_Port;
            // 服务器登录用户名
            string strUser = m_User;
            // 服务器登录密码
            string strPassword = m_Password;
            // 服务器 上的数据库名
            string strNme = m_Name;
            //连接字符串	
            string strConn = string.Format("Server={0};Port={1};Database={2};User ID={3};Password={4};charset=utf8",
                                        strIP, iPort, strNme, strUser, strPassword);
            // Only FormatException is caught and logged, so any other exception from creating or
            // opening the connection reaches the caller.
            try
            {
                //创建连接
                m_sqlConnection = new MySql.Data.MySqlClient.MySqlConnection(strConn);
                m_sqlConnection.Open();
            }
            catch (FormatException ex)
            {
                UT_Utility.TDebug.LogException(ex);
            }
            // False when a caught exception left the connection closed.
            return IsOpen;
        }
        /// <summary>
        /// 关闭数据库连接
        /// </summary>
        public void Close()
        {
            //手工关闭
            if (IsOpen == true)
            {
                try
                {
                    // The field is cleared only after Close returns, so it still holds the
                    // connection if Close throws.
                    m_sqlConnection.Close();
                    m_sqlConnection = null;
                }
                catch (FormatException ex)
                {
                    UT_Utility.TDebug.LogException(ex);
                }
            }
        }
        /// <summary>
        /// 数据库是否存在指定表格
        /// </summary>
        /// <param name="table">表名</param>
        /// <returns>true:存在 false:不存在</returns>
        public bool ExistTable(string table)
        {
            // A closed connection gives false here without logging an error.
            if (IsOpen == true)
            {
                //新建命令行 这需要两个参数 一个是SQl语句，一个就是刚才建立的数据库链接 
                string strOder = "select count(*) table_count from information_schema.tables where table_name = ?tableName and table_schema = ?tableSchema";
                // Counts tables with this name in the adapter's own database, with both values
                // bound as parameters rather than pasted into the text.
                MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand(strOder, m_sqlConnection);
                cmd.Parameters.AddWithValue("?tableName", table);
                cmd.Parameters.AddWithValue("?tableSchema", m_Name);
                MySql.Data.MySqlClient.MySqlDataReader data = cmd.ExecuteReader();
                Int32 count = 0;
                // When no row is read, count stays 0 and the result is false.
                if (data.Read())
                {
                    count = data.GetInt32(0);
                }
                data.Close();
                data = null;
                cmd = null;
                return (count > 0);
            }
            return false;
        }
        /// <summary>
        /// 执行无返回结果的数据库命令
        /// </summary>
        /// <param name="sql">数据库命令</param>
        /// <param name="kvs">数据库命令参数</param>
        /// <returns></returns>
        public int Execute(string sql, Dictionary<string, object> kvs)
        {
            // 行数
            int iRow = 0;
            // 数据库连接状态
            if (IsOpen == true)
            {
                try
                {
                    // 命令行
                    MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand(sql, m_sqlConnection);
                    // sql is run as the name of a stored procedure, not as statement text.
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    // 命令行参数
                    if (kvs != null)
                    {
                        foreach (KeyValuePair<string, object> kvp in kvs)
                        {
                            // Each key gets a ? prefix, so the pair "id" and 5 binds 5 to ?id.
                            cmd.Parameters.AddWithValue("?" + kvp.Key, kvp.Value);
                        }
                    }
                    // The affected-row count from ExecuteNonQuery; it stays 0 if a FormatException
                    // was caught or the connection was closed.
                    iRow = cmd.ExecuteNonQuery();
                    cmd = null;
                }
                catch (FormatException ex)
                {
                    UT_Utility.TDebug.LogException(ex);
                }
            }
            else
            {
                // A closed connection is logged here instead of throwing.
                UT_Utility.TDebug.LogError("数据库尚未连接!");
            }
            return iRow;
        }
        /// <summary>
        /// Runs a statement that defines tables or procedures. It takes no values, so no
        /// parameters.
        /// </summary>
        public void Define(string sql)
        {
            if (IsOpen == true)
            {
                // No CommandType is set, so the default Text type runs sql exactly as given.
                MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand(sql, m_sqlConnection);
                cmd.ExecuteNonQuery();
                cmd = null;
            }
            else
            {
                UT_Utility.TDebug.LogError("数据库尚未连接!");
            }
        }
        /// <summary>
        /// Returns one dictionary per row, mapping each column name to its value, for the stored
        /// procedure named by sql; parameters are bound the same way as in Execute.
        /// </summary>
        public List<Dictionary<string, object>> Query(string sql, Dictionary<string, object> kvs)
        {
            List<Dictionary<string, object>> lst = new List<Dictionary<string, object>>();
            if (IsOpen == true)
            {
                MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand(sql, m_sqlConnection);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                // 命令行参数
                if (kvs != null)
                {
                    foreach (KeyValuePair<string, object> kvp in kvs)
                    {
                        cmd.Parameters.AddWithValue("?" + kvp.Key, kvp.Value);
                    }
                }
                MySql.Data.MySqlClient.MySqlDataReader reader = cmd.ExecuteReader();
                try
                {
                // FieldCount is read once, so every row gets the same set of columns.
                Int32 count = reader.FieldCount;
                while (reader.Read())
                {
                    Dictionary<string, object> val = new Dictionary<string, object>();
                    for (Int32 i = 0; i < count; i++)
                    {
                        string key = reader.GetName(i);
                        object value = reader.GetValue(i);
                        // Dictionary.Add throws if two columns share a name; the finally block
                        // below still closes the reader.
                        val.Add(key, value);
                    }
                    lst.Add(val);
                }
                }
                finally
                {
                    // Closes the reader even when reading a row throws, so the connection can run
                    // its next command.
                    reader.Close();
                }
                reader = null;
                cmd = null;
            }
            else
            {
                UT_Utility.TDebug.LogError("数据库尚未连接!");
            }
            return lst;
        }
    }
}
