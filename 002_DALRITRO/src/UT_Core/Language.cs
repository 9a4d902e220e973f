/*
 * Holds string tables keyed by integer ids, one per language code. Each table is loaded on demand
 * from "<configFolder>Lang/<code>.ini" and cached. Switch picks the current table and falls back
 * to "en" for any code not in the supported list. GetString(int) looks a key up in the current
 * table, then the default one, and returns "$key$" when neither has it. The string overload
 * expands "$key$" markers inside text again and again, so translated strings can embed other keys.
 * All state is static, and Refresh drops every cached table and reloads the current language.
 */
using System.Collections.Generic;
using UT_Config;
using UT_Utility;

namespace UT_Core
{
    public class Language : Properties<int, string>
    {
        private static Language m_defaule;
        private static Language m_current;
        private static Dictionary<string, Language> m_languages = new Dictionary<string, Language>();
        private static List<string> m_langs = new List<string>();
        private static bool m_isLoad = false;
        
        string m_lang = string.Empty;

        static Language()
        {
            // Seeds the supported list when the type is first used; Support and Unsupport can
            // change it later, which also changes which codes Switch accepts.
            Support("ar", "be", "da", "de", "el", "en", "ja", "zh");
        }

        private Language(string lang)
        {
            m_lang = lang;
        }

        public string lang
        {
            get
            {
                return m_lang;
            }
        }

        public static List<string> langs
        {
            get
            {
                return m_langs;
            }
        }

        /// <summary>
        /// Marks tables as loadable only when at least one language is supported; a repeat call
        /// first drops every cached table.
        /// </summary>
        private static void load()
        {
            if (m_isLoad)
                unload();

            m_isLoad = m_langs.Count > 0;
        }

        private static void unload()
        {
            m_isLoad = false;
            m_current = null;
            Helper.RefreshMapValue(m_languages, (languge) => { languge.Unload(); });
            m_languages.Clear();
        }

        /// <summary>
        /// Returns true without reading the file when the code is already cached. The key parser
        /// logs any id that is not an integer and maps it to key 0, while values are kept as read.
        /// A table is cached only when its Load reports success.
        /// </summary>
        private static bool Load(string lang)
        {
            string path = string.Format("{0}Lang/{1}.ini", Resource.configFolder, lang);
            if (m_languages.ContainsKey(lang))
                return true;

            var languge = new Language(lang);
            if (languge.Load(path, (data) =>
            {
                int key = 0;
                if (int.TryParse(data, out key)) { }
                else
                {
                    var content = string.Format("字符串\"{0}\"无法转换为int值，请检查多文本文件是否是指定的UTF-8无BOM头格式", data);
                    TDebug.LogError(content);
                }

                return key;
            }, (data) =>
            {
                return data;
            }))
            {
                m_languages.Add(lang, languge);
                return true;
            }

            return false;
        }

        public static void Support(params string[] langs)
        {
            foreach (var lang in langs)
            {
                if (!m_langs.Contains(lang))
                    m_langs.Add(lang);
            }
        }

        public static void Unsupport(params string[] langs)
        {
            foreach (var lang in langs)
            {
                if (m_langs.Contains(lang))
                    m_langs.Remove(lang);
            }
        }

        /// <summary>
        /// The current code is read before unload clears m_current; with no current language the
        /// empty string reaches Switch, which replaces it with "en".
        /// </summary>
        public static void Refresh()
        {
            var lang = m_current == null ? string.Empty : m_current.lang;
            unload();
            Switch(lang);
        }

        public static int IndexOf(string lang)
        {
            return m_langs.IndexOf(lang);
        }

        public static bool Switch(string lang)
        {
            if (!m_isLoad)
                load();

            // Example: Switch("fr") with the default list loads and selects "en" instead.
            if (m_langs.IndexOf(lang) == -1)
                lang = "en";

            if (Load(lang))
            {
                m_languages.TryGetValue(lang, out m_current);
                return true;
            }

            m_current = null;
            return false;
        }

        /// <summary>
        /// Example: key 12, missing from both the current and the default table, returns "$12$",
        /// the same marker syntax that the string overload expands.
        /// </summary>
        public static string GetString(int key)
        {
            var languge = m_current != null ? m_current : m_defaule;
            if (languge == null)
                return string.Format("${0}$", key);
            
            if (languge.ContainsKey(key))
                return languge[key];
            else
            {
                if (m_defaule != languge)
                {
                    if (m_defaule != null && m_defaule.ContainsKey(key))
                        return m_defaule[key];
                }
            }

            return string.Format("${0}$", key);
        }

        /// <summary>
        /// The looked-up text serves as a format string, and then any "$key$" markers in the
        /// formatted result, including ones brought in through args, are expanded.
        /// </summary>
        public static string GetString(int key, params object[] args)
        {
            var content = GetString(key);
            var result = string.Format(content, args);
            return GetString(result);
        }

        /// <summary>
        /// Scans '$' pairs from left to right: text before each opening '$' is copied, and the text
        /// between it and the closing '$' must parse as an int and is replaced by GetString(int).
        /// Example: "Hi $5$!" with key 5 = "Bob" gives "Hi Bob!". An opening '$' with no closing
        /// one logs an error and is copied as is, along with the rest of the text.
        /// </summary>
        public static string GetString(string content)
        {
            var words = string.Empty;
            var isStart = -1;
            var isEnd = -1;
            while (true)
            {
                isEnd = content.IndexOf('$', isStart + 1);
                if (isEnd == -1)
                {
                    words += content.Substring(isStart + 1);
                    break;
                }

                words += content.Substring(isStart + 1, isEnd - isStart - 1);
                isStart = content.IndexOf('$', isEnd + 1);
                if(isStart == -1)
                {
                    TDebug.LogError("检测到文本<color=#00ff00>【{0}】</color>格式不正确", content);
                    words += content.Substring(isEnd);
                    break;
                }
                else
                {
                    var key = content.Substring(isEnd + 1, isStart - isEnd - 1);
                    var value = int.Parse(key);
                    words += GetString(value);
                } 
            }

            // Returns when the text had no marker, ended in an unmatched one, or came out
            // unchanged; otherwise the result is scanned again so markers brought in by
            // substituted strings are expanded too. A missing key's "$12$" comes back unchanged,
            // which ends the recursion.
            if (isStart == -1 || words == content)
                return words;

            return GetString(words);
        }
    }
}
