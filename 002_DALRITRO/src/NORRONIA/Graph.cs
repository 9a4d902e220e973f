/*
 * A movable GUI window element that panels and graph nodes build on. Create builds an instance,
 * sizes it, gives it a window id and then calls OnCreate. Render runs GUILayout.Window, whose
 * callback handles clicks and the Delete key and then calls OnBeginRender, OnRender and
 * OnEndRender in that order. Only one graph is locked at a time, through the static m_locker:
 * locking a graph unlocks the previous one, and every change is announced through lockGraph.
 */
namespace NORRONIA {
    using UT_UI;
    using UT_Core;
    using System;
    using UnityEngine;

    public class Graph {
        // 常规参数
        protected int m_id;
        /// <summary>
        /// True when the mouse was inside the window after the latest Render.
        /// </summary>
        protected bool m_isHit;
        private bool m_isDrag;
        protected bool m_isLock;
        protected Rect m_rect = Rect.zero;
        /// <summary>
        /// The whole window in local coordinates (origin 0,0), used as the drag area by
        /// GUI.DragWindow.
        /// </summary>
        protected Rect m_hitRect = Rect.zero;
        /// <summary>
        /// Shared by all graphs, so at most one is locked at any time.
        /// </summary>
        protected static Graph m_locker;
        public static Action<Graph> lockGraph;

        // 构造函数
        public Graph() {
        }

        // 公有属性
        public virtual string name {
            get { return "未命名"; }
        }

        public Rect rect {
            get { return m_rect; }
        }

        public bool isHit {
            get { return m_isHit; }
        }

        public static Graph locker {
            get { return m_locker; }
        }

        // 生命周期
        public static T Create<T>(float x, float y, float width, float height, params object[] args) where T : Graph, new() {
            T graph = new T();
            graph.Adjust(x, y, width, height);
            // The id GUILayout.Window uses to tell this window apart from the others.
            graph.m_id = (int)Token<Graph>.Vaule;
            // Runs after Adjust, so overrides already see the final rectangle.
            graph.OnCreate(args);
            return graph;
        }

        protected virtual void OnCreate(params object[] args) {

        }

        protected virtual void OnBeginRender() {

        }

        protected virtual void OnRender() {

        }

        protected virtual void OnEndRender() {
            GUI.DragWindow(m_hitRect);
        }

        protected virtual void OnLock() {
            // Locking the current locker again does nothing; otherwise the previous one is
            // unlocked first, which raises lockGraph with null before this graph is announced.
            if (m_locker != this) {
                if (m_locker != null) m_locker.Unlock();
                m_isLock = true;
                m_locker = this;
                if (lockGraph != null) lockGraph(this);
            }
        }

        protected virtual void OnUnlock() {
            m_isLock = false;
            m_locker = null;
            if (lockGraph != null) lockGraph(null);

        }

        protected virtual void OnDelete() {

        }

        protected virtual void OnDrag() {

        }

        // 公有方法
        public virtual void Render() {
            // The highlight or shadow box is drawn at the window rectangle before the window
            // itself.
            GUI.Box(m_rect, string.Empty, m_isLock ? "window_highlight" : "window_shadow");
            Rect before = m_rect;
            m_rect = GUILayout.Window(m_id, m_rect, OnWindow, name, "window");
            m_isHit = m_rect.Contains(Event.current.mousePosition);
            // A rectangle that changes while the mouse is over the window counts as a drag; OnDrag
            // runs inside the window callback on a later pass.
            if (m_isHit && m_rect != before) m_isDrag = true;
        }

        private void OnWindow(int nID) {
            Event evt = Event.current;
            // A left mouse press anywhere in the window locks this graph.
            if (evt.isMouse && evt.button == 0 && evt.type == EventType.MouseDown) {
                Lock();
            }
            // On releasing Delete the graph is deleted, and this pass renders none of its content.
            if (evt.isKey && evt.keyCode == KeyCode.Delete && evt.type == EventType.KeyUp) {
                Delete();
                return;
            }
            OnBeginRender();
            OnRender();
            OnEndRender();
            if (m_isDrag) {
                OnDrag();
                m_isDrag = false;
            }
        }

        public virtual void Adjust(float x, float y, float width, float height) {
            m_rect.Set(x, y, width, height);
            m_hitRect.Set(0, 0, width, height);
        }

        /// <summary>
        /// Only the screen rectangle moves; the hit rectangle is local and stays as it is.
        /// </summary>
        public void Offset(float x, float y) {
            m_rect.x += x;
            m_rect.y += y;
        }

        public void Lock() {
            OnLock();
        }

        public void Unlock() {
            OnUnlock();
        }

        public void Delete() {
            OnDelete();
        }
    }
}
