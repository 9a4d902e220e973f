/*
 * Each writer pairs with a reader: the writers produce invariant-culture text that the matching
 * reader parses back, and the readers return false, 0 or 0f on bad text instead of throwing.
 */
using System.Globalization;
using System.Xml;

namespace UT_UI
{
    /// <summary>
    /// Reads and writes typed values as attributes of an xml element. Numbers use the invariant
    /// culture; a missing or unreadable attribute reads as the type's default.
    /// </summary>
    public static class HXml
    {
        public static string ReadString(XmlElement current, string name)
        {
            return current.GetAttribute(name);
        }

        public static bool ReadBool(XmlElement current, string name)
        {
            bool value;
            // A missing attribute reads as an empty string, which TryParse rejects, leaving false;
            // case is ignored, so "True" reads as true.
            bool.TryParse(current.GetAttribute(name), out value);
            return value;
        }

        public static int ReadInt(XmlElement current, string name)
        {
            int value;
            // Text outside the int range, such as "3000000000", fails to parse and reads as 0.
            int.TryParse(current.GetAttribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public static float ReadFloat(XmlElement current, string name)
        {
            float value;
            float.TryParse(current.GetAttribute(name), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public static void WriteString(XmlElement current, string name, string value)
        {
            // A null value is written as an empty attribute, which ReadString returns just as it
            // would for a missing one.
            current.SetAttribute(name, value ?? string.Empty);
        }

        public static void WriteBool(XmlElement current, string name, bool value)
        {
            current.SetAttribute(name, value ? "true" : "false");
        }

        public static void WriteInt(XmlElement current, string name, int value)
        {
            current.SetAttribute(name, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void WriteFloat(XmlElement current, string name, float value)
        {
            // The round-trip format keeps every digit ReadFloat needs, so 1.29f written and read
            // back stays 1.29f.
            current.SetAttribute(name, value.ToString("R", CultureInfo.InvariantCulture));
        }
    }
}
