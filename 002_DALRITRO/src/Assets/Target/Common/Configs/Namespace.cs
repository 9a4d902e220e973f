// Imported by LogicRole and LogicSimple2DMoverComponent; it holds no types.
namespace Assets.Target.Common.Configs
{
}
