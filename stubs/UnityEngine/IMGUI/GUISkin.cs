// Stands in for UnityEngine.GUISkin: a set of named styles. Skins are art, so a loaded skin is
// blank and its styles are found by name only when added.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUISkin : Object
    {
        public GUIStyle[] customStyles = new GUIStyle[0];

        public GUIStyle FindStyle(string styleName)
        {
            foreach (GUIStyle style in customStyles)
            {
                if (style != null && style.name == styleName)
                {
                    return style;
                }
            }
            return null;
        }

        public GUIStyle GetStyle(string styleName)
        {
            return FindStyle(styleName) ?? new GUIStyle { name = styleName };
        }
    }
}
