/*
 * Keeps the battle's player sessions keyed by byte player ID, remembers the one flagged Self, and
 * produces turn input. Online, SendUserInput hands the local session and the whole map to the
 * context's sender. In standalone play, SimulatorInputAsStandAlone either builds the next TurnData
 * locally or pulls it from the replay log.
 */
using DALRITRO.Sync.Data;
using DALRITRO.Basic.Collections;
using Assets.Target.Common.Tools;
using UT_Utility;
using System.Collections.Generic;
using System.Collections;

namespace DALRITRO.Sync.Controllers {
    public class PlayerSessionManager: SyncLogicContextHolder , IEnumerable<KeyValuePair<byte, PlayerSession>> {
        private PlayerSession mSelf = null;
        private SortedDataMap<byte, PlayerSession> mData = new SortedDataMap<byte, PlayerSession>();

        internal PlayerSessionManager(SyncLogicContext context) : base(context) { }

        private void Log(string format, params object[] para) {
            if (DebugToggles.BattleLogRecorderLogEnabled) {
                TDebug.Log("<color=#00FF00>PlayerSessionManager:{0}</color>", string.Format(format, para));
            }
        }
        #region Data Accessor
        /// <summary>
        /// 自己的用户数据信息
        /// </summary>
        public PlayerSession Self { get { return mSelf; } }

        public void AddSession(PlayerSession session) {
            mData.AddData(session.ID, session);
            // If several sessions carry the Self flag, the last one added wins.
            if (session.HasFlag(PlayerSession.Flag.Self)) {
                mSelf = session;
            }
        }

        public void Reset() {
            mData.Reset();
            mSelf = null;
        }

        public List<PlayerSession> Sessions {
            get {
                // Builds a new list on every read, in the map's enumeration order, so adding to or
                // removing from the list does not affect the manager.
                List<PlayerSession> result = new List<PlayerSession>();
                foreach (KeyValuePair<byte, PlayerSession> each in mData) {
                    result.Add(each.Value);
                }
                return result;
            }
        }

        public PlayerSession GetSessionByID(byte playerID) {
            return mData.GetDataByID(playerID);
        }
        #endregion

        #region Input send as client asynchronized from network
        public void SendUserInput() {
            this.Context.Sender.SendInputData(mSelf, mData);
        }
        #endregion

        #region Input send as client synchronized from local (self)
        public void SimulatorInputAsStandAlone() {
            int nextTurnID = Context.TurnFrameID + 1;

            // Skips work when the next turn is already queued, so repeated calls add at most one
            // turn per frame. For example, frame 4 with LastTurnID 5 returns at once.
            if (nextTurnID <= Context.TurnDataMgr.LastTurnID) {
                return;
            }

            // A replay takes the next turn from the log instead of the live input.
            if (Context.IsReplaying && null != Context.BattleReplayer) {
                Context.BattleReplayer.FetchOneTurn();
                return;
            }

            TurnData turnData = Context.DataCache.CreateOrReuse<TurnData>();

            foreach (KeyValuePair<byte, PlayerSession> item in mData) {
                PlayerSession session = item.Value;

                if (session.HasFlag(PlayerSession.Flag.GatherInput) && session.Input != null && session.Input.Payload != null) {
                    byte playerID = item.Value.ID;

                    InputData data = turnData.Inputs.EnsureGetDataByID(Context.DataCache, playerID);
                    // The payload is cloned so later edits to the session's live input do not
                    // change the stored turn.
                    data.Payload = session.Input.Payload.Clone() as InputData.AbsPayloadData;
                }
            }

            // TurnID wraps past 32767 when cast to short. For example, TurnFrameID 4 gives TurnID
            // 5 and NextTurnLogicFrameID (5+1)*2 = 12; the latter wraps once TurnID reaches 16383.
            turnData.TurnID = (short)nextTurnID;
            turnData.NextTurnLogicFrameID = (short)((turnData.TurnID + 1) * 2);

            Context.TurnDataMgr.AddData(turnData);
        }
        #endregion

        #region For LINQ
        public IEnumerator<KeyValuePair<byte, PlayerSession>> GetEnumerator() {
            return ((IEnumerable<KeyValuePair<byte, PlayerSession>>)mData).GetEnumerator();
        }
        System.Collections.IEnumerator IEnumerable.GetEnumerator() {
            return ((IEnumerable<KeyValuePair<byte, PlayerSession>>)mData).GetEnumerator();
        } 
        #endregion
    }
}
