/*
 * Keeps received TurnData by turn id in a sorted recyclable map and tracks the highest turn id
 * ever added. AddData logs every call but stores only the first record for a given id. LastTurnID
 * starts at -1 and only grows until Reset.
 */
using System;
using System.Collections.Generic;
using DALRITRO.Sync.Action;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Logging;
using DALRITRO.Basic.Cache;
using DALRITRO.Basic.Collections;

namespace DALRITRO.Sync.Data
{
	public class TurnDataHolder : SyncLogicContextHolder
	{
        /// <summary>
        /// -1 means no turn has been added yet.
        /// </summary>
        public const int INIT_TURN_ID = -1;
        private SortedRecycableDataMap<Int32, DALRITRO.Sync.Data.TurnData> mData;
        private int mLastTurnID;

        internal TurnDataHolder(SyncLogicContext context)
            : base(context)
        {
            mData = new SortedRecycableDataMap<Int32, DALRITRO.Sync.Data.TurnData>();
            mLastTurnID = INIT_TURN_ID;
        }

        public int LastTurnID
        {
            get { return mLastTurnID; }
        }

        public void AddData(DALRITRO.Sync.Data.TurnData turnData)
        {
            TurnLog("AddData[{0}] {1} time:{2}", turnData.TurnID, Context.TurnFrameID, UnityEngine.Time.time);

            // A duplicate id is ignored; the new object is neither stored nor recycled here.
            if (!mData.ContainsKey(turnData.TurnID))
            {
                mData.AddData(turnData.TurnID, turnData);
                // Example: adding turns 4 then 2 leaves LastTurnID at 4.
                mLastTurnID = Math.Max(mLastTurnID, turnData.TurnID);
            }
        }

        public DALRITRO.Sync.Data.TurnData GetDataByID(Int32 turnID)
        {
            return mData.GetDataByID(turnID);
        }

        public int Count
        {
            get { return mData.Count; }
        }

        public void Reset()
        {
            mData.Clear();
            mLastTurnID = INIT_TURN_ID;
        }

        public void RemoveTurnData(Int32 turnID)
        {
            // Removing a turn does not lower LastTurnID.
            mData.Remove(turnID);
        }
    }
}
