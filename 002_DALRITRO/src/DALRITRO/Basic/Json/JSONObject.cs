/*
 * Parses JSON text into a tree of JSONObject values and writes that tree back out as compact JSON.
 * Parse drives a recursive descent in which ParseValue picks a value's kind by its first character
 * and calls itself for each array item and field value. SkipSpace, ParseString, Word and Expect
 * all move one shared position through the text. Objects hold their keys and values in two
 * parallel lists, so field i's key is mKeys[i] and its value is mItems[i]. The readers return null
 * or 0 for a missing field, an out-of-range index or a value of another kind rather than throwing.
 */
namespace DALRITRO.Basic.Json
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// A JSON value (null, bool, number, string, array or object) parsed from text.
    /// A missing field or item reads as null; numbers keep their text so longs stay exact.
    /// </summary>
    public class JSONObject
    {
        private enum Kind { Null, Bool, Number, String, Array, Object }

        private Kind mKind;
        private string mText;   // the number's text, the string, or "true"/"false"
        private List<string> mKeys;
        private List<JSONObject> mItems;

        /// <summary>
        /// Only arrays and objects get an item list, and only objects get keys, so mItems == null
        /// marks a scalar; Count and the int indexer rely on that.
        /// </summary>
        private JSONObject(Kind kind, string text)
        {
            mKind = kind;
            mText = text;
            if (kind == Kind.Array || kind == Kind.Object)
            {
                mItems = new List<JSONObject>();
                if (kind == Kind.Object)
                    mKeys = new List<string>();
            }
        }

        public bool IsNumber { get { return mKind == Kind.Number; } }
        public bool IsString { get { return mKind == Kind.String; } }
        public bool IsObject { get { return mKind == Kind.Object; } }

        /// <summary>Items of an array or fields of an object; 0 for other values.</summary>
        public int Count { get { return mItems == null ? 0 : mItems.Count; } }

        public bool HasField(string name)
        {
            return mKeys != null && mKeys.IndexOf(name) >= 0;
        }

        public JSONObject this[string name]
        {
            get
            {
                // With duplicate keys, as in {"a":1,"a":2}, both fields are kept and IndexOf finds
                // the first, so this returns the value 1.
                int i = mKeys == null ? -1 : mKeys.IndexOf(name);
                return i < 0 ? null : mItems[i];
            }
        }

        public JSONObject this[int index]
        {
            get { return mItems == null || index < 0 || index >= mItems.Count ? null : mItems[index]; }
        }

        /// <summary>The text of a string, number or bool; the JSON text of an array or object; null for null.</summary>
        public string ValueAsString()
        {
            return mKind == Kind.Array || mKind == Kind.Object ? ToString() : mText;
        }

        /// <summary>
        /// Tries an exact integer parse first, so a value such as 9007199254740993, which a double
        /// cannot hold, comes back unchanged. Text like 1.5e3 fails that parse and goes through the
        /// double, giving 1500, and 2.7 truncates to 2. A bool gives 1 or 0, and null or
        /// non-numeric text gives 0.
        /// </summary>
        public long ValueAsLong()
        {
            long l;
            if (long.TryParse(mText, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
                return l;
            return (long)ValueAsDouble();
        }

        public float ValueAsFloat()
        {
            return (float)ValueAsDouble();
        }

        /// <summary>
        /// Any text that is not a valid invariant-culture number, including null, gives 0.
        /// </summary>
        private double ValueAsDouble()
        {
            double d;
            if (mKind == Kind.Bool)
                return mText == "true" ? 1 : 0;
            if (mText != null && double.TryParse(mText, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return d;
            return 0;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        /// <summary>
        /// Writes with no spaces, and object fields come out in parsed order because keys and items
        /// share indexes.
        /// </summary>
        private void Write(StringBuilder sb)
        {
            switch (mKind)
            {
                case Kind.Null: sb.Append("null"); break;
                case Kind.Bool:
                case Kind.Number: sb.Append(mText); break;
                case Kind.String: WriteString(sb, mText); break;
                case Kind.Array:
                    sb.Append('[');
                    for (int i = 0; i < mItems.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        mItems[i].Write(sb);
                    }
                    sb.Append(']');
                    break;
                default:
                    sb.Append('{');
                    for (int i = 0; i < mItems.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        WriteString(sb, mKeys[i]);
                        sb.Append(':');
                        mItems[i].Write(sb);
                    }
                    sb.Append('}');
                    break;
            }
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        /// <summary>Parses JSON text; throws FormatException on malformed text.</summary>
        public static JSONObject Parse(string text)
        {
            int pos = 0;
            JSONObject value = ParseValue(text, ref pos);
            // Trailing whitespace is allowed, but anything after the first complete value is
            // rejected, so "1 2" throws.
            SkipSpace(text, ref pos);
            if (pos != text.Length)
                throw new FormatException("JSON: unexpected text at " + pos);
            return value;
        }

        private static JSONObject ParseValue(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length)
                throw new FormatException("JSON: unexpected end");
            char c = s[pos];
            if (c == '{')
            {
                JSONObject obj = new JSONObject(Kind.Object, null);
                pos++;
                SkipSpace(s, ref pos);
                // Checked before the loop because an empty object has no key to parse.
                if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
                while (true)
                {
                    SkipSpace(s, ref pos);
                    string key = ParseString(s, ref pos);
                    SkipSpace(s, ref pos);
                    Expect(s, ref pos, ':');
                    obj.mKeys.Add(key);
                    obj.mItems.Add(ParseValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    // A comma loops back for another key; otherwise only the closing brace is
                    // accepted. A trailing comma, as in {"a":1,}, fails in ParseString for want of
                    // a quote.
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect(s, ref pos, '}');
                    return obj;
                }
            }
            if (c == '[')
            {
                JSONObject arr = new JSONObject(Kind.Array, null);
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
                while (true)
                {
                    // In "[1,]" this call lands on ']', which matches no kind and leaves an empty
                    // number run, so it throws a bad-value error.
                    arr.mItems.Add(ParseValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect(s, ref pos, ']');
                    return arr;
                }
            }
            if (c == '"')
                return new JSONObject(Kind.String, ParseString(s, ref pos));
            // Word checks only the literal's characters at pos, so these match by prefix before
            // the number scan is tried.
            if (Word(s, ref pos, "true")) return new JSONObject(Kind.Bool, "true");
            if (Word(s, ref pos, "false")) return new JSONObject(Kind.Bool, "false");
            if (Word(s, ref pos, "null")) return new JSONObject(Kind.Null, null);
            int start = pos;
            // Gathers the longest run of number characters and lets double.TryParse judge it; a
            // first character that fits no kind leaves an empty run, which fails. The text, not
            // the double, is stored so that ValueAsLong can parse it exactly.
            while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0)
                pos++;
            double d;
            string number = s.Substring(start, pos - start);
            if (!double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                throw new FormatException("JSON: bad value at " + start);
            return new JSONObject(Kind.Number, number);
        }

        private static string ParseString(string s, ref int pos)
        {
            Expect(s, ref pos, '"');
            StringBuilder sb = new StringBuilder();
            while (pos < s.Length)
            {
                char c = s[pos++];
                if (c == '"')
                    return sb.ToString();
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                // A backslash as the last character leaves the loop and ends in the
                // unterminated-string error.
                if (pos >= s.Length)
                    break;
                char e = s[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (pos + 4 > s.Length)
                            throw new FormatException("JSON: bad escape at " + pos);
                        sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        pos += 4;
                        break;
                    // Any other escaped character stands for itself, which covers \", \\ and \/.
                    default: sb.Append(e); break;
                }
            }
            throw new FormatException("JSON: unterminated string");
        }

        private static bool Word(string s, ref int pos, string word)
        {
            // When fewer characters than the word remain in s, the comparison is unequal and the
            // position is left alone.
            if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0)
                return false;
            pos += word.Length;
            return true;
        }

        private static void Expect(string s, ref int pos, char c)
        {
            // Consumes exactly one expected character, or throws with the position where it was
            // missing.
            if (pos >= s.Length || s[pos] != c)
                throw new FormatException("JSON: expected '" + c + "' at " + pos);
            pos++;
        }

        private static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos]))
                pos++;
        }
    }
}
