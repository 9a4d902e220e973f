// Imported by BattlePlaybackModule; it holds no types.
namespace chameleon.sync.controllers.game.system
{
}
