/*
 * A list window of Blackboard objects, shown as a one-column radio list whose selected row is the
 * current board. Boards and their display names sit in two parallel lists that Add, Remove, Clear
 * and Rename change together, so row i of the radio list names m_boardList[i]. One shared instance
 * is created lazily through singleton, by way of Graph.Create and GWindow.OnCreate, with the title
 * as its window name.
 */
namespace NORRONIA {
    using UT_UI;
    using System.Collections.Generic;
    using UnityEngine;

    public class GBBList : GWindow {
        // 常规参数
        private static GBBList m_singleton;
        /// <summary>
        /// Index of the selected row; select returns null whenever it falls outside the board list.
        /// </summary>
        private int m_index;
        private List<Blackboard> m_boardList = new List<Blackboard>();
        /// <summary>
        /// Kept in step with m_boardList so its entries can be handed straight to the radio control
        /// as labels.
        /// </summary>
        private List<string> m_nameList = new List<string>();

        // 构造函数
        public GBBList() {
        }

        // 公有属性
        public static GBBList singleton {
            get {
                // Created on first access at x 20, y 300, size 128 by 256; GWindow.Adjust would
                // raise any smaller size to this minimum.
                if (m_singleton == null) m_singleton = Create<GBBList>(20f, 300f, 128f, 256f, "黑板列表");
                return m_singleton;
            }
        }

        public List<Blackboard> treeList {
            get { return m_boardList; }
        }

        public Blackboard this[string name] {
            get {
                // List.Find returns the first board with that name, or null when none matches.
                return m_boardList.Find(delegate (Blackboard target) {
                    return target.name == name;
                });
            }
        }

        public Blackboard select {
            get { if (m_index >= 0 && m_index < m_boardList.Count) return m_boardList[m_index]; return null; }
        }

        // 渲染方法
        protected override void OnRender() {
            // The index returned by UIHelper.Radio replaces the stored one on every render pass.
            m_index = UIHelper.Radio(m_index, m_nameList.ToArray(), 1, 100f, OnSelect);
        }

        // 事件方法
        private void OnSelect(string target) {
        }

        // 公有
        public void Add(params Blackboard[] boards) {
            foreach (Blackboard board in boards) {
                Blackboard find = m_boardList.Find(delegate (Blackboard target) {
                    return board == target;
                });
                // Boards are compared by reference, so a board already in the list is skipped and
                // never listed twice.
                if (find == null) {
                    // Set before the add, so the newly added board becomes the selection; with two
                    // boards listed, adding a third selects index 2.
                    m_index = m_boardList.Count;
                    m_boardList.Add(board);
                    m_nameList.Add(board.name);
                }
            }
        }

        public void Remove(params Blackboard[] boards) {
            foreach (Blackboard board in boards) {
                Blackboard find = m_boardList.Find(delegate (Blackboard target) {
                    return board == target;
                });
                if (find != null) {
                    // Each removal moves the selection back one row, but never below 0.
                    m_index = Mathf.Max(0, m_index - 1);
                    m_boardList.Remove(board);
                    m_nameList.Remove(board.name);
                }
            }
        }

        public void Clear() {
            m_boardList.Clear();
            m_nameList.Clear();
        }

        /// <summary>
        /// FindIndex yields -1 for a board that isn't listed, and then nothing is renamed or
        /// selected.
        /// </summary>
        public void Rename(Blackboard board, string name) {
            int index = m_boardList.FindIndex(delegate (Blackboard target) {
                return board == target;
            });
            if (index != -1) {
                m_index = index;
                board.Rename(name);
                m_nameList[m_index] = name;
            }
        }
    }
}
