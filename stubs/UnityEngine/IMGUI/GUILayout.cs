// Stands in for UnityEngine.GUILayout: auto-layout IMGUI controls. Nothing is measured: groups and
// scroll views only nest, windows keep the rect they are given, and the controls go to GUIRecord.
namespace UnityEngine
{
    public class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options)
        {
            GUIRecord.Add("label", text);
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUIRecord.Add("label", text);
        }

        public static void Box(string text, params GUILayoutOption[] options)
        {
            GUIRecord.Add("box", text);
        }

        public static void Box(Texture image, params GUILayoutOption[] options)
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return GUIRecord.Button(text);
        }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            return GUIRecord.Toggle(value, text);
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            return GUIRecord.TextField(text);
        }

        /// <summary>
        /// xCount is dropped here, while Unity lays the entries out xCount to a row; the entry
        /// chosen comes only from a queued press of its text.
        /// </summary>
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            return GUIRecord.SelectionGrid(selected, texts);
        }

        public static void Space(float pixels)
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        /// <summary>
        /// Gives back the position it was given, so the view never scrolls here; Unity returns the
        /// position as changed by wheel or drag input.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            return GUIRecord.DrawWindow(id, screenRect, func, text);
        }

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUIRecord.DrawWindow(id, screenRect, func, text);
        }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption("width", width);
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption("height", height);
        }

        public static GUILayoutOption MaxHeight(float height)
        {
            return new GUILayoutOption("maxHeight", height);
        }
    }
}
