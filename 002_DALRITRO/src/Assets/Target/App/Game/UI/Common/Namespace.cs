// Imported by BattlePlaybackModule; it holds no types.
namespace Assets.Target.App.Game.UI.Common
{
}
