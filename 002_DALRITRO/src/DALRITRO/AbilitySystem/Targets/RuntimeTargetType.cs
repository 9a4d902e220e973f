/*
 * The kind of aim a RuntimeTarget holds; HasUnitTarget needs Unit.
 */
namespace DALRITRO.AbilitySystem.Targets
{
    public enum RuntimeTargetType
    {
        None,
        Unit,
        Location,
    }
}
