// Imported by GSGamePlayerSession; it holds no types.
namespace DALRITRO.AbilitySystem.Configurations
{
}
