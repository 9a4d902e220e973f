using System.Collections.Generic;
using System.Xml;

namespace NORRONIA
{
    /// <summary>
    /// 行为树: the root node. It runs its children as a sequence on an agent, ticks its running
    /// tasks on Update and holds the blackboard its nodes read. In xml the blackboard comes before
    /// the nodes, so loaded nodes find their variables.
    /// </summary>
    [ATag(EKind.Tree)]
    public class NBehaviorTree : NSequence
    {
        /// <summary>
        /// 所属角色
        /// </summary>
        private UT_Core.Agent m_agent = null;
        private bool m_isPlay = false;
        private bool m_isPause = false;
        /// <summary>
        /// 黑板
        /// </summary>
        private Blackboard m_blackboard = Blackboard.Create(string.Empty);
        /// <summary>
        /// 运行中的任务
        /// </summary>
        private List<NTask> m_running = new List<NTask>();

        public NBehaviorTree()
        {
            behaviorTree = this;
        }

        public override UT_Core.Agent agent
        {
            get { return m_agent; }
        }
        public override bool isPlay
        {
            get { return m_isPlay; }
        }
        public override bool isPause
        {
            get { return m_isPause; }
        }
        public Blackboard blackboard
        {
            get { return m_blackboard; }
        }

        public void RegisterRunning(NTask task)
        {
            if (!m_running.Contains(task))
            {
                m_running.Add(task);
            }
        }
        public void UnregisterRunning(NTask task)
        {
            m_running.Remove(task);
        }

        /// <summary>
        /// Runs the tree from its first node on the agent; returns the status after the start.
        /// </summary>
        public EStatus Play(UT_Core.Agent agent)
        {
            Stop();
            m_agent = agent;
            m_isPlay = true;

            return Start();
        }

        /// <summary>
        /// Writes the tree into an xml file.
        /// </summary>
        public void Save(string file)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("NORRONIA");
            document.AppendChild(root);
            Save(root);
            document.Save(file);
        }

        /// <summary>
        /// Reads a tree that Save wrote.
        /// </summary>
        public static NBehaviorTree Load(string file)
        {
            XmlDocument document = new XmlDocument();
            document.Load(file);
            NBehaviorTree tree = Node.Create<NBehaviorTree>(string.Empty, 0, 0);
            tree.Load(document.DocumentElement.FirstChild);

            return tree;
        }

        protected override void OnCreate(float x, float y, float width, float height)
        {
            base.OnCreate(x, y, width, height);

            m_blackboard.Rename(name);
        }
        protected override void OnUpdate()
        {
            if (!m_isPlay || m_isPause) return;

            // A task can end, or start another, while the running ones are ticked.
            NTask[] running = m_running.ToArray();
            for (int i = 0; i < running.Length; ++i)
            {
                if (m_running.Contains(running[i]))
                {
                    running[i].Update();
                }
            }
        }
        protected override void OnPause()
        {
            m_isPause = true;
        }
        protected override void OnResume()
        {
            m_isPause = false;
        }
        protected override void OnReset()
        {
            base.OnReset();

            m_isPlay = false;
            m_isPause = false;
            m_running.Clear();
        }
        /// <summary>
        /// The root has no parent: its end ends the run.
        /// </summary>
        protected override void OnNotify(Node child)
        {
            m_isPlay = false;

            base.OnNotify(child);
        }
        protected override void OnLoad(XmlElement current)
        {
            m_blackboard.Rename(name);
            XmlElement board = current["Blackboard"];
            if (board != null)
            {
                m_blackboard.Load(board);
            }
        }
        protected override void OnSave(XmlElement current)
        {
            XmlElement board = current.OwnerDocument.CreateElement("Blackboard");
            current.AppendChild(board);
            m_blackboard.Save(board);
        }
    }
}
