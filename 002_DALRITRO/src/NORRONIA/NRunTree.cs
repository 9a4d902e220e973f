namespace NORRONIA
{
    /// <summary>
    /// 子树
    /// </summary>
    [AMenu("任务/子树")]
    public class NRunTree : NTask
    {
        /// <summary>
        /// 
        /// </summary>
        public NRunTree()
        {
        }
    }
}
