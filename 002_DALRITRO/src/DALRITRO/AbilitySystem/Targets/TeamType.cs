namespace DALRITRO.AbilitySystem.Targets
{
    /// <summary>
    /// Which side, seen from the caster, a target selection takes.
    /// </summary>
    public enum TeamType
    {
        All,
        Friend,
        Enemy,
    }
}
