/*
 * Abstract base for behavior tree nodes, used both at runtime and by the node-graph editor. Each
 * node keeps a parent, ordered children and decorators, and inherits its tree and blackboard
 * lazily from its parent, so it must be attached before tree-dependent members are used. Start
 * runs the prepose decorators first; Notify later runs the others and either passes completion up
 * to the parent or restarts the node. The static constructor loads the status icons and fills the
 * menu registry by reflection, and Load uses that registry to rebuild trees written by Save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;
using UnityEngine;
using UT_Core;
using UT_UI;
using UT_Utility;

namespace NORRONIA
{
    #region 基础节点
    /// <summary>
    /// 基础节点
    /// </summary>
    [AIcon("Skin/Node/Default", 100, 50)]
    public abstract class Node
    {
        #region 字段
        #region Runtime
        /// <summary>
        /// 所属的行为树
        /// </summary>
        private NBehaviorTree m_behaviorTree = null;
        #endregion

        /// <summary>
        /// 节点类型
        /// </summary>
        private EKind m_kind = EKind.None;
        /// <summary>
        /// 节点名称
        /// </summary>
        private string m_name = string.Empty;
        /// <summary>
        /// 节点路径
        /// </summary>
        private string m_path = string.Empty;
        /// <summary>
        /// 父节点
        /// </summary>
        protected Node m_parent = null;
        /// <summary>
        /// 检查状态
        /// </summary>
        protected bool m_isChecked = true;
        /// <summary>
        /// 子节点
        /// </summary>
        protected List<Node> m_children = new List<Node>();
        /// <summary>
        /// 修饰器节点
        /// </summary>
        protected List<NDecorator> m_decorators = new List<NDecorator>();
        /// <summary>
        /// Editor
        /// </summary>
        protected GNode m_gNode = null;
        /// <summary>
        /// 菜单节点列表
        /// </summary>
        private static List<NodeMenu> m_menuRegister = new List<NodeMenu>();
        /// <summary>
        /// 图标描述
        /// </summary>
        private AIconAttribute m_iconAttribute = null;
        /// <summary>
        /// 图标
        /// </summary>
        private Texture2D m_icon = null;
        /// <summary>
        /// 暂停图标
        /// </summary>
        private static Texture2D m_pause = null;
        /// <summary>
        /// 准备图标
        /// </summary>
        private static Texture2D m_ready = null;
        /// <summary>
        /// 运行图标
        /// </summary>
        private static Texture2D m_running = null;
        /// <summary>
        /// 成功图标
        /// </summary>
        private static Texture2D m_successed = null;
        /// <summary>
        /// 失败图标
        /// </summary>
        private static Texture2D m_failed = null;
        /// <summary>
        /// 取消图标
        /// </summary>
        private static Texture2D m_cancelled = null;
        /// <summary>
        /// 居中对齐GUIStyle
        /// </summary>
        private static GUIStyle m_middleCenter = new GUIStyle();
        /// <summary>
        /// 迷你按钮
        /// </summary>
        protected static GUIStyle m_miniButton = null;
        /// <summary>
        /// 左方向按钮
        /// </summary>
        protected static GUIStyle m_leftButton = null;
        /// <summary>
        /// 右方向按钮
        /// </summary>
        protected static GUIStyle m_rightButton = null;
        /// <summary>
        /// 暂停颜色
        /// </summary>
        private readonly static Color m_pauseColor = Color.yellow;
        /// <summary>
        /// 准备颜色
        /// </summary>
        private readonly static Color m_readyColor = new Color(0.4f, 0.7f, 0.2f);
        /// <summary>
        /// 运行颜色
        /// </summary>
        private readonly static Color m_runningColor = Color.yellow;
        /// <summary>
        /// 成功颜色
        /// </summary>
        private readonly static Color m_successedColor = new Color(0.4f, 0.7f, 0.2f);
        /// <summary>
        /// 失败颜色
        /// </summary>
        private readonly static Color m_failedColor = new Color(1.0f, 0.3f, 0.3f);
        /// <summary>
        /// 取消颜色
        /// </summary>
        private readonly static Color m_cancelledColor = Color.yellow;
        #endregion

        #region 属性
        /// <summary>
        /// Concrete types decide the status; Start, Pause, Resume and the editor badges all read it
        /// here.
        /// </summary>
        public abstract EStatus status { get; }

        /// <summary>
        /// When false, AddChild refuses every child, which is how leaf types such as NTask stay
        /// childless.
        /// </summary>
        public abstract bool spawn { get; }

        #region Runtime
        /// <summary>
        /// 节点名称
        /// </summary>
        public string name
        {
            get { return m_name; }
        }
        /// <summary>
        /// 节点路径
        /// </summary>
        public string path
        {
            // Built once from the parent's path plus this name and then cached; for example, Move
            // under a root named Root gives Root/Move. Only ClearPath drops the cache, and Rename
            // calls it for the whole subtree.
            get
            {
                if (string.IsNullOrEmpty(m_path))
                {
                    if (m_parent == null)
                    {
                        m_path = name;
                    }
                    else
                    {
                        m_path = string.Format("{0}/{1}", m_parent.path, name);
                    }
                }

                return m_path;
            }
        }
        #endregion

        #region Runtime
        /// <summary>
        /// 所属的行为树
        /// </summary>
        public NBehaviorTree behaviorTree
        {
            // Inherited from the parent on first read and cached after that; a node with no tree
            // assigned and no parent has nothing to read from, so nodes must be attached first.
            get
            {
                if (m_behaviorTree == null)
                {
                    m_behaviorTree = m_parent.behaviorTree;
                }

                return m_behaviorTree;
            }
            // AddChild and AddDecorator set this when attaching a node, copying the new parent's
            // tree.
            protected set { m_behaviorTree = value; }
        }
        /// <summary>
        /// 所属角色
        /// </summary>
        public virtual UT_Core.Agent agent
        {
            // Goes through behaviorTree, so it has the same attachment requirement.
            get { return behaviorTree.agent; }
        }
        #endregion

        /// <summary>
        /// 节点类型
        /// </summary>
        public EKind kind
        {
            get
            {
                // EKind.None doubles as the not-yet-read marker; a type with no ATag, own or
                // inherited, stays None and repeats the lookup on every read.
                if (m_kind == EKind.None)
                {
                    // The lookup includes inherited tags, so a type without its own ATag takes its
                    // base class's kind.
                    ATagAttribute tag = Helper.GetAttribute<ATagAttribute>(GetType(), true);
                    if (tag != null)
                    {
                        m_kind = tag.kind;
                    }
                }

                return m_kind;
            }
        }
        #region Runtime
        /// <summary>
        /// 是否处于播放状态
        /// </summary>
        public virtual bool isPlay
        {
            get
            {
                // Reads the field rather than the property, so a node whose tree has not yet been
                // assigned or cached reports false without walking up to its parent.
                if (m_behaviorTree == null) return false;

                return m_behaviorTree.isPlay;
            }
        }
        /// <summary>
        /// 是否处于暂停状态
        /// </summary>
        public virtual bool isPause
        {
            get
            {
                if (m_behaviorTree == null)
                {
                    return false;
                }

                return m_behaviorTree.isPause;
            }
        }
        #endregion
        /// <summary>
        /// 父节点
        /// </summary>
        public Node parent
        {
            get { return m_parent; }
        }
        /// <summary>
        /// 子节点
        /// </summary>
        public List<Node> children
        {
            // The live list is returned; adding to it directly skips the parent, tree and Stalk
            // handling in AddChild.
            get { return m_children; }
        }
        /// <summary>
        /// 子节点数
        /// </summary>
        public int childCount
        {
            get { return m_children.Count; }
        }
        /// <summary>
        /// Editor
        /// </summary>
        public GNode graph
        {
            get { return m_gNode; }
        }
        /// <summary>
        /// 菜单节点列表
        /// </summary>
        public static List<NodeMenu> menuRegister
        {
            // Shared by all nodes and filled by Register from the static constructor;
            // Create(string) and Load search it.
            get { return m_menuRegister; }
        }
        /// <summary>
        /// 图标描述符
        /// </summary>
        public AIconAttribute iconAttribute
        {
            get
            {
                if (m_iconAttribute == null)
                {
                    // The lookup includes inherited attributes, so a type without its own AIcon
                    // falls back to the 100 by 50 default declared on Node; Create uses this size
                    // for the editor box.
                    m_iconAttribute = Helper.GetAttribute<AIconAttribute>(GetType(), true);
                }

                return m_iconAttribute;
            }
        }
        /// <summary>
        /// 图标
        /// </summary>
        public Texture2D icon
        {
            get
            {
                if (m_icon == null)
                {
                    // A load that returns null is not cached, so it is tried again on the next
                    // read.
                    m_icon = Resources.Load<Texture2D>(iconAttribute.filePath);
                }

                return m_icon;
            }
        }
        /// <summary>
        /// 节点别称
        /// </summary>
        public virtual string alias
        {
            get
            {
                if (string.IsNullOrEmpty(m_alias))
                {
                    // Only an AMenu declared on the type itself counts. The alias is the text
                    // after the last slash, so A/B/C gives C, and a path with no slash is used
                    // whole.
                    AMenuAttribute menu = Helper.GetAttribute<AMenuAttribute>(GetType(), false);
                    if (menu != null)
                    {
                        m_alias = menu.path.Substring(menu.path.LastIndexOf('/') + 1);
                    }
                }

                return m_alias;
            }
        }

        /// <summary>
        /// Protected, so a subclass can set its own alias; alias falls back to the AMenu path only
        /// while this stays empty.
        /// </summary>
        protected string m_alias = string.Empty;
        /// <summary>
        /// 类型
        /// </summary>
        private string m_typename = string.Empty;
        /// <summary>
        /// 类型
        /// </summary>
        public string typename
        {
            get
            {
                if (string.IsNullOrEmpty(m_typename))
                {
                    // Rich-text markup holding the runtime class name, shown centered at the top
                    // of the property panel.
                    m_typename = string.Format("<b><color=#00ff00><size=16>{0}</size></color></b>", GetType().Name);
                }

                return m_typename;
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 构造管理器
        /// </summary>
        static Node()
        {
            // Core
            m_middleCenter.alignment = TextAnchor.MiddleCenter;

            // Editor
            m_pause = Resources.Load<Texture2D>("Skin/Status/Pause");
            // The ready badge reuses the running texture and the cancelled badge reuses the failed
            // one; only the colors set in OnNode and OnProperty tell them apart.
            m_ready = Resources.Load<Texture2D>("Skin/Status/Running");
            m_running = Resources.Load<Texture2D>("Skin/Status/Running");
            m_successed = Resources.Load<Texture2D>("Skin/Status/Successed");
            m_failed = Resources.Load<Texture2D>("Skin/Status/Failed");
            m_cancelled = Resources.Load<Texture2D>("Skin/Status/Failed");

            // 注册
            Node.Register();
        }

        #region Editor
        /// <summary>
        /// 构造指定类型的节点
        /// </summary>
        /// <typeparam name="RN">节点类型</typeparam>
        /// <param name="name">节点名称</param>
        /// <param name="x">编辑器横坐标</param>
        /// <param name="y">编辑器纵坐标</param>
        /// <returns>实例节点</returns>
        public static RN Create<RN>(string name, float x, float y) where RN : Node, new()
        {
            // Delegates to the Type overload; the new() constraint guarantees the parameterless
            // constructor that Activator needs there.
            return Node.Create(typeof(RN), name, x, y) as RN;
        }
        /// <summary>
        /// 构造指定类型的节点
        /// </summary>
        /// <param name="type">节点类型</param>
        /// <param name="name">节点名称</param>
        /// <param name="x">编辑器横坐标</param>
        /// <param name="y">编辑器纵坐标</param>
        /// <returns>实例节点</returns>
        public static Node Create(Type type, string name, float x, float y)
        {
            // The type needs a public parameterless constructor; the name is set directly rather
            // than through Rename, since a fresh node has no cached path yet.
            Node node = Activator.CreateInstance(type) as Node;
            node.m_name = name;
            // The editor box takes its size from the type's AIcon, 100 by 50 for NTask.
            node.OnCreate(x, y, node.iconAttribute.width, node.iconAttribute.height);

            return node;
        }
        /// <summary>
        /// 构造指定类型的节点
        /// </summary>
        /// <param name="type">节点类型</param>
        /// <param name="name">节点名称</param>
        /// <param name="x">编辑器横坐标</param>
        /// <param name="y">编辑器纵坐标</param>
        /// <returns>实例节点</returns>
        public static Node Create(string type, string name, float x, float y)
        {
            // Finds the type by the registry entry's name; an unknown name gives null instead of a
            // node.
            NodeMenu menu = menuRegister.Find(target => target.name == type);
            if (menu == null) return null;

            return Node.Create(menu.type, name, x, y);
        }

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="x">编辑器横坐标</param>
        /// <param name="y">编辑器纵坐标</param>
        /// <param name="width">编辑器宽度</param>
        /// <param name="height">编辑器高度</param>
        protected virtual void OnCreate(float x, float y, float width, float height)
        {
            // Stalk nodes get no graph node, so m_gNode stays null for them; Load, Save and Render
            // test for null before using it.
            if (kind != EKind.Stalk)
            {
                m_gNode = Graph.Create<GNode>(x, y, width, height, this);
            }
        }
        /// <summary>
        /// Editor节点图GUI绘制
        /// </summary>
        protected virtual void OnNode()
        {
            {
                // Status badge in the top-left corner of the node box, 20 pixels square.
                Rect position = new Rect(5, 5, 20, 20);

                // Pause takes precedence over status, so a paused running node shows the pause
                // badge in yellow.
                if (isPause)
                {
                    GUI.color = m_pauseColor;
                    GUI.Box(position, m_pause);
                }
                else
                {
                    // A status outside these five draws no badge.
                    switch (status)
                    {
                        case EStatus.Ready:
                            {
                                GUI.color = m_readyColor;
                                GUI.Box(position, m_ready);
                            }
                            break;
                        case EStatus.Running:
                            {
                                GUI.color = m_runningColor;
                                GUI.Box(position, m_running);
                            }
                            break;
                        case EStatus.Succeeded:
                            {
                                GUI.color = m_successedColor;
                                GUI.Box(position, m_successed);
                            }
                            break;
                        case EStatus.Failed:
                            {
                                GUI.color = m_failedColor;
                                GUI.Box(position, m_failed);
                            }
                            break;
                        case EStatus.Cancelled:
                            {
                                GUI.color = m_cancelledColor;
                                GUI.Box(position, m_cancelled);
                            }
                            break;
                    }
                }
            }
            {
                // Drawn below the badge, capped at 50 pixels high.
                GUILayout.Box(icon, GUILayout.MaxHeight(50));
            }
        }
        /// <summary>
        /// Editor可编辑属性
        /// </summary>
        /// <returns>是否成功绘制属性</returns>
        protected virtual bool OnProperty()
        {
            if (UIHelper.DrawHeader("基础节点", path))
            {
                UIHelper.BeginContents();
                {
                    GUILayout.Label(typename, m_middleCenter);
                }
                {
                    // The incoming GUI color is saved here and restored after the status row, so
                    // the status tint does not carry into the name field and decorator panels.
                    Color color = GUI.color;

                    GUILayout.BeginHorizontal();
                    {
                        // Boxes in the status row are drawn on a clear background, and white is
                        // set back at the end of the row.
                        GUI.backgroundColor = Color.clear;

                        if (isPause)
                        {
                            GUI.color = m_pauseColor;
                            GUILayout.Box(m_pause);
                            GUILayout.Box("暂停", GUILayout.Width(30));
                        }
                        else
                        {
                            switch (status)
                            {
                                case EStatus.Ready:
                                    GUI.color = m_readyColor;
                                    GUILayout.Box(m_ready);
                                    GUILayout.Box("准备", GUILayout.Width(30));
                                    break;
                                case EStatus.Running:
                                    GUI.color = m_runningColor;
                                    GUILayout.Box(m_running);
                                    GUILayout.Box("运行", GUILayout.Width(30));
                                    break;
                                case EStatus.Succeeded:
                                    GUI.color = m_successedColor;
                                    GUILayout.Box(m_successed);
                                    GUILayout.Box("成功", GUILayout.Width(30));
                                    break;
                                case EStatus.Failed:
                                    GUI.color = m_failedColor;
                                    GUILayout.Box(m_failed);
                                    GUILayout.Box("失败", GUILayout.Width(30));
                                    break;
                                case EStatus.Cancelled:
                                    GUI.color = m_cancelledColor;
                                    GUILayout.Box(m_cancelled);
                                    GUILayout.Box("取消", GUILayout.Width(30));
                                    break;
                            }
                        }

                        GUI.color = color;
                        GUI.backgroundColor = Color.white;
                    }
                    GUILayout.EndHorizontal();
                }
                {
                    // Rename runs only when the field returns a different value, and it clears the
                    // cached paths of this node and everything below it.
                    string name = UIHelper.TextField("名称", 30, m_name);
                    if (name != m_name)
                    {
                        Rename(name);
                    }
                }
                UIHelper.EndContents();
            }
            if (UIHelper.DrawHeader("装饰节点", path))
            {
                UIHelper.BeginContents();
                {
                    // Each decorator gets its own header titled with its name and draws its panel
                    // through Property.
                    int count = m_decorators.Count;
                    for (int i = 0; i < count; ++i)
                    {
                        NDecorator decorator = m_decorators[i];
                        if (UIHelper.DrawHeader(decorator.name, path))
                        {
                            UIHelper.BeginContents();
                            {
                                // If a decorator fails to draw, this method returns false at once
                                // and the remaining decorators are not drawn.
                                if (!decorator.Property())
                                {
                                    return false;
                                }
                            }
                            UIHelper.EndContents();
                        }
                    }
                }
                UIHelper.EndContents();
            }
            return true;
        }
        /// <summary>
        /// 重置
        /// </summary>
        protected virtual void OnReset()
        {
            // Setting the flag back first lets status getters such as NTask's report their own
            // status again instead of Failed.
            m_isChecked = true;

            {
                int count = m_decorators.Count;
                for (int i = 0; i < count; ++i)
                {
                    NDecorator decorator = m_decorators[i];
                    // Decorators are reset before children, and the reset then recurses through
                    // the whole subtree.
                    decorator.OnReset();
                }
            }
            {
                int count = m_children.Count;
                for (int i = 0; i < count; ++i)
                {
                    Node child = m_children[i];
                    // Each child's own override runs, so NTask children also put their status and
                    // timer back.
                    child.OnReset();
                }
            }
        }
        /// <summary>
        /// 暂停
        /// </summary>
        protected virtual void OnPause() { }
        /// <summary>
        /// 继续
        /// </summary>
        protected virtual void OnResume() { }
        /// <summary>
        /// 节点更新
        /// </summary>
        protected virtual void OnUpdate() { }
        /// <summary>
        /// 通知
        /// </summary>
        /// <param name="child">子节点</param>
        protected virtual void OnNotify(Node child)
        {
            // Default completion handling forwards to the parent's Notify with this node as the
            // child; at the root the chain ends.
            if (m_parent != null)
            {
                m_parent.Notify(this);
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        protected virtual void OnCancel()
        {
            // Cancellation walks the children only; decorators are not cancelled.
            int count = m_children.Count;
            for (int i = 0; i < count; ++i)
            {
                Node child = m_children[i];
                child.OnCancel();
            }
        }
        /// <summary>
        /// 拷贝
        /// </summary>
        /// <param name="target">目标</param>
        protected virtual void OnCopy(Node target) { }
        /// <summary>
        /// 载入
        /// </summary>
        /// <param name="current">xml节点</param>
        protected virtual void OnLoad(XmlElement current) { }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="current">xml节点</param>
        protected virtual void OnSave(XmlElement current) { }

        /// <summary>
        /// 子节点排序
        /// </summary>
        public void SortChildren()
        {
            // Orders children left to right by their editor x position, so every child needs a
            // graph node here.
            m_children.Sort((left, right) =>
            {
                Rect r = left.m_gNode.rect;
                // The float difference is truncated to an int. For example, x values 120 and 40
                // give 80, which puts the left argument after the right; two boxes less than one
                // unit apart compare as equal.
                return (int)(r.x - right.m_gNode.rect.x);
            });
        }
        #endregion
        /// <summary>
        /// 注册
        /// </summary>
        private static void Register()
        {
            // Clearing first keeps a repeated call from listing types twice.
            m_menuRegister.Clear();

            // Only types in the Unity script assembly and in the NORRONIA namespace with an AMenu
            // attribute are listed.
            Assembly assembly = Assembly.Load("Assembly-CSharp");
            // Types outside this assembly therefore also cannot be rebuilt by Load, which resolves
            // XML element names through this registry.
            Type[] types = assembly.GetTypes();
            for (int i = 0; i != types.Length; ++i)
            {
                Type type = types[i];
                if (type.Namespace != "NORRONIA") continue;

                // Inherited attributes are not searched, so a subclass must declare its own AMenu
                // to be listed; a class that only inherits one is skipped.
                AMenuAttribute menu = Helper.GetAttribute<AMenuAttribute>(type, false);
                if (menu == null) continue;

                // The kind may come from a base class; every listed type needs an ATag somewhere
                // in its hierarchy, since tag.kind is read without a null test.
                ATagAttribute tag = Helper.GetAttribute<ATagAttribute>(type, true);
                // Each entry keeps the menu path, the type and the kind read from its tag.
                NodeMenu item = new NodeMenu(menu.path, type, tag.kind);
                menuRegister.Add(item);
            }
        }

        #region Runtime
        #region 子
        /// <summary>
        /// 添加子节点
        /// </summary>
        /// <param name="child">子节点</param>
        /// <param name="returnChild">是否返回子节点</param>
        /// <returns>Node</returns>
        public Node AddChild(Node child, bool returnChild)
        {
            // Duplicates, any child of a node whose spawn is false, and Stalk children are refused
            // without error; this node is then returned even when returnChild is true.
            if (m_children.Contains(child) || !spawn || child.kind == EKind.Stalk) return this;

            child.m_parent = this;
            // The child takes this node's tree, which is itself found by walking up the parents,
            // so this node must already be attached.
            child.behaviorTree = behaviorTree;
            m_children.Add(child);

            // Returning the child allows chained building; for example, root.AddChild(a,
            // true).AddChild(b, false) puts b under a and returns a.
            if (returnChild == true) return child;

            return this;
        }
        /// <summary>
        /// 移除子节点
        /// </summary>
        /// <param name="child">子节点</param>
        /// <returns>Node</returns>
        public Node RemoveChild(Node child)
        {
            if (m_children.Contains(child))
            {
                child.m_parent = null;
                // The removed child also loses its graph node, so it needs a new one before
                // SortChildren or a parent's Render can use it again.
                child.m_gNode = null;
                m_children.Remove(child);
            }

            return this;
        }
        #endregion

        #region 装饰首尾
        /// <summary>
        /// 添加装饰节点
        /// </summary>
        /// <param name="decorator">装饰节点</param>
        /// <returns>Node</returns>
        public Node AddDecorator(NDecorator decorator)
        {
            // Decorators get the same parent and tree wiring as children but live in their own
            // list, which Clone, SortChildren and Render do not touch.
            if (m_decorators.Contains(decorator)) return this;

            // With the owner as parent, a decorator's path nests under its owner's path.
            decorator.m_parent = this;
            decorator.behaviorTree = behaviorTree;
            m_decorators.Add(decorator);

            return this;
        }
        /// <summary>
        /// 移除装饰节点
        /// </summary>
        /// <param name="decorator">装饰节点</param>
        /// <returns>Node</returns>
        public Node RemoveDecorator(NDecorator decorator)
        {
            if (m_decorators.Contains(decorator))
            {
                decorator.m_parent = null;
                decorator.m_gNode = null;
                m_decorators.Remove(decorator);
            }

            return this;
        }
        #endregion

        #region 驱动
        /// <summary>
        /// 开始
        /// </summary>
        /// <returns>状态</returns>
        public EStatus Start()
        {
            // A paused node resumes where it left off instead of running its preconditions again.
            if (isPause)
            {
                Resume();
            }
            else
            {
                // Only prepose decorators run here; the result is kept in m_isChecked until
                // OnReset sets it back to true.
                m_isChecked = Check(true);

                if (m_isChecked)
                {
                    OnStart();
                }
                else
                {
                    // A failed precondition skips OnStart and goes straight to completion
                    // handling, which by default notifies the parent.
                    OnNotify(null);

                    TDebug.Log("<color=#ffff00>{0}</color>{1}", name, "<color=#ff0000>失败</color>");
                }
            }

            // Read after OnStart, so any status set inside OnStart is what the caller, such as
            // Check, gets back.
            return status;
        }
        protected abstract void OnStart();
        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {
            // Only running nodes pause, and the walk stops at any node that is not running,
            // leaving its subtree untouched.
            if (status != EStatus.Running) return;

            // The node's own pause hook runs before its children are visited.
            OnPause();

            int count = m_children.Count;
            for (int i = 0; i < count; ++i)
            {
                Node child = m_children[i];
                child.Pause();
            }
        }
        /// <summary>
        /// 继续
        /// </summary>
        public void Resume()
        {
            // Same Running guard as Pause, so Resume reaches only nodes whose status stayed
            // Running while paused.
            if (status != EStatus.Running) return;

            OnResume();

            int count = m_children.Count;
            for (int i = 0; i < count; ++i)
            {
                Node child = m_children[i];
                child.Resume();
            }
        }
        /// <summary>
        /// 通知
        /// </summary>
        /// <param name="child">子节点</param>
        public virtual void Notify(Node child)
        {
            // Post decorators gate completion; if any does not succeed, the node starts over. For
            // example, an NTask whose post condition is false rechecks its preconditions and
            // reruns its timer after each finish until the condition succeeds.
            if (Check(false) == true)
            {
                OnNotify(child);
            }
            else
            {
                Start();
            }
        }
        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            // Stopping is a reset: the OnReset chain restores the flags, decorators and children
            // of this subtree.
            OnReset();
        }
        /// <summary>
        /// 节点更新
        /// </summary>
        public void Update()
        {
            // Updates this node only; it does not recurse into children.
            OnUpdate();
        }
        #endregion

        #region 拷贝
        /// <summary>
        /// 拷贝
        /// </summary>
        /// <returns>新实例</returns>
        public Node Clone()
        {
            // The copy has the same runtime type and deep-copied children wired to it; Node itself
            // copies no name, decorators, graph node or tree, leaving those to OnCopy overrides.
            Type type = GetType();
            Node node = Activator.CreateInstance(type) as Node;
            node.OnCopy(this);
            // Each child is cloned recursively, so the whole subtree is copied; each clone finds
            // its tree later through its new parent.
            for (int i = 0; i < m_children.Count; ++i)
            {
                Node child = m_children[i].Clone();
                child.m_parent = node;
                node.m_children.Add(child);
            }

            return node;
        }
        #endregion
        #endregion

        #region Editor
        /// <summary>
        /// Draws this subtree in the editor: its own box first, then each child followed by a line
        /// to it.
        /// </summary>
        public virtual void Render()
        {
            // A node without a graph node skips its own box but still draws its children.
            if (m_gNode != null)
            {
                m_gNode.Render();
            }

            int count = m_children.Count;
            for (int i = 0; i < count; ++i)
            {
                Node child = m_children[i];
                child.Render();
                // Draws a connector from this box to the child's, so any node with children needs
                // its own graph node here.
                m_gNode.RenderLine(child.m_gNode);
            }
        }
        /// <summary>
        /// 属性
        /// </summary>
        /// <returns>是否成功绘制属性</returns>
        public bool Property()
        {
            // Public entry to the property panel; owners draw their decorators' panels through it.
            return OnProperty();
        }
        public void RenderNode()
        {
            // Boxes drawn by OnNode get a transparent background, and white is restored afterwards
            // for the rest of the GUI.
            GUI.backgroundColor = Color.clear;
            OnNode();
            GUI.backgroundColor = Color.white;
        }
        #endregion

        #region Test
        public P GetProperty<P>(string key) where P : Variable
        {
            // Returns null when no tree or blackboard can be reached; reaching the tree still
            // requires the node to be attached.
            if (behaviorTree != null && behaviorTree.blackboard != null)
            {
                return behaviorTree.blackboard.Get<P>(key);
            }

            return null;
        }
        public List<Variable> GetProperty<P>() where P : Variable
        {
            if (behaviorTree != null && behaviorTree.blackboard != null)
            {
                // All blackboard variables of type P, as the blackboard returns them;
                // SelectProperty cycles through this list.
                return behaviorTree.blackboard.Get<P>();
            }

            return null;
        }
        public void SetProperty<P>(string key, P value) where P : Variable
        {
            if (behaviorTree != null && behaviorTree.blackboard != null)
            {
                // Without a tree or blackboard the value is dropped silently.
                behaviorTree.blackboard.Set(key, value);
            }
        }
        /// <summary>
        /// Draws one row: a caption, a type label, and a button that moves the selection to the
        /// next blackboard variable of type P and passes its key to selector.
        /// </summary>
        public void SelectProperty<P>(string text, float width, string key, Action<object> selector) where P : Variable
        {
            GUILayout.BeginHorizontal();
            {
                // The ATypeAttribute on P supplies the short type label shown beside the caption.
                ATypeAttribute type = Helper.GetAttribute<ATypeAttribute>(typeof(P));
                GUILayout.Label(text, GUILayout.Width(width));
                GUILayout.Label(type.typename, GUILayout.Width(50));
                // The button caption is the chosen key, or the select prompt while the key is
                // empty.
                if (GUILayout.Button(string.IsNullOrEmpty(key) ? "选择" : key))
                {
                    // Each press picks the next variable of this type on the blackboard.
                    List<Variable> variables = GetProperty<P>();
                    // With no blackboard, or no variables of type P, the press does nothing.
                    if (variables != null && variables.Count > 0)
                    {
                        // The next index wraps around: with variables a, b and c, key b selects c
                        // and key c selects a, while an empty or unknown key gives -1 + 1 = 0, the
                        // first variable.
                        selector(variables[(variables.FindIndex(target => target.key == key) + 1) % variables.Count].key);
                    }
                }
            }
            GUILayout.EndHorizontal();
        }
        #endregion

        #region Runtime
        /// <summary>
        /// 查找子节点的索引
        /// </summary>
        /// <param name="child">子节点</param>
        /// <returns>索引</returns>
        public int GetIndex(Node child)
        {
            // Matches by reference and returns -1 when the node is not a direct child.
            return m_children.FindIndex(target => { return child == target; });
        }
        /// <summary>
        /// 清空节点路径
        /// </summary>
        private void ClearPath()
        {
            // Dropping the cache lets the next path read rebuild it from the current names;
            // decorators and children are cleared too, since their paths contain this one.
            m_path = string.Empty;

            {
                int count = m_decorators.Count;
                for (int i = 0; i < count; ++i)
                {
                    NDecorator decorator = m_decorators[i];
                    decorator.ClearPath();
                }
            }
            {
                int count = m_children.Count;
                for (int i = 0; i < count; ++i)
                {
                    Node child = m_children[i];
                    child.ClearPath();
                }
            }
        }
        /// <summary>
        /// 节点重命名
        /// </summary>
        /// <param name="name">名称</param>
        public void Rename(string name)
        {
            // Changes the name directly; the paths of this node and all its descendants are
            // rebuilt on the next read.
            m_name = name;

            ClearPath();
        }
        #endregion

        /// <summary>
        /// 检查装饰条件
        /// </summary>
        /// <param name="prepose">true:前置修饰，false:后置修饰</param>
        /// <returns>检查结果</returns>
        protected bool Check(bool prepose)
        {
            // An empty list, or one where every matching decorator succeeds, gives true. The first
            // matching decorator that does not return Succeeded stops the scan, so later ones are
            // not started. For example, with A marked prepose and B not, Check(true) starts only
            // A.
            int count = m_decorators.Count;
            for (int i = 0; i != count; ++i)
            {
                NDecorator decorator = m_decorators[i];
                // Decorators of the other kind are skipped without being started.
                if (decorator.prepose != prepose) continue;

                if (decorator.Start() != EStatus.Succeeded)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 载入
        /// </summary>
        /// <param name="current">xml节点</param>
        protected void Load(XmlNode current)
        {
            // The node must be an XmlElement; decorators load through this same routine.
            XmlElement xe = current as XmlElement;

            // Attributes are read as strings, so a missing name attribute gives an empty name.
            m_name = xe.GetAttribute("name");

            string rect = xe.GetAttribute("rect");
            // The rect attribute holds "x,y,width,height", such as "0,0,100,50" as written by
            // Save, in the invariant culture.
            string[] values = rect.Split(',');
            // Stalk nodes have no graph node, so they skip the rectangle and its values are not
            // parsed.
            if (m_gNode != null)
            {
                m_gNode.Adjust(
                    float.Parse(values[0], CultureInfo.InvariantCulture)
                    , float.Parse(values[1], CultureInfo.InvariantCulture)
                    , float.Parse(values[2], CultureInfo.InvariantCulture)
                    , float.Parse(values[3], CultureInfo.InvariantCulture));
            }

            // OnLoad runs before any child or decorator element is read, so subclass attributes
            // are restored first.
            OnLoad(xe);

            // Child elements are walked in document order; the Decorators container holds
            // decorator elements, and every other element is a child node.
            for (XmlNode node = current.FirstChild; node != null; node = node.NextSibling)
            {
                string nodeType = node.Name;
                // Blackboard elements are skipped, and so is any other element whose name matches
                // no registered type.
                if (nodeType == "Blackboard") continue;

                if (nodeType == "Decorators")
                {
                    for (XmlNode child = node.FirstChild; child != null; child = child.NextSibling)
                    {
                        nodeType = child.Name;
                        // Element names are matched against class names, the same names Save
                        // writes, so only classes in the menu registry can be rebuilt.
                        NodeMenu menu = menuRegister.Find((target) => { return target.type.Name == nodeType; });
                        if (menu != null)
                        {
                            NDecorator decorator = Create(menu.type, string.Empty, 0, 0) as NDecorator;
                            // Attached before loading, so the decorator's OnLoad can reach the
                            // owner's tree and blackboard when it resolves keys.
                            AddDecorator(decorator);
                            decorator.Load(child);
                        }
                    }
                }
                else
                {
                    NodeMenu menu = menuRegister.Find((target) => { return target.type.Name == nodeType; });
                    if (menu != null)
                    {
                        // Created with an empty name at the origin; the real name and rectangle
                        // come from the child's own Load.
                        Node child = Create(menu.type, string.Empty, 0, 0);
                        // AddChild comes first, so the child's parent, tree and path are in place
                        // when its own Load runs.
                        AddChild(child, false);
                        child.Load(node);
                        // Sorting after each child, once its rectangle is loaded, keeps the list
                        // in editor x order whatever order the file uses.
                        SortChildren();
                    }
                }
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="parent">xml节点</param>
        protected void Save(XmlNode parent)
        {
            // The target must belong to a document, which creates the new elements.
            XmlDocument document = parent.OwnerDocument;

            // The element is named after the runtime class, which Load later maps back through the
            // menu registry.
            XmlElement current = document.CreateElement(GetType().Name);
            current.SetAttribute("name", name);
            if (m_gNode == null)
            {
                // Without a graph node, the rectangle is written as the origin plus the icon size,
                // for example 0,0,100,50 for the default icon.
                current.SetAttribute("rect", string.Format("{0},{1},{2},{3}", 0, 0, iconAttribute.width, iconAttribute.height));
            }
            else
            {
                current.SetAttribute("rect", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", m_gNode.rect.x, m_gNode.rect.y, m_gNode.rect.width, m_gNode.rect.height));
            }

            // Subclass attributes, such as the variable keys of NAnd or NTask's delayTime, go on
            // this element.
            OnSave(current);

            parent.AppendChild(current);

            {
                // Children are written as nested elements of this one, followed by a single
                // Decorators element when any exist, which is the layout Load expects.
                int count = m_children.Count;
                for (int i = 0; i < count; ++i)
                {
                    Node child = m_children[i];
                    child.Save(current);
                }
            }

            {
                int count = m_decorators.Count;
                // No Decorators element is written for a node without decorators.
                if (count > 0)
                {
                    XmlElement decorators = document.CreateElement("Decorators");
                    current.AppendChild(decorators);

                    for (int i = 0; i < count; ++i)
                    {
                        NDecorator decorator = m_decorators[i];
                        // Each decorator writes itself through this same Save, so a decorator's
                        // own children and decorators nest inside its element.
                        decorator.Save(decorators);
                    }
                }
            }
        }
        #endregion
    }
    #endregion
}
