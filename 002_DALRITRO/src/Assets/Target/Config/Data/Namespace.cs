// Imported by BattleLogicHelper; it holds no types.
namespace Assets.Target.Config.Data
{
}
