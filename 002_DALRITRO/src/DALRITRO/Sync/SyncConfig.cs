/*
 * Holds one static sync client version number, set to 2.
 */
namespace DALRITRO.Sync
{
    public class SyncConfig
    {
        public static readonly int SYNC_CLIENT_VERSION = 2;
    }
}
