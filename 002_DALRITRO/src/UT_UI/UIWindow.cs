using System.Collections.Generic;
using UnityEngine;

namespace UT_UI
{
    /// <summary>
    /// In-game IMGUI tool window. The open windows are kept here, one per id, and drawn in the
    /// order they opened by the static OnGUI, which the boot behaviour calls from its own OnGUI.
    /// </summary>
    public class UIWindow
    {
        /// <summary>
        /// Open windows in drawing order.
        /// </summary>
        private static List<UIWindow> m_windows = new List<UIWindow>();

        private int m_id;
        private string m_title = string.Empty;
        protected Rect m_rect;
        private Vector2 m_scroll = Vector2.zero;

        public int id
        {
            get { return m_id; }
        }

        public string title
        {
            get { return m_title; }
        }

        public Rect rect
        {
            get { return m_rect; }
        }

        public bool isShow
        {
            get { return m_windows.Contains(this); }
        }

        /// <summary>
        /// Opens the window of type T under the id, or returns it when it is already open. A window
        /// of another type under the same id is closed first, so an id holds one window.
        /// </summary>
        public static T Responed<T>(int id, string title, int width, int height, params object[] args) where T : UIWindow, new()
        {
            UIWindow window = Find(id);
            if (window is T)
            {
                return (T)window;
            }
            if (window != null)
            {
                window.Hide();
            }

            T created = new T();
            created.m_id = id;
            created.m_title = title;
            // New windows step down from the top-left corner so each title stays visible.
            float offset = 10 + 30 * m_windows.Count;
            created.m_rect = new Rect(offset, offset, width, height);
            m_windows.Add(created);
            created.OnCreate(args);
            return created;
        }

        public static UIWindow Find(int id)
        {
            return m_windows.Find(window => window.m_id == id);
        }

        /// <summary>
        /// Closes the window open under the id, if any.
        /// </summary>
        public static void Hide(int id)
        {
            UIWindow window = Find(id);
            if (window != null)
            {
                window.Hide();
            }
        }

        /// <summary>
        /// Closes this window; Responed creates it anew.
        /// </summary>
        public void Hide()
        {
            m_windows.Remove(this);
        }

        /// <summary>
        /// The topmost open window under the pointer, or null, so touch controls can ignore
        /// touches that land on a tool window.
        /// </summary>
        public static UIWindow HitTest()
        {
            Vector3 mouse = Input.mousePosition;
            // The pointer counts from the bottom of the screen, GUI rects from the top.
            Vector2 point = new Vector2(mouse.x, Screen.height - mouse.y);
            for (int i = m_windows.Count - 1; i >= 0; --i)
            {
                if (m_windows[i].m_rect.Contains(point))
                {
                    return m_windows[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Draws every open window; a window opened while drawing shows from the next frame.
        /// </summary>
        public static void OnGUI()
        {
            UIWindow[] windows = m_windows.ToArray();
            foreach (UIWindow window in windows)
            {
                if (window.isShow)
                {
                    window.Render();
                }
            }
        }

        public virtual void Render()
        {
            m_rect = GUILayout.Window(m_id, m_rect, OnWindow, m_title);
        }

        private void OnWindow(int nID)
        {
            OnBeginRender(nID);
            m_scroll = GUILayout.BeginScrollView(m_scroll);
            OnRender(nID);
            GUILayout.EndScrollView();
            OnEndRender(nID);
            GUI.DragWindow();
        }

        protected virtual void OnCreate(params object[] args)
        {
        }

        protected virtual void OnBeginRender(int nID)
        {
        }

        protected virtual void OnRender(int nID)
        {
        }

        protected virtual void OnEndRender(int nID)
        {
        }
    }
}
