using com.chameleon.moba.data;

namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// Server message: the battle time is up.
    /// </summary>
    public class s2c_BattleOver : SFSMessage
    {
    }
}
