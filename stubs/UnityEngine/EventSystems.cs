// Stands in for the Unity engine API: UnityEngine.EventSystems (event system, pointer data, event triggers) and SceneManagement.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_current;
        // The pointers the host reports over a UI object (ids; -1 is the mouse).
        static readonly HashSet<int> s_pointersOverUI = new HashSet<int>();

        // The active event system; one is made on first use, as the boot scene would have it.
        public static EventSystem current
        {
            get
            {
                // A missing event system is created here on first read, unlike Unity, where
                // current gives null until an EventSystem exists in the scene.
                if (s_current == null)
                {
                    GameObject go = new GameObject("EventSystem");
                    s_current = go.AddComponent<EventSystem>();
                }
                return s_current;
            }
            set { s_current = value; }
        }

        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
        public bool IsPointerOverGameObject(int pointerId) { return s_pointersOverUI.Contains(pointerId); }
        // Host side: whether a pointer is over the UI.
        public static void SetPointerOverUI(int pointerId, bool over)
        {
            if (over) s_pointersOverUI.Add(pointerId); else s_pointersOverUI.Remove(pointerId);
        }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored and currentInputModule stays null, unlike Unity,
        /// where it gives that event system's current input module.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { currentInputModule = null; }
        public object currentInputModule { get; private set; }
        public bool used { get; private set; }
        public void Use() { used = true; }
        public GameObject selectedObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public bool dragging { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerEnter { get; set; }
        public Camera pressEventCamera { get; set; }
        public Camera enterEventCamera { get; set; }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
        UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14,
        Submit = 15, Cancel = 16
    }

    // Calls the callbacks registered for an event type; the host calls Execute(type, data) to press, drag or release.
    public class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        List<Entry> m_delegates;
        public List<Entry> triggers
        {
            get { if (m_delegates == null) m_delegates = new List<Entry>(); return m_delegates; }
            set { m_delegates = value; }
        }
        [Obsolete] public List<Entry> delegates { get { return triggers; } set { triggers = value; } }

        public void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in triggers.ToArray())
            {
                if (e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
            }
        }
        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string m_name;
        public string name { get { return m_name; } }
        public bool IsValid() { return m_name != null; }
        public bool isLoaded { get { return m_name != null; } }
        /// <summary>
        /// Every scene reports build index 0 in this stub, unlike Unity, which gives the scene's
        /// index in the build settings.
        /// </summary>
        public int buildIndex { get { return 0; } }
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = GameObject.SceneObjects().FindAll(g => g.transform.parent == null);
            return roots.ToArray();
        }
    }

    // One scene (the boot scene); loading another by name only renames it, as no scene files exist.
    public static class SceneManager
    {
        static Scene s_active = new Scene { m_name = "Boot" };
        public static int sceneCount { get { return 1; } }
        public static Scene GetActiveScene() { return s_active; }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { s_active = new Scene { m_name = sceneName }; }
    }
}
