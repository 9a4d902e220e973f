using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UT_Core;
using UT_UI;

namespace NORRONIA
{
    /// <summary>
    /// 行为树编辑器: the tool window that shows the graph. Beside itself it draws the tree list,
    /// the blackboard list, the property panel and the selected tree's nodes, and it ticks the
    /// playing trees. Its buttons do what the graph offers: new tree, pick a node, add a menu node
    /// under the picked one (a decorator onto it), add a variable, save, load, play and stop.
    /// </summary>
    public class GraphWindow : UIWindow
    {
        /// <summary>
        /// Numbers the nodes made here, so their names and paths differ.
        /// </summary>
        private static int m_count = 0;
        private string m_treeName = string.Empty;

        /// <summary>
        /// Trees are saved as name.xml in this folder.
        /// </summary>
        public static string treeFolder
        {
            get { return Resource.dataFolder + "trees/"; }
        }

        protected override void OnCreate(params object[] args)
        {
            // Right of the tree list and the property panel.
            m_rect.x = 365f;
            m_rect.y = 30f;
        }

        public override void Render()
        {
            base.Render();

            if (Event.current.type == EventType.Repaint)
            {
                NBehaviorTree[] trees = GBTList.singleton.treeList.ToArray();
                for (int i = 0; i < trees.Length; ++i)
                {
                    trees[i].Update();
                }
            }

            GUISkin skin = GUI.skin;
            GUI.skin = Resource.skin;
            GBTList.singleton.Render();
            GBBList.singleton.Render();
            GProperty.singleton.Render();
            NBehaviorTree select = GBTList.singleton.select;
            if (select != null)
            {
                select.Render();
            }
            GUI.skin = skin;
        }

        protected override void OnRender(int nID)
        {
            m_treeName = UIHelper.TextField("名称", 30f, m_treeName);
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("新建"))
            {
                string name = string.IsNullOrEmpty(m_treeName) ? string.Format("tree_{0}", m_count++) : m_treeName;
                Add(Node.Create<NBehaviorTree>(name, 600f, 30f));
            }
            if (GUILayout.Button("载入"))
            {
                Load(m_treeName);
            }
            GUILayout.EndHorizontal();

            NBehaviorTree tree = GBTList.singleton.select;
            if (tree == null) return;

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("保存"))
            {
                Directory.CreateDirectory(treeFolder);
                tree.Save(string.Format("{0}{1}.xml", treeFolder, tree.name));
                MessageBox.Show("保存[{0}]完毕", tree.name);
            }
            if (GUILayout.Button("运行"))
            {
                tree.Play(Agent.roles);
            }
            if (GUILayout.Button("停止"))
            {
                tree.Stop();
            }
            GUILayout.EndHorizontal();
            GUILayout.Label(string.Format("状态:{0}", tree.status));

            GUILayout.Label("黑板");
            GUILayout.BeginHorizontal();
            foreach (string type in Variable.types)
            {
                if (GUILayout.Button(string.Format("+{0}", type)))
                {
                    tree.blackboard.Add(Variable.Create(type, string.Empty));
                }
            }
            GUILayout.EndHorizontal();
            foreach (Variable variable in tree.blackboard.Get<Variable>())
            {
                GUILayout.BeginHorizontal();
                variable.Render();
                GUILayout.EndHorizontal();
            }

            GUILayout.Label("节点");
            List<Node> nodes = new List<Node>();
            Collect(tree, nodes);
            foreach (Node node in nodes)
            {
                GUILayout.BeginHorizontal();
                if (GUILayout.Button(node.path))
                {
                    node.graph.Lock();
                }
                GUILayout.Label(node.status.ToString());
                GUILayout.EndHorizontal();
            }

            GUILayout.Label("添加");
            foreach (NodeMenu menu in Node.menuRegister)
            {
                if (GUILayout.Button(menu.name))
                {
                    AddNode(tree, menu);
                }
            }
        }

        private void Add(NBehaviorTree tree)
        {
            GBTList.singleton.Add(tree);
            GBBList.singleton.Add(tree.blackboard);
            tree.graph.Lock();
        }

        /// <summary>
        /// Reads name.xml, the selected tree's file when no name is given, in place of the listed
        /// tree of that name.
        /// </summary>
        private void Load(string name)
        {
            NBehaviorTree select = GBTList.singleton.select;
            if (string.IsNullOrEmpty(name) && select != null)
            {
                name = select.name;
            }
            string file = string.Format("{0}{1}.xml", treeFolder, name);
            if (!File.Exists(file))
            {
                MessageBox.Show("没有[{0}]", name);
                return;
            }

            NBehaviorTree old = GBTList.singleton[name];
            if (old != null)
            {
                GBTList.singleton.Remove(old);
                GBBList.singleton.Remove(old.blackboard);
            }
            Add(NBehaviorTree.Load(file));
        }

        /// <summary>
        /// Adds a node of the menu's type under the picked node (the tree when none is picked), to
        /// the right of its children, and picks it; a decorator goes onto the picked node.
        /// </summary>
        private void AddNode(NBehaviorTree tree, NodeMenu menu)
        {
            Node target = Find(tree, Graph.locker as GNode) ?? tree;
            Rect rect = target.graph.rect;
            float x = target.childCount > 0 ? target.children[target.childCount - 1].graph.rect.xMax + 20f : rect.x;
            string alias = menu.name.Substring(menu.name.LastIndexOf('/') + 1);
            Node node = Node.Create(menu.type, string.Format("{0}{1}", alias, m_count++), x, rect.yMax + 60f);

            if (menu.kind == EKind.Stalk)
            {
                target.AddDecorator(node as NDecorator);
            }
            else if (target.AddChild(node, true) == node)
            {
                node.graph.Lock();
            }
        }

        private static Node Find(Node node, GNode graph)
        {
            if (graph == null) return null;
            if (node.graph == graph) return node;
            foreach (Node child in node.children)
            {
                Node found = Find(child, graph);
                if (found != null) return found;
            }
            return null;
        }

        private static void Collect(Node node, List<Node> nodes)
        {
            nodes.Add(node);
            foreach (Node child in node.children)
            {
                Collect(child, nodes);
            }
        }
    }
}
