namespace NORRONIA
{
    /// <summary>
    /// 行为
    /// </summary>
    [AMenu("任务/行为")]
    public class NAction : NTask
    {
        /// <summary>
        /// 
        /// </summary>
        public NAction()
        {

        }
    }
}
