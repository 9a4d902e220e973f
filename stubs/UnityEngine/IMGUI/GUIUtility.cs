// Stands in for UnityEngine.GUIUtility: the ids of the controls holding the mouse and the keyboard.
namespace UnityEngine
{
    public class GUIUtility
    {
        public static int hotControl;
        public static int keyboardControl;
    }
}
