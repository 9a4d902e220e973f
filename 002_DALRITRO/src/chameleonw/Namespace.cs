// Imported by BattlePlaybackModule; it holds no types.
namespace chameleonw
{
}
