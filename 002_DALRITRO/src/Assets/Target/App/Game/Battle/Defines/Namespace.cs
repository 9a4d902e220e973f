// Imported by ApplyAbilityHurtAction; it holds no types.
namespace Assets.Target.App.Game.Battle.Defines
{
}
