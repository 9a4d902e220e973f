using DALRITRO.Sync.Data;
using Assets.Target.Common.Tools;
using UT_Utility;
using DALRITRO.Sync.Data.BattleLog;

namespace DALRITRO.Sync.Controllers {
    /// <summary>
    /// Reads a battle log back and feeds it into the turn and verify queues.
    /// </summary>
    public class BattleLogReplayer: SyncLogicContextHolder {
        private BattleLogStorage mStorage = new BattleLogStorage();
        private BattleLogContext.PayloadCreatorHandler mPayloadCreator;

        // The reader exists only once Begin locks the storage, so the creator is handed to it there.
        internal BattleLogReplayer(SyncLogicContext context, BattleLogContext.PayloadCreatorHandler payloadCreator) : base(context) {
            mPayloadCreator = payloadCreator;
        }

        /// <summary>
        /// The players the log holds, read by Begin.
        /// </summary>
        public System.Collections.Generic.List<PlayerSession> Sessions { get { return mStorage.Reader.Sesssions; } }

        /// <summary>
        /// Returns null if the lock or the header read fails; later fetches then report no data.
        /// </summary>
        public BattleLogHeader Begin() {
            if (mStorage.LockForRead(Context)) {
                mStorage.Reader.PayloadCreator = mPayloadCreator;
                if (mStorage.Reader.Begin(Context.BattleToken)) {
                    return mStorage.Reader.Header;
                }
            }
            return null;
        }

        /// <summary>
        /// Pulls one turn from the log. When it returns false, the turn and verify objects taken
        /// from the cache go back to it.
        /// </summary>
        public bool FetchOneTurn() {
            TurnData turnData = Context.DataCache.CreateOrReuse<TurnData>();
            TurnVarifyData turnVarifyData = Context.DataCache.CreateOrReuse<TurnVarifyData>();

            bool bHasData = FetchAndFill(turnData, turnVarifyData);
            if (bHasData) {
                Context.TurnDataMgr.AddData(turnData);
                Context.TurnDataVarifer.AddData(turnVarifyData);
            } else {
                turnData.Recycle();
                turnVarifyData.Recycle();
            }

            return bHasData;
        }

        /// <summary>
        /// Fills the given objects without queuing them. It returns false when the reader is not
        /// ready or the log is exhausted.
        /// </summary>
        public bool FetchAndFill(TurnData turnData, TurnVarifyData turnVarifyData) {
            return mStorage.IsReaderReady && mStorage.Reader.ReadThenFill(turnData, turnVarifyData);
        }

        public void End() {
            if (mStorage.IsReaderReady) {
                mStorage.Reader.IO.TryClose();
            }
        }
    }
}
