namespace NORRONIA
{
    /// <summary>
    /// 组合节点: runs its children one after another, left to right. After each child reports,
    /// Continue decides from its status whether the next child runs; otherwise, or after the last
    /// child, the composite ends with that child's status.
    /// </summary>
    [ATag(EKind.Branch)]
    public abstract class NComposite : Node
    {
        /// <summary>
        /// 状态
        /// </summary>
        protected EStatus m_status = EStatus.Ready;
        /// <summary>
        /// 运行中的子节点
        /// </summary>
        protected int m_index = -1;

        public override EStatus status
        {
            get
            {
                // A composite that failed its checks reports Failed, like a task.
                return m_isChecked ? m_status : EStatus.Failed;
            }
        }
        public override bool spawn
        {
            get { return true; }
        }

        /// <summary>
        /// Whether the next child runs after a child ended with this status.
        /// </summary>
        protected abstract bool Continue(EStatus status);

        protected override void OnStart()
        {
            m_status = EStatus.Running;
            m_index = -1;
            if (m_children.Count == 0)
            {
                // Nothing to run: the composite is done at once.
                m_status = EStatus.Succeeded;
                base.Notify(null);
                return;
            }

            m_index = 0;
            m_children[0].Start();
        }
        /// <summary>
        /// A child reports here; the composite's own post checks run only when it ends itself.
        /// </summary>
        public override void Notify(Node child)
        {
            if (child == null)
            {
                base.Notify(null);
                return;
            }
            if (m_status != EStatus.Running) return;

            EStatus result = child.status;
            if (Continue(result) && m_index + 1 < m_children.Count)
            {
                m_children[++m_index].Start();
                return;
            }

            m_status = result;
            base.Notify(null);
        }
        protected override void OnReset()
        {
            base.OnReset();

            m_status = EStatus.Ready;
            m_index = -1;
        }
    }
}
