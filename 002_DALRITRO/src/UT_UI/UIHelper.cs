using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace UT_UI
{
    /// <summary>
    /// Runtime IMGUI helpers for property panels: folding headers, indented contents, labelled
    /// fields, a radio list, and a bezier line for node links.
    /// </summary>
    public static class UIHelper
    {
        /// <summary>
        /// Fold state of each header, by key and text; headers start open.
        /// </summary>
        private static Dictionary<string, bool> m_headers = new Dictionary<string, bool>();
        private static Texture2D m_lineTexture;

        /// <summary>
        /// A header that folds its contents; forceOn keeps it open.
        /// </summary>
        public static bool DrawHeader(string text, string key, bool forceOn = false)
        {
            string id = string.Format("{0}|{1}", key, text);
            bool state;
            if (!m_headers.TryGetValue(id, out state))
            {
                state = true;
            }
            state = GUILayout.Toggle(state || forceOn, text) || forceOn;
            m_headers[id] = state;
            return state;
        }

        public static void BeginContents()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Space(10f);
            GUILayout.BeginVertical();
        }

        public static void EndContents()
        {
            GUILayout.EndVertical();
            GUILayout.EndHorizontal();
        }

        public static string TextField(string text, float width, string value)
        {
            GUILayout.BeginHorizontal();
            Label(text, width);
            value = GUILayout.TextField(value);
            GUILayout.EndHorizontal();
            return value;
        }

        public static bool ToggleField(string text, float width, bool value)
        {
            return GUILayout.Toggle(value, text);
        }

        /// <summary>
        /// A text field holding an int; text that is not a number keeps the old value.
        /// </summary>
        public static int IntField(string text, float width, int value)
        {
            int result;
            string input = TextField(text, width, value.ToString(CultureInfo.InvariantCulture));
            return int.TryParse(input, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : value;
        }

        public static float FloatField(string text, float width, float value)
        {
            float result;
            string input = TextField(text, width, value.ToString(CultureInfo.InvariantCulture));
            return float.TryParse(input, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : value;
        }

        public static void LabelField(string text, float width, string value)
        {
            GUILayout.BeginHorizontal();
            Label(text, width);
            GUILayout.Label(value);
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// A grid of exclusive choices; a change of choice calls onSelect with the chosen text.
        /// </summary>
        public static int Radio(int index, string[] items, int xCount, float width, Action<string> onSelect)
        {
            int select = GUILayout.SelectionGrid(index, items, xCount, GUILayout.Width(width));
            if (select != index && select >= 0 && select < items.Length && onSelect != null)
            {
                onSelect(items[select]);
            }
            return select;
        }

        /// <summary>
        /// Draws a cubic bezier from start to end with the two tangent points, as dots of the given
        /// width tinted by color; a null texture draws plain white dots.
        /// </summary>
        public static void DrawBezier(Vector2 start, Vector2 end, Vector2 startTangent, Vector2 endTangent, Color color, Texture2D texture, float width)
        {
            if (texture == null)
            {
                if (m_lineTexture == null)
                {
                    m_lineTexture = new Texture2D(1, 1);
                }
                texture = m_lineTexture;
            }

            // The control polygon is at least as long as the curve, so dots half a width apart
            // leave no gap.
            float length = Vector2.Distance(start, startTangent) + Vector2.Distance(startTangent, endTangent) + Vector2.Distance(endTangent, end);
            int count = Mathf.Clamp((int)(length / Mathf.Max(1f, width * 0.5f)), 1, 256);

            Color before = GUI.color;
            GUI.color = color;
            for (int i = 0; i <= count; ++i)
            {
                float t = (float)i / count;
                float u = 1f - t;
                Vector2 point = u * u * u * start + 3f * u * u * t * startTangent + 3f * u * t * t * endTangent + t * t * t * end;
                GUI.DrawTexture(new Rect(point.x - width * 0.5f, point.y - width * 0.5f, width, width), texture);
            }
            GUI.color = before;
        }

        private static void Label(string text, float width)
        {
            if (!string.IsNullOrEmpty(text))
            {
                GUILayout.Label(text, GUILayout.Width(width));
            }
        }
    }
}
