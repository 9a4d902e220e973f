/*
 * A node's run state, which GraphWindow shows beside each node.
 */
namespace NORRONIA
{
    /// <summary>
    /// 节点状态
    /// </summary>
    public enum EStatus
    {
        Ready,
        Running,
        Succeeded,
        Failed,
        Cancelled,
    }
}
