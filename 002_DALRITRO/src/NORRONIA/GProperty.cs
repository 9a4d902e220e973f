/*
 * A property panel window that shows the properties of the node that holds the lock. By assigning
 * Graph.lockGraph at creation, it learns each lock and unlock, and it renders the last locked
 * GNode on every pass.
 */
namespace NORRONIA {
    using UT_UI;
    using UnityEngine;

    public class GProperty : GWindow {
        // 常规参数
        private static GProperty m_singleton;
        private GNode m_lockNode;

        // 构造函数
        public GProperty() {
        }

        // 公有属性
        public static GProperty singleton {
            get {
                if (m_singleton == null) m_singleton = Create<GProperty>(155f, 30f, 200f, 512f, "属性面板");
                return m_singleton;
            }
        }

        // 生命周期
        protected override void OnCreate(params object[] args) {
            base.OnCreate(args);
            // lockGraph is a single static delegate, so this assignment replaces any handler set
            // before it.
            lockGraph = LockGraph;
        }

        private void LockGraph(Graph graph) {
            // An unlock (null) clears the panel; a locked graph that is not a GNode leaves the
            // previous node in place.
            if (graph == null) m_lockNode = null;
            else {
                GNode node = graph as GNode;
                if (node != null) m_lockNode = node;
            }
        }

        protected override void OnRender() {
            if (m_lockNode != null)
                m_lockNode.RenderProperty();
        }
    }
}
