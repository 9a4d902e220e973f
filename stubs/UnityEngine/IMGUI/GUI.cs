// Stands in for UnityEngine.GUI: fixed-rect IMGUI controls. Nothing is painted; texts go to
// GUIRecord, and controls answer the presses the host asked for.
namespace UnityEngine
{
    public class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color color = Color.white;
        public static Color backgroundColor = Color.white;
        public static GUISkin skin;

        public static void Label(Rect position, string text)
        {
            GUIRecord.Add("label", text);
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
            GUIRecord.Add("box", text);
        }

        public static void Box(Rect position, Texture image)
        {
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void DragWindow()
        {
        }

        public static void DragWindow(Rect position)
        {
        }
    }
}
