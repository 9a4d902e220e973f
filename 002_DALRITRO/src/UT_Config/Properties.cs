using System;
using System.Collections.Generic;
using System.IO;

namespace UT_Config
{
    /// <summary>
    /// Key-value text file: one "key=value" a line. Empty lines, lines starting with ';' or '#'
    /// and [section] lines are skipped.
    /// </summary>
    public class Properties<TKey, TValue>
    {
        private Dictionary<TKey, TValue> m_values = new Dictionary<TKey, TValue>();

        public Properties()
        {
        }

        public TValue this[TKey key]
        {
            get { return m_values[key]; }
        }

        public bool ContainsKey(TKey key)
        {
            return m_values.ContainsKey(key);
        }

        /// <summary>
        /// Reads the file, replacing what was loaded before. False when the file is missing.
        /// </summary>
        public bool Load(string path, Func<string, TKey> keyParser, Func<string, TValue> valueParser)
        {
            if (!File.Exists(path))
            {
                UT_Utility.TDebug.LogError("文件不存在: {0}", path);
                return false;
            }
            m_values.Clear();
            foreach (string line in File.ReadAllLines(path))
            {
                string text = line.Trim();
                if (text.Length == 0 || text[0] == ';' || text[0] == '#' || text[0] == '[')
                    continue;
                int index = text.IndexOf('=');
                if (index == -1)
                    continue;
                TKey key = keyParser(text.Substring(0, index).Trim());
                m_values[key] = valueParser(text.Substring(index + 1).Trim());
            }
            return true;
        }

        public void Unload()
        {
            m_values.Clear();
        }
    }
}
