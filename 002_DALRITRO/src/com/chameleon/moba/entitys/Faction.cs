namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// A side of the battle, sent and stored as a byte. Unpainted ground is None; Empty is its
    /// name in the robots' tile filters.
    /// </summary>
    public enum Faction : byte
    {
        None = 0,
        Empty = None,
        Red = 1,
        Blue = 2,
        Neutral = 3,
    }
}
