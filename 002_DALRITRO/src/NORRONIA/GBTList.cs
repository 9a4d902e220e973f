/*
 * A list window of behavior trees, drawn as a one-column radio list whose selected row is the
 * current tree. Trees and their names live in two parallel lists that Add, Remove, Clear and
 * Rename keep in step. Picking a row or clearing the list releases whichever graph holds the
 * shared lock. Through Graph.OnUnlock, that release notifies lockGraph listeners with null, which
 * clears the node GProperty shows.
 */
namespace NORRONIA {
    using UT_UI;
    using System.Collections.Generic;
    using UnityEngine;

    public class GBTList : GWindow {
        // 常规参数
        private static GBTList m_singleton;
        /// <summary>
        /// Selected row; select returns null when this is outside the tree list, for example after
        /// Clear.
        /// </summary>
        private int m_index;
        private List<NBehaviorTree> m_treeList = new List<NBehaviorTree>();
        private List<string> m_nameList = new List<string>();

        // 构造函数
        public GBTList() {
        }

        // 公有属性
        public static GBTList singleton {
            get {
                // Created lazily at x 20, y 30 with a size of 128 by 512 and the window title as
                // its name.
                if (m_singleton == null) m_singleton = Create<GBTList>(20f, 30f, 128f, 512f, "行为树列表");
                return m_singleton;
            }
        }

        public List<NBehaviorTree> treeList {
            get { return m_treeList; }
        }

        public NBehaviorTree this[string name] {
            get {
                // Returns the first tree whose name matches, or null.
                return m_treeList.Find(delegate (NBehaviorTree target) {
                    return target.name == name;
                });
            }
        }

        public NBehaviorTree select {
            get { if (m_index >= 0 && m_index < m_treeList.Count) return m_treeList[m_index]; return null; }
        }

        // 渲染方法
        protected override void OnRender() {
            // The radio control's return value becomes the selection each pass, and OnSelect is
            // handed to it as a callback.
            m_index = UIHelper.Radio(m_index, m_nameList.ToArray(), 1, 100f, OnSelect);
        }

        // 事件方法
        private void OnSelect(string target) {
            // Choosing a tree releases the locked graph, so the property panel stops showing a
            // node from the previous selection.
            if (locker != null) locker.Unlock();
        }

        // 公有
        public void Add(params NBehaviorTree[] trees) {
            foreach (NBehaviorTree tree in trees) {
                NBehaviorTree find = m_treeList.Find(delegate (NBehaviorTree target) {
                    return tree == target;
                });
                // Reference comparison: a tree already listed is skipped, and each new one becomes
                // the selection at its new index.
                if (find == null) {
                    m_index = m_treeList.Count;
                    m_treeList.Add(tree);
                    m_nameList.Add(tree.name);
                }
            }
        }

        public void Remove(params NBehaviorTree[] trees) {
            foreach (NBehaviorTree tree in trees) {
                NBehaviorTree find = m_treeList.Find(delegate (NBehaviorTree target) {
                    return tree == target;
                });
                if (find != null) {
                    // Any successful removal steps the selection back one row, clamped at 0.
                    m_index = Mathf.Max(0, m_index - 1);
                    m_treeList.Remove(tree);
                    m_nameList.Remove(tree.name);
                }
            }
        }

        public void Clear() {
            m_treeList.Clear();
            m_nameList.Clear();
            // The lock is released as well, since a node of a tree that is no longer listed may
            // still hold it.
            if (locker != null) locker.Unlock();
        }

        public void Rename(NBehaviorTree tree, string name) {
            int index = m_treeList.FindIndex(delegate (NBehaviorTree target) {
                return tree == target;
            });
            // Only a listed tree is renamed; it also becomes the selection, and its label is
            // replaced at the same index.
            if (index != -1) {
                m_index = index;
                tree.Rename(name);
                m_nameList[m_index] = name;
            }
        }
    }
}
