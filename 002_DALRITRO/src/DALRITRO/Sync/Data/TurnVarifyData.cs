/*
 * Pooled per-turn check record holding a turn id, a hash of the turn data and a hash of the sync
 * objects. Write and Read move only the two Int32 hashes, turn data hash first, and stop at the
 * first failed step. The turn id is not serialized. GetContentHashCode combines all three values
 * with XOR.
 */
using System;
using DALRITRO.Sync.Logging;
using DALRITRO.Sync.Action;
using DALRITRO.Basic.Serializor;
using DALRITRO.Basic.Cache;

namespace DALRITRO.Sync.Data
{
    public sealed class TurnVarifyData : RecycableObject, BattleLog.BattleLogContext.IBattleLogEntity, IContentVarifiable
    {
        #region Init Variable
        private Int16 mTurnID;
        private Int32 mTurnDataHash;
        private Int32 mSyncObjctHash;
        #endregion
        public TurnVarifyData()
        {}

        #region Get
        public Int16 TurnID
        { 
            get { return mTurnID; }
            set{mTurnID = value;}
        }

        public Int32 TurnDataHash
        {
            get { return mTurnDataHash; }
            set { mTurnDataHash = value; }
        }

        public Int32 SyncObjctHash
        {
            get { return mSyncObjctHash; }
            set { mSyncObjctHash = value; }
        }
        #endregion

        /// <summary>
        /// Zeroes both hashes but keeps TurnID.
        /// </summary>
        public override void Reset()
        {
            mTurnDataHash = 0;
            mSyncObjctHash = 0;
        }

        public bool Write(BattleLog.BattleLogContext context)
        {
            // The first write assigns the result directly, so the method returns true only when
            // both writes succeed.
            bool isOk = false;

            isOk = context.IO.WriteInt32(mTurnDataHash);
            if (!isOk)
            {
                return isOk;
            }

            isOk &= context.IO.WriteInt32(mSyncObjctHash);
            if (!isOk)
            {
                return isOk;
            }

            return isOk;
        }

        public bool Read(BattleLog.BattleLogContext context)
        {
            bool isOk = false;

            // Reads must follow the same order as Write.
            isOk = context.IO.ReadInt32(out mTurnDataHash);
            if (!isOk)
            {
                return isOk;
            }

            isOk &= context.IO.ReadInt32(out mSyncObjctHash);
            if (!isOk)
            {
                return isOk;
            }

            return isOk;
        }

        public int GetContentHashCode()
        {
            // XOR combination: turn 5 with hashes 5 and 0 gives 5^5^0 = 0, so different records
            // can share a hash.
            Int32 hashCode = 0;
            hashCode = hashCode ^ mTurnID;
            hashCode = hashCode ^ mTurnDataHash;
            hashCode = hashCode ^ mSyncObjctHash;
            return hashCode;
        }
    }
}
