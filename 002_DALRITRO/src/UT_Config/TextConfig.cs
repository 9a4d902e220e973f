/*
 * Reads and writes config tables kept as text files in the config folder. Load takes the first
 * line that is not skipped as the header, maps each header name to a field of T through
 * GetColumns, then decodes every later row cell by cell into a new record through Decode. Save
 * reuses the header of an existing file, or writes one from the field list, and appends one row
 * encoded in header order. Both use Data's bindingFlags and its decoder and encoder tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UT_Core;
using UT_Utility;

namespace UT_Config
{
    /// <summary>
    /// Tables as tab-separated text files, &lt;table&gt;.txt in the config folder. The first line
    /// names the fields, each further line is one record. Cells go through Data's decoders and
    /// encoders; an array field holds its items separated by ','. Empty lines and lines starting
    /// with '#' are skipped.
    /// </summary>
    public class TextConfig : IConfig
    {
        public const char separator = '\t';
        public const char arraySeparator = ',';

        private static string GetPath(string table)
        {
            // The folder is joined without a separator, so it must end in one: "Config/" and
            // "DItem" give "Config/DItem.txt".
            return string.Format("{0}{1}.txt", Resource.configFolder, table);
        }

        public void Load<T>(string table, List<Data> datas, List<FieldAttribute> fields) where T : Data, new()
        {
            // Loading again replaces the records instead of appending copies.
            datas.Clear();
            string path = GetPath(table);
            if (!File.Exists(path))
            {
                TDebug.LogError("配置表不存在: {0}", path);
                // datas was already cleared, so a missing table loads as empty.
                return;
            }
            FieldInfo[] columns = null;
            int line = 0;
            foreach (string text in File.ReadAllLines(path, Encoding.UTF8))
            {
                // Every physical line is counted, skipped ones too, so logged line numbers match
                // the file.
                line++;
                if (text.Trim().Length == 0 || text[0] == '#')
                    continue;
                string[] cells = text.TrimEnd('\r').Split(separator);
                if (columns == null)
                {
                    // Header example: "id\tname" maps column 0 to field id and column 1 to field
                    // name.
                    columns = GetColumns(typeof(T), cells, fields, path);
                    continue;
                }
                T data = new T();
                // A short row leaves the remaining fields at their defaults, and cells past the
                // header are ignored.
                for (int i = 0; i < columns.Length && i < cells.Length; i++)
                {
                    // An unknown column or an empty cell keeps the default that new T() gave the
                    // field.
                    if (columns[i] == null || cells[i].Length == 0)
                        continue;
                    try
                    {
                        columns[i].SetValue(data, Decode(columns[i].FieldType, cells[i]));
                    }
                    catch (Exception ex)
                    {
                        // A cell that fails to decode is only logged, and the record is still
                        // added with its other fields.
                        TDebug.LogError("{0}:{1} 字段{2}的值\"{3}\"无法解析: {4}", path, line, columns[i].Name, cells[i], ex.Message);
                    }
                }
                datas.Add(data);
            }
        }

        public void Save(string table, Data data, List<FieldAttribute> fields)
        {
            string path = GetPath(table);
            List<string> names = new List<string>();
            StringBuilder builder = new StringBuilder();
            // The header is the file's first non-empty line that is not a comment.
            if (File.Exists(path))
            {
                string header = null;
                foreach (string text in File.ReadAllLines(path, Encoding.UTF8))
                {
                    if (text.Trim().Length > 0 && text[0] != '#')
                    {
                        header = text.TrimEnd('\r');
                        break;
                    }
                }
                if (header != null)
                    names.AddRange(header.Split(separator));
            }
            // With no file or no header, the header is written from the field list before the
            // record.
            if (names.Count == 0)
            {
                foreach (FieldAttribute field in fields)
                    names.Add(field.name);
                builder.Append(string.Join(separator.ToString(), names)).Append('\n');
            }
            Type type = data.GetType();
            for (int i = 0; i < names.Count; i++)
            {
                if (i > 0)
                    builder.Append(separator);
                // A header name that is not a config field gets an empty cell, which keeps the
                // columns aligned: header "id\tnote\tname" with no field note gives "3\t\tfoo".
                FieldInfo info = fields.Exists(f => f.name == names[i]) ? type.GetField(names[i], Data.bindingFlags) : null;
                if (info != null)
                    builder.Append(Encode(info.FieldType, info.GetValue(data)));
            }
            builder.Append('\n');
            File.AppendAllText(path, builder.ToString(), new UTF8Encoding(false));
        }

        private static FieldInfo[] GetColumns(Type type, string[] names, List<FieldAttribute> fields, string path)
        {
            FieldInfo[] columns = new FieldInfo[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i].Trim();
                // Names are trimmed and matched case-sensitively; a column whose field GetField
                // cannot find stays null and is skipped on load.
                if (fields.Exists(f => f.name == name))
                    columns[i] = type.GetField(name, Data.bindingFlags);
                else
                    TDebug.LogWarning(string.Format("{0}: 列{1}不是配置字段", path, name));
            }
            return columns;
        }

        private static object Decode(Type type, string text)
        {
            if (type.IsArray)
            {
                Type itemType = type.GetElementType();
                // For an int[] field, "1, 2,3" splits into three items, each trimmed and decoded,
                // giving [1,2,3].
                string[] items = text.Split(arraySeparator);
                Array array = Array.CreateInstance(itemType, items.Length);
                for (int i = 0; i < items.Length; i++)
                    array.SetValue(Decode(itemType, items[i].Trim()), i);
                return array;
            }
            decoder dc;
            if (!Data.decoders.TryGetValue(type, out dc))
                throw new NotSupportedException("no decoder for " + type.Name);
            return dc(text);
        }

        private static string Encode(Type type, object value)
        {
            // A null value becomes an empty cell, which Load skips, so the field reads back as its
            // default.
            if (value == null)
                return string.Empty;
            if (type.IsArray)
            {
                List<string> items = new List<string>();
                foreach (object item in (Array)value)
                    items.Add(Encode(type.GetElementType(), item));
                return string.Join(arraySeparator.ToString(), items);
            }
            encoder ec;
            if (!Data.encoders.TryGetValue(type, out ec))
                throw new NotSupportedException("no encoder for " + type.Name);
            return ec(value);
        }
    }
}
