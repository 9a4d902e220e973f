/*
 * The base for editor panels, wrapping a graph window in a dock or float toggle, a scroll view and
 * a resize handle in its bottom-right corner. The first Create argument becomes the window title.
 * OnEndRender reports through resizeWindow whether the mouse is over the resize handle, and it
 * lets the window be dragged only when the mouse is not over it. Minimum sizes are enforced in
 * Adjust.
 */
namespace NORRONIA {
    using UT_UI;
    using System;
    using UnityEngine;

    public class GWindow : Graph {
        public static Action<GWindow> resizeWindow;
        protected bool m_isResize;
        private string m_name = string.Empty;
        protected Vector2 m_scroll = Vector2.zero;
        private bool m_dockable = true;

        public GWindow() {
        }

        public override string name {
            get {
                // Falls back to the Graph name when no title was given or the first argument was
                // not a string.
                if (string.IsNullOrEmpty(m_name)) return base.name;
                return m_name;
            }
        }

        public bool isResize {
            get { return m_isResize; }
        }

        protected override void OnCreate(params object[] args) {
            if (args.Length > 0)
                m_name = args[0] as string;

            // Windows start in the state whose toggle label is "停靠".
            m_dockable = false;
        }

        /// <summary>
        /// Left empty so that clicking a panel, which calls Lock in Graph.OnWindow, leaves the
        /// locked node and its lock state untouched.
        /// </summary>
        protected override void OnLock() {

        }

        protected override void OnUnlock() {

        }

        protected override void OnBeginRender() {
            // Drawn at the top of every window, before the scroll view opened on the next line.
            m_dockable = GUILayout.Toggle(m_dockable, !m_dockable ? "<color=#ff0000>停靠</color>" : "<color=#00ff00>浮动</color>");
            m_scroll = GUILayout.BeginScrollView(m_scroll);
        }

        protected override void OnRender() {

        }

        protected override void OnEndRender() {
            GUILayout.EndScrollView();
            // A 16 by 16 handle inset 20 units from the bottom-right corner, in window-local
            // coordinates.
            Rect resizeRect = new Rect(m_rect.width - 20, m_rect.height - 20, 16, 16);
            GUILayout.Space(24);
            GUI.Box(resizeRect, string.Empty, "scale");
            m_isResize = resizeRect.Contains(Event.current.mousePosition);
            // Listeners get this window while the mouse is over its handle, and null otherwise.
            if (resizeWindow != null) resizeWindow(m_isResize ? this : null);
            if (!m_isResize) {
                int hot = GUIUtility.hotControl;
                int keyboard = GUIUtility.keyboardControl;
                // When the toggle is off, hot and keyboard control are zeroed around
                // GUI.DragWindow and then restored.
                if (!m_dockable) {
                    GUIUtility.hotControl = 0;
                    GUIUtility.keyboardControl = 0;
                }
                GUI.DragWindow(m_hitRect);
                if (!m_dockable) {
                    GUIUtility.hotControl = hot;
                    GUIUtility.keyboardControl = keyboard;
                }
            }
        }

        public override void Adjust(float x, float y, float width, float height) {
            // Sizes are raised to at least 128 by 256; a request for 100 by 300 becomes 128 by
            // 300.
            width = Math.Max(width, 128);
            height = Math.Max(height, 256);
            base.Adjust(x, y, width, height);
        }
    }
}
