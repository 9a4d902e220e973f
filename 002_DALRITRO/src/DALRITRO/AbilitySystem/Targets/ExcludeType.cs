namespace DALRITRO.AbilitySystem.Targets
{
    /// <summary>
    /// Roles a target selection leaves out.
    /// </summary>
    public enum ExcludeType
    {
        None,
        Dead,
    }
}
