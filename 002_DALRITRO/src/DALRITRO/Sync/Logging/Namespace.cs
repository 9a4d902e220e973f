// Imported by the turn data holders; it holds no types.
namespace DALRITRO.Sync.Logging
{
}
