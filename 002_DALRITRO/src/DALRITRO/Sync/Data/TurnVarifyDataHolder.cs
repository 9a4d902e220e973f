/*
 * Stores TurnVarifyData by turn id in a dictionary and owns their recycling. Removing or resetting
 * returns entries to their pool. AddData logs every call but keeps only the first record for a
 * given id.
 */
using System;
using System.Collections.Generic;
using DALRITRO.Sync.Action;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Logging;
using DALRITRO.Sync.Data;
using DALRITRO.Basic.Cache;

namespace DALRITRO.Sync.Data
{
    public class TurnVarifyDataHolder : SyncLogicContextHolder
    {
        private Dictionary<Int32, TurnVarifyData> mData;

        internal TurnVarifyDataHolder(SyncLogicContext context)
            : base(context)
        {
            mData = new Dictionary<Int32, TurnVarifyData>();
        }

        public void AddData(TurnVarifyData data)
        {
            TurnLog("AddTurnVarifyData[{0}] t{1} s{2} time:{3}", data.TurnID, data.TurnDataHash, data.SyncObjctHash, UnityEngine.Time.time);

            // A duplicate is neither stored nor recycled here, so the caller still holds it.
            if (!mData.ContainsKey(data.TurnID))
            {
                mData.Add(data.TurnID, data);                
            }
        }

        public TurnVarifyData GetDataByID(Int32 turnID)
        {
            TurnVarifyData data = null;
            // An unknown id returns null.
            mData.TryGetValue(turnID, out data);
            return data;
        }

        public int Count
        {
            get { return mData.Count; }
        }

        public void Reset()
        {
            // Every entry is recycled before the dictionary is cleared, so no pooled object is
            // dropped without being returned.
            foreach (KeyValuePair<Int32, TurnVarifyData> kvp in mData)
            {
                kvp.Value.Recycle();
            }
            mData.Clear();
        }

        public void RemoveDataByID(Int32 turnID)
        {
            TurnVarifyData data = null;
            // Removing an id that is not present does nothing.
            if (mData.TryGetValue(turnID, out data))
            {
                data.Recycle();
                mData.Remove(turnID);
            }
        }
    }
}
