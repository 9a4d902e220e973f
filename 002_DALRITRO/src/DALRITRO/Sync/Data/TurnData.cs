/*
 * Pooled record of one synchronized turn: the turn id, the logic frame id of the next turn, a
 * random seed, and a map of inputs keyed by byte id. Write and Read move it through the battle log
 * in a fixed order: next-turn frame id (Int16), seed (Int32), input count (Int16), then for each
 * input a byte key followed by that input's own data. Read fills the existing map rather than a
 * new one. GetContentHashCode combines every field with the map's content hash so two turns can be
 * compared.
 */
using System;
using System.Collections.Generic;

using DALRITRO.Sync;
using DALRITRO.Sync.Action;
using DALRITRO.Basic.Serializor;
using DALRITRO.Basic.Cache;
using DALRITRO.Basic.Logging;
using DALRITRO.Basic.FixNum;

namespace DALRITRO.Sync.Data
{
	public sealed class TurnData : RecycableObject, BattleLog.BattleLogContext.IBattleLogEntity, IContentVarifiable
	{
        #region Init Variable
        /// <summary>
        /// Included in the content hash but neither written nor read, so it must be set separately.
        /// </summary>
        private Int16 mTurnID;
        private Int16 mNextTurnLogicFrameID;
        private Int32 mRandSeed;
        private InputDataMap mInputDataMap;
        #endregion
        public TurnData()
        {
            mInputDataMap = new InputDataMap();
        }

        #region Get
        public Int16 TurnID
        {
            get { return mTurnID; }
            set { mTurnID = value; }
        }

        public Int16 NextTurnLogicFrameID
        {
            get { return mNextTurnLogicFrameID; }
            set { mNextTurnLogicFrameID = value; }
        }

        public Int32 RandomSeed
        {
            get { return mRandSeed; }
            set { mRandSeed = value; }
        }

        public InputDataMap Inputs
        {
            get { return mInputDataMap; }
        }
        #endregion

        /// <summary>
        /// The base call returns the object to its pool, and clearing the inputs keeps a reused
        /// instance from carrying old entries. Reset clears only the inputs and keeps ids and seed.
        /// </summary>
        public override void Recycle()
        {
            base.Recycle();
            Inputs.Clear();
        }

        public override void Reset()
        {
            Inputs.Clear();
        }

        public bool Write(BattleLog.BattleLogContext context)
        {
            bool isOk = true;

            // Each header write is checked and the method returns false at the first failure. The
            // order must match Read.
            isOk &= context.IO.WriteInt16(mNextTurnLogicFrameID);
            if (!isOk)
            {
                return isOk;
            }

            isOk &= context.IO.WriteInt32(mRandSeed);
            if (!isOk)
            {
                return isOk;
            }

            // Keys are bytes, so there are at most 256 entries, which fits in Int16.
            Int16 inputDataCount = (Int16)mInputDataMap.Count;
            isOk &= context.IO.WriteInt16(inputDataCount);
            if (!isOk)
            {
                return isOk;
            }

            // Inside this loop a failure does not stop later writes, but &= keeps the result
            // false.
            foreach (KeyValuePair<Byte, InputData> kvp in mInputDataMap)
            {
                isOk &= context.IO.WriteByte(kvp.Key);
                isOk &= kvp.Value.Write(context);
            }
            return isOk;
        }

        public bool Read(BattleLog.BattleLogContext context)
        {
            bool isOk = true;

            isOk &= context.IO.ReadInt16(out mNextTurnLogicFrameID);
            if (!isOk)
            {
                return isOk;
            }

            isOk &= context.IO.ReadInt32(out mRandSeed);
            if (!isOk)
            {
                return isOk;
            }

            Int16 inputDataCount = 0;
            isOk &= context.IO.ReadInt16(out inputDataCount);
            if (!isOk)
            {
                return isOk;
            }

            // The loop breaks on the first failed read. Entries read before that stay in the map.
            for (int i = 0; i < inputDataCount; i++)
            {
                Byte inputDataKey = 0;
                isOk &= context.IO.ReadByte(out inputDataKey);
                if (!isOk)
                {
                    break;
                }

                // The entry for the key comes from the map using the context's cache. A payload is
                // created only when none exists and a creator is supplied.
                InputData inputData = mInputDataMap.EnsureGetDataByID(context.Cache, inputDataKey);
                if (inputData.Payload == null && context.PayloadCreator != null)
                {
                    inputData.Payload = context.PayloadCreator();
                }
                isOk &= inputData.Read(context);
                if (!isOk)
                {
                    break;
                }
            }
            return isOk;
        }

        public int GetContentHashCode()
        {
            Int32 hashCode = 0;
            // Int16 fields are widened before XOR. Equal values cancel: turn id 3 and frame id 3
            // together contribute 0, and swapping the two gives the same hash.
            hashCode = hashCode ^ mTurnID;
            hashCode = hashCode ^ mNextTurnLogicFrameID;
            hashCode = hashCode ^ mRandSeed;
            hashCode = hashCode ^ mInputDataMap.GetContentHashCode();
            return hashCode;
        }
    }
}
