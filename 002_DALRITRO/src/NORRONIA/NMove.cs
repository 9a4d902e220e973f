namespace NORRONIA
{
    /// <summary>
    /// 移动
    /// </summary>
    [AMenu("任务/移动")]
    public class NMove : NTask
    {
        /// <summary>
        /// 
        /// </summary>
        public NMove()
        {
        }
    }
}
