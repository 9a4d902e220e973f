using System.Collections.Generic;

namespace UT_Database
{
    /// <summary>
    /// A database connection as tables use it: open and close, check a table, run stored
    /// procedures (Execute, Query) and plain statements that define tables (Define).
    /// </summary>
    public interface IAdapter
    {
        bool IsOpen { get; }
        bool Open();
        void Close();
        bool ExistTable(string table);
        int Execute(string sql, Dictionary<string, object> kvs);
        List<Dictionary<string, object>> Query(string sql, Dictionary<string, object> kvs);
        void Define(string sql);
    }
}
