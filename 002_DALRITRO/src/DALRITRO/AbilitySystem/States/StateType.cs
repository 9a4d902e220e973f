namespace DALRITRO.AbilitySystem.States
{
    /// <summary>
    /// The states a role can be in; state modifiers switch them.
    /// </summary>
    public enum StateType
    {
        Dead,
        Sneak,
        /// <summary>
        /// Hurt lately; blocks the health bonus of own ground.
        /// </summary>
        FightEngaged,
        /// <summary>
        /// Channelling a skill; the role cannot move.
        /// </summary>
        ChannelLock,
    }
}
