// Stands in for UnityEngine.GUIStyle: a named look of a control. A style named by a string is
// taken from the current skin, or is a blank style of that name.
namespace UnityEngine
{
    public class GUIStyle
    {
        public string name = string.Empty;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public bool richText = true;

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            if (other != null)
            {
                name = other.name;
                alignment = other.alignment;
                richText = other.richText;
            }
        }

        public static implicit operator GUIStyle(string name)
        {
            GUIStyle style = GUI.skin != null ? GUI.skin.FindStyle(name) : null;
            return style ?? new GUIStyle { name = name };
        }
    }
}
