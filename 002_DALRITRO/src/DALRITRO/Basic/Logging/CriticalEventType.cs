namespace DALRITRO.Basic.Logging
{
    /// <summary>
    /// The kinds of critical event the game traces.
    /// </summary>
    public enum CriticalEventType
    {
        Module,
        Preload,
        BattleState,
    }
}
