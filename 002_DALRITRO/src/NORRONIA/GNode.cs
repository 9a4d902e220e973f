/*
 * A node in the behavior-tree editor, drawn as a GUI window with input and output pins whose
 * number depends on the node's kind. Render draws the window, the pin strips and the pins, and it
 * reports a mouse press on an output pin through the static selectPin callback with this node and
 * the pin index. RenderLine draws Bezier links from an output pin, either to a free point while a
 * link is being dragged or to a child's input pin. Dragging re-sorts the parent's children, and
 * deleting the node detaches it from its parent and releases the shared lock.
 */
namespace NORRONIA {
    using UT_UI;
    using UnityEngine;
    using System;

    public class GNode : Graph {
        // 常规参数
        public static Action<GNode, int> selectPin;
        /// <summary>
        /// Set from the first Create argument; name, kind and most drawing fall back to defaults
        /// while it is null.
        /// </summary>
        protected Node m_node;
        protected int m_pinInCount;
        /// <summary>
        /// At creation this only says whether output pins exist; from the first Render it holds the
        /// child count, with a minimum of 1.
        /// </summary>
        protected int m_pinOutCount;
        /// <summary>
        /// True while the mouse is over an output pin in the latest Render.
        /// </summary>
        protected bool m_isPin;

        // 构造函数
        public GNode() {
        }

        // 公有属性
        public EKind kind {
            get {
                if (m_node == null) return EKind.Node;
                return m_node.kind;
            }
        }
        public override string name {
            get {
                if (m_node == null) return base.name;
                return m_node.name;
            }
        }

        public bool havePin {
            get {
                if (m_node == null) return false;
                // Reports the node's spawn flag, and false when there is no node.
                return m_node.spawn;
            }
        }

        public bool isPin {
            get { return m_isPin; }
        }

        // 生命周期
        protected override void OnCreate(params object[] args) {
            // The first argument must be a Node: as yields null for anything else, and reading
            // kind would then throw.
            m_node = args[0] as Node;
            // Trees get only an output pin, branches get both, and leaves get only an input pin;
            // any other kind gets none.
            if (m_node.kind == EKind.Tree) {
                m_pinOutCount = 1;
            }
            else if (m_node.kind == EKind.Branch) {
                m_pinInCount = 1;
                m_pinOutCount = 1;
            }
            else if (m_node.kind == EKind.Leaf) {
                m_pinInCount = 1;
            }
        }

        protected override void OnRender() {
            if (m_node != null) m_node.RenderNode();
        }

        protected override void OnDrag() {
            // Called after the window was dragged so the parent can reorder its children to the
            // new position.
            if (m_node != null && m_node.parent != null) m_node.parent.SortChildren();
        }

        protected override void OnDelete() {
            if (m_node != null && m_node.parent != null) {
                m_node.parent.RemoveChild(m_node);
                // The lock is released after deletion so the property panel no longer refers to
                // the removed node.
                if (locker != null) locker.Unlock();
            }
        }

        // 控件方法
        public void RenderProperty() {
            if (m_node != null) m_node.Property();
        }

        public T GetComposite<T>() where T : NComposite {
            // Returns null when the node is not of type T.
            return m_node as T;
        }

        // 公共方法
        public Rect GetPinInRect(float width = 10f, float height = 10f) {
            Rect rect = Rect.zero;
            // Centered horizontally and 12 units above the window's top edge (yMax minus height
            // equals y); a window at y 100 puts the pin center at y 88.
            rect.center = new Vector2(m_rect.width * 0.5f + m_rect.xMin, m_rect.yMax - m_rect.height - 12f);
            rect.width = width;
            rect.height = height;
            return rect;
        }

        public Rect GetPinOutRect(int count, int index, float width = 10f, float height = 10f) {
            Rect rect = Rect.zero;
            // An index outside the pin count yields Rect.zero.
            if (index >= 0 && index < m_pinOutCount) {
                rect.width = width;
                rect.height = height;
                // The width is split into count equal slots and the pin sits mid-slot 6 units
                // below the bottom; width 120, count 3, index 1 gives x = 40 * 1.5 = 60 past xMin.
                rect.center = new Vector2(m_rect.width / count * (index + 0.5f) + m_rect.xMin, m_rect.yMax + 6);
            }
            return rect;
        }

        public override void Render() {
            base.Render();

            // 输入端
            if (m_pinInCount > 0) {
                Rect pinInBackRect = new Rect(m_rect.x, m_rect.yMax - m_rect.height - 4, m_rect.width, 12);
                GUI.Box(pinInBackRect, string.Empty, new GUIStyle("pin_box"));
                Rect rectPinIn = GetPinInRect();
                // A filled input pin means the node has a parent.
                if (m_node.parent != null) {
                    GUI.Box(rectPinIn, string.Empty, "pin_full");
                }
                else {
                    GUI.Box(rectPinIn, string.Empty, "pin_empty");
                }
            }
            // 输出端
            if (m_pinOutCount > 0) {
                // One output pin is drawn per child, and one empty pin when there are no children.
                m_pinOutCount = Math.Max(1, m_node.childCount);
                Rect pinOutBackRect = new Rect(m_rect.x, m_rect.yMax - 4, m_rect.width, 12);
                GUI.Box(pinOutBackRect, string.Empty, new GUIStyle("pin_box"));
                for (int i = 0; i < m_pinOutCount; ++i) {
                    Rect rectPinOut = GetPinOutRect(m_pinOutCount, i);
                    if (m_node.childCount > 0) {
                        GUI.Box(rectPinOut, string.Empty, "pin_full");
                    }
                    else {
                        GUI.Box(rectPinOut, string.Empty, "pin_empty");
                    }
                    // Reassigned for each pin, so the pin under the mouse is the one reported to
                    // selectPin.
                    m_isPin = rectPinOut.Contains(Event.current.mousePosition);
                    if (m_isPin && Event.current.type == EventType.MouseDown && selectPin != null) {
                        selectPin(this, i);
                    }
                }
            }
        }

        public bool Connect(Node target) {
            // True only when AddChild, called with true, returns the target itself.
            return target == m_node.AddChild(target, true);
        }

        public void RenderLine(int index, Vector2 to) {
            if (m_pinOutCount > 0) {
                Rect fromRect = GetPinOutRect(m_pinOutCount, index);
                Vector2 fromPos = fromRect.center;
                // A provisional link from an output pin to an arbitrary point, with the endpoints
                // passed again as the control points.
                UIHelper.DrawBezier(fromPos, to, fromPos, to, new Color(0.5f, 0.5f, 0.8f, 0.8f), null, 5f);
            }
        }

        public void RenderLine(GNode toNode) {
            if (m_pinOutCount > 0) {
                // The pin index is the child's position among the parent's children, matching the
                // slot order used by Render.
                int index = m_node.GetIndex(toNode.m_node);
                Rect fromRect = GetPinOutRect(m_pinOutCount, index);
                Rect toRect = toNode.GetPinInRect();
                Vector2 fromPos = fromRect.center;
                Vector2 toPos = toRect.center;
                float factor = 0.8f;
                // Control-point offsets are 80% of the distance between the two pins on each axis.
                float offsetX = Mathf.Abs(fromPos.x - toPos.x) * factor;
                float offsetY = Mathf.Abs(fromPos.y - toPos.y) * factor;
                Vector2 cp1 = Vector2.zero;
                Vector2 cp2 = Vector2.zero;
                // Each control point is pushed outward from the side of its window that its pin
                // lies on; the output pin sits below the window and the input pin above, so from
                // (100,200) to (150,300) gives cp1 (0,80) and cp2 (0,-80).
                if (fromPos.x <= m_rect.x) cp1.x = -offsetX;
                else if (fromPos.x >= m_rect.xMax) cp1.x = offsetX;
                if (fromPos.y <= m_rect.y) cp1.y = -offsetY;
                else if (fromPos.y >= m_rect.yMax) cp1.y = offsetY;
                if (toPos.x <= toNode.rect.x) cp2.x = -offsetX;
                else if (toPos.x >= toNode.rect.xMax) cp2.x = offsetX;
                if (toPos.y <= toNode.rect.y) cp2.y = -offsetY;
                else if (toPos.y >= toNode.rect.yMax) cp2.y = offsetY;
                UIHelper.DrawBezier(fromPos, toPos, fromPos + cp1, toPos + cp2, new Color(0.5f, 0.5f, 0.8f, 0.8f), null, 5f);
            }
        }
    }
}
