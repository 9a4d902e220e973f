// Imported by the sync files; it holds no types.
namespace DALRITRO.Sync.Action
{
}
