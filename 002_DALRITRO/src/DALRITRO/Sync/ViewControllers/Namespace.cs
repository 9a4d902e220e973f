// Imported by BattlePlaybackModule; it holds no types.
namespace DALRITRO.Sync.ViewControllers
{
}
