namespace DALRITRO.AbilitySystem.Modifiers
{
    /// <summary>
    /// The default behaviour of a modifier config; no config sets one.
    /// </summary>
    public enum ModifierBehavior
    {
        None,
    }
}
