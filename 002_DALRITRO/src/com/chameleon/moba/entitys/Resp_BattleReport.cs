using com.chameleon.moba.data;

namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// Server answer to a battle report.
    /// </summary>
    public class Resp_BattleReport : SFSMessage
    {
    }
}
