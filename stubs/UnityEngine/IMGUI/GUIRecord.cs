// No Unity counterpart: the IMGUI part of the stand-in draws nothing, so it records what each
// OnGUI frame draws: the windows (id, title, rect) and in each, in order, its labels, boxes, text
// fields, toggles, buttons and selection grids with their texts. The frame loop calls Begin before
// the behaviours' OnGUI and End after; Last keeps the last whole frame for the host to print.
// Press and Type queue input for the next frame: the first control drawn with that text answers.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class GUIRecord
    {
        public sealed class Control
        {
            public string kind;
            public string text;
            public string label;
            public bool on;
            public int selected;
            public string[] items;

            public override string ToString()
            {
                switch (kind)
                {
                    case "button":
                        return string.Format("button [{0}]", text);
                    case "toggle":
                        return string.Format("toggle [{0}] {1}", on ? "x" : " ", string.IsNullOrEmpty(text) ? "(" + label + ")" : text);
                    case "field":
                        return string.IsNullOrEmpty(label) ? string.Format("field \"{0}\"", text) : string.Format("field {0}: \"{1}\"", label, text);
                    case "grid":
                        StringBuilder grid = new StringBuilder("grid");
                        for (int i = 0; i < items.Length; ++i)
                        {
                            grid.Append(i == selected ? " (" + items[i] + ")" : " " + items[i]);
                        }
                        return grid.ToString();
                    default:
                        return string.Format("{0} {1}", kind, text);
                }
            }
        }

        public sealed class Window
        {
            public int id;
            public string title;
            public Rect rect;
            public List<Control> controls = new List<Control>();
        }

        public sealed class Frame
        {
            public List<Window> windows = new List<Window>();
            /// <summary>Controls drawn outside any window.</summary>
            public List<Control> controls = new List<Control>();

            public Window Find(string title)
            {
                return windows.Find(window => window.title == title);
            }

            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                foreach (Control control in controls)
                {
                    sb.Append(control).Append('\n');
                }
                foreach (Window window in windows)
                {
                    sb.AppendFormat("[gui window {0} \"{1}\" {2},{3} {4}x{5}]\n", window.id, window.title, window.rect.x, window.rect.y, window.rect.width, window.rect.height);
                    foreach (Control control in window.controls)
                    {
                        sb.Append("  ").Append(control).Append('\n');
                    }
                }
                return sb.ToString();
            }
        }

        private static readonly Regex s_tags = new Regex("</?(color|b|i|size)(=[^>]*)?>");
        private static Frame s_frame = new Frame();
        private static Frame s_last = new Frame();
        private static Window s_window;
        private static string s_lastLabel;
        private static List<string> s_pendingPress = new List<string>();
        private static List<string> s_press = new List<string>();
        private static List<KeyValuePair<string, string>> s_pendingType = new List<KeyValuePair<string, string>>();
        private static List<KeyValuePair<string, string>> s_type = new List<KeyValuePair<string, string>>();

        /// <summary>The last whole frame.</summary>
        public static Frame Last
        {
            get { return s_last; }
        }

        public static void Begin()
        {
            s_frame = new Frame();
            s_window = null;
            s_lastLabel = null;
            // Input queued between frames applies to this frame only.
            s_press = s_pendingPress;
            s_pendingPress = new List<string>();
            s_type = s_pendingType;
            s_pendingType = new List<KeyValuePair<string, string>>();
        }

        public static void End()
        {
            s_last = s_frame;
            s_frame = new Frame();
            s_window = null;
            s_press.Clear();
            s_type.Clear();
        }

        /// <summary>
        /// On the next frame the first button, toggle or grid entry with this text (rich-text tags
        /// ignored; a toggle without text goes by the label before it) answers as clicked: a button
        /// returns true, a toggle flips, a grid selects the entry.
        /// </summary>
        public static void Press(string label)
        {
            s_pendingPress.Add(label);
        }

        /// <summary>
        /// On the next frame the first text field drawn after a label with this text (any field
        /// when label is null or empty) returns the given text.
        /// </summary>
        public static void Type(string label, string text)
        {
            s_pendingType.Add(new KeyValuePair<string, string>(label, text));
        }

        /// <summary>The text without rich-text tags, as the host shows and matches it.</summary>
        public static string Plain(string text)
        {
            return text == null ? string.Empty : s_tags.Replace(text, string.Empty);
        }

        internal static void Add(string kind, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            Record(new Control { kind = kind, text = Plain(text) });
            s_lastLabel = Plain(text);
        }

        internal static bool Button(string text)
        {
            Record(new Control { kind = "button", text = Plain(text) });
            return Take(text);
        }

        internal static bool Toggle(bool value, string text)
        {
            // A toggle without text answers to the label drawn before it.
            string key = string.IsNullOrEmpty(text) ? s_lastLabel : text;
            if (key != null && Take(key))
            {
                value = !value;
            }
            Record(new Control { kind = "toggle", text = Plain(text), label = s_lastLabel, on = value });
            return value;
        }

        internal static int SelectionGrid(int selected, string[] texts)
        {
            string[] items = new string[texts.Length];
            for (int i = 0; i < texts.Length; ++i)
            {
                items[i] = Plain(texts[i]);
                if (Take(texts[i]))
                {
                    selected = i;
                }
            }
            Record(new Control { kind = "grid", items = items, selected = selected });
            return selected;
        }

        internal static string TextField(string text)
        {
            int index = s_type.FindIndex(pair => string.IsNullOrEmpty(pair.Key) || pair.Key == s_lastLabel);
            if (index >= 0)
            {
                text = s_type[index].Value;
                s_type.RemoveAt(index);
            }
            Record(new Control { kind = "field", text = text, label = s_lastLabel });
            return text;
        }

        internal static Rect DrawWindow(int id, Rect rect, GUI.WindowFunction func, string title)
        {
            Window window = new Window { id = id, title = Plain(title), rect = rect };
            s_frame.windows.Add(window);
            Window outer = s_window;
            string outerLabel = s_lastLabel;
            s_window = window;
            s_lastLabel = null;
            try
            {
                func(id);
            }
            finally
            {
                s_window = outer;
                s_lastLabel = outerLabel;
            }
            return rect;
        }

        private static void Record(Control control)
        {
            if (s_window != null)
            {
                s_window.controls.Add(control);
            }
            else
            {
                s_frame.controls.Add(control);
            }
        }

        private static bool Take(string text)
        {
            string plain = Plain(text);
            int index = s_press.FindIndex(label => label == plain || label == text);
            if (index < 0)
            {
                return false;
            }
            s_press.RemoveAt(index);
            return true;
        }
    }
}
