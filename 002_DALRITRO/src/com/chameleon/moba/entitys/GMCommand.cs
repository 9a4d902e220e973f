namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// Game-master commands a client may request of the battle server.
    /// </summary>
    public enum GMCommand : byte
    {
        None = 0,
        Over = 1,
    }
}
