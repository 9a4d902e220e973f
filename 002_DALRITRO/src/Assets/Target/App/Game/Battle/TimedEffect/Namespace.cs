// Imported by LogicSimple2DMoverComponent; it holds no types.
namespace Assets.Target.App.Game.Battle.TimedEffect
{
}
