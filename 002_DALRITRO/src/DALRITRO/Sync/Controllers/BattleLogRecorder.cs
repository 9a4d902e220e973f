/*
 * Writes a battle log through a BattleLogStorage. Begin locks the storage for writing and starts
 * the log with the battle token and sessions, Record appends each turn with its verify data, and
 * End finishes it.
 */
using DALRITRO.Sync.Data;
using Assets.Target.Common.Tools;
using UT_Utility;
using System.Collections.Generic;
using DALRITRO.Sync.Data.BattleLog;

namespace DALRITRO.Sync.Controllers {
    public class BattleLogRecorder: SyncLogicContextHolder {
        private BattleLogStorage mStorage = new BattleLogStorage();

        internal BattleLogRecorder(SyncLogicContext context) : base(context) { }

        private void Log(string format, params object[] para) {
            if (DebugToggles.BattleLogRecorderLogEnabled) {
                TDebug.Log("<color=#00FF00>BattleLogRecorder:{0}</color>", string.Format(format, para));
            }
        }

        public void Begin(List<PlayerSession> sessions) {
            if (mStorage.LockForWrite(Context)) {
                mStorage.Writer.Begin(Context.BattleToken, sessions);
            }
        }

        public void Record(TurnData turnData, TurnVarifyData turnVarifyData) {
            // Record and End do nothing unless Begin got the write lock, so calls made before or
            // without a successful Begin are dropped.
            if (mStorage.IsWriteReady) {
                mStorage.Writer.Append(
                    turnData, 
                    turnVarifyData
                );
            }
        }

        public void End() {
            if (mStorage.IsWriteReady) {
                mStorage.Writer.End();
            }
        }
    }
}
