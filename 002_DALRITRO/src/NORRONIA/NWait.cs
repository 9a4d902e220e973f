namespace NORRONIA
{
    /// <summary>
    /// 等待
    /// </summary>
    [AMenu("任务/等待")]
    public class NWait : NTask
    {
        /// <summary>
        /// 
        /// </summary>
        public NWait()
        {

        }
    }
}
