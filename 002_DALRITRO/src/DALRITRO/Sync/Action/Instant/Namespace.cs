// Imported by SyncLogicDebugable; it holds no types.
namespace DALRITRO.Sync.Action.Instant
{
}
