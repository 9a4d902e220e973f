// Imported by the ability system files; it holds no types.
namespace DALRITRO.AbilitySystem.Debug
{
}
