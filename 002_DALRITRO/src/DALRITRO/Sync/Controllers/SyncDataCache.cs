/*
 * Object cache for sync data that also keeps the SyncLogicContext it was built with.
 */
using DALRITRO.Basic.Cache;
using DALRITRO.Sync.Data;

namespace DALRITRO.Sync.Controllers {
    public class SyncDataCache : ObjectCache {
        private SyncLogicContext mContext;

        public SyncDataCache(SyncLogicContext context) {
            mContext = context;
        }
    }
}
