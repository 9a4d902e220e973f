using System.Collections.Generic;

namespace UT_Config
{
    /// <summary>
    /// A store of config tables: Data.Load fills a table's records from it, Data.Save adds one.
    /// </summary>
    public interface IConfig
    {
        /// <summary>
        /// Fills datas with the records of the table, setting the given fields.
        /// </summary>
        void Load<T>(string table, List<Data> datas, List<FieldAttribute> fields) where T : Data, new();
        /// <summary>
        /// Writes one record to the table.
        /// </summary>
        void Save(string table, Data data, List<FieldAttribute> fields);
    }
}
