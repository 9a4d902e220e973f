// Imported by BattleMapModule and BattlePlaybackModule; it holds no types.
namespace SC.Network.Battle
{
}
