// Stands in for UnityEngine.Event: the event an OnGUI pass handles. The host has no pointer, so
// every frame is one Repaint pass with the mouse outside the screen unless the host sets it.
namespace UnityEngine
{
    public sealed class Event
    {
        private static Event s_current = new Event();

        public EventType type = EventType.Repaint;
        public Vector2 mousePosition = new Vector2(-1f, -1f);
        public int button;
        public KeyCode keyCode;

        public static Event current
        {
            get { return s_current; }
            set { s_current = value ?? new Event(); }
        }

        public bool isMouse
        {
            get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag; }
        }

        public bool isKey
        {
            get { return type == EventType.KeyDown || type == EventType.KeyUp; }
        }
    }
}
