using com.chameleon.moba.data;

namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// Server message: the room is complete, start loading the battle.
    /// </summary>
    public class s2c_startLoading : SFSMessage
    {
    }
}
