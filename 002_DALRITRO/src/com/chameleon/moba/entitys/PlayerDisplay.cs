namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// The hero a player shows, by profession id: 1 is the man (jack), 2 the woman (harley).
    /// </summary>
    public enum PlayerDisplay : byte
    {
        Man = 1,
        Woman = 2,
    }
}
