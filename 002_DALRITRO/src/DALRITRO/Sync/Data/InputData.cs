/*
 * One player's input for a turn wraps a pooled, polymorphic payload that does all the reading,
 * writing, hashing and cloning, while the map keeps at most one input per player id in key order.
 * Both types recycle whatever they replace or clear, returning it to the pool, so a caller still
 * holding a replaced object holds a recycled one. The map's content hash is the XOR of its
 * entries' hashes, so entry order does not affect it.
 */
namespace DALRITRO.Sync.Data
{
    using System.Collections.Generic;
    using DALRITRO.Basic.Cache;
    using DALRITRO.Sync.Data.BattleLog;
    using UT_Basic.Collections;

    /// <summary>
    /// 输入数据
    /// </summary>
    public sealed class InputData : RecycableObject, BattleLogContext.IBattleLogEntity, IContentVarifiable
    {
        /// <summary>
        /// 负载数据读写器
        /// </summary>
        public abstract class AbsPayloadData : RecycableObject, BattleLogContext.IBattleLogEntity, IContentVarifiable, System.ICloneable
        {
            /// <summary>
            /// 读
            /// </summary>
            public abstract bool Read( BattleLogContext context );
            /// <summary>
            /// 写
            /// </summary>
            public abstract bool Write( BattleLogContext context );
            /// <summary>
            /// 内容相关的哈希值
            /// </summary>
            public abstract int GetContentHashCode();

            /// <summary>
            /// 克隆
            /// </summary>
            public abstract object Clone();
        }

        /// <summary>
        /// 空输入数据
        /// </summary>
        public static readonly InputData None = new InputData();

        /// <summary>
        /// 负载数据
        /// </summary>
        private AbsPayloadData mPayload;

        public InputData()
        {
        }

        /// <summary>
        /// 获取负载数据
        /// </summary>
        public AbsPayloadData Payload
        {
            get { return mPayload; }
            set
            {
                // Assigning the same payload does nothing; assigning a different one recycles the
                // old payload first, so the setter owns the previous one.
                if ( mPayload != value )
                {
                    if ( null != mPayload )
                    {
                        mPayload.Recycle();
                    }
                    mPayload = value;
                }
            }
        }

        /// <summary>
        /// 玩家ID
        /// </summary>
        public byte PlayerID { get; internal set; }

        /// <summary>
        /// 重置
        /// </summary>
        public override void Reset()
        {
            if ( null != this.Payload )
            {
                this.Payload.Recycle();
                this.Payload = null;
            }
        }

        /// <summary>
        /// 拷贝数据到target
        /// </summary>
        public void CopyTo( InputData target )
        {
            // Clones the payload object rather than sharing it, and the target's old payload is
            // recycled.
            target.Payload = null == this.Payload ? null : (AbsPayloadData)this.Payload.Clone();
            // The player id is copied along with the cloned payload, so the target describes the
            // same player.
            target.PlayerID = this.PlayerID;
        }

        public bool Write( BattleLogContext context )
        {
            bool result = true;

            // Only the payload is written; the player id is not part of this record, and with no
            // payload nothing is written.
            if ( null != Payload )
            {
                result &= Payload.Write( context );
                if ( !result )
                {
                    return result;
                }
            }

            return result;
        }

        public bool Read( BattleLogContext context )
        {
            bool result = true;

            // Reading fills an existing payload, so one must be assigned before Read; without it
            // nothing is consumed and the call still returns true.
            if ( null != Payload )
            {
                result &= Payload.Read( context );
                if ( !result ) return result;
            }

            return result;
        }

        public int GetContentHashCode()
        {
            // An input without a payload hashes to 0.
            int retValue = 0;

            //xor最便宜
            if ( null != Payload )
            {
                retValue ^= Payload.GetContentHashCode();
            }

            return retValue;
        }

    }//end InputData

    /// <summary>
    /// A sorted dictionary from player id to input, enumerated in ascending id order.
    /// </summary>
    public sealed class InputDataMap : System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<byte, InputData>>
    {
        /// <summary>
        /// 数据项
        /// </summary>
        private SortedDictionary<byte, InputData> mData;

        public InputDataMap()
        {
            mData = new SortedDictionary<byte, InputData>();
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="data"></param>
        public void AddData( InputData data )
        {
            InputData old = null;
            // A previous input under the same player id is recycled and replaced, so each id keeps
            // one entry.
            if ( mData.TryGetValue( data.PlayerID, out old ) )
            {
                old.Recycle();
                mData.Remove( data.PlayerID );
            }

            mData.Add( data.PlayerID, data );
        }

        /// <summary>
        /// 根据对象ID获取数据
        /// </summary>
        public InputData EnsureGetDataByID( DALRITRO.Basic.Cache.ObjectCache cache, byte playerID )
        {
            InputData data = null;
            if ( !mData.TryGetValue( playerID, out data ) )
            {
                // A missing entry is created from the pool with its id set and then added, so this
                // call never returns null, unlike GetDataByID.
                data = cache.CreateOrReuse<InputData>();
                data.PlayerID = playerID;

                AddData( data );
            }
            return data;
        }

        /// <summary>
        /// 根据对象ID获取数据
        /// </summary>
        public InputData GetDataByID( byte playerID )
        {
            InputData data = null;
            // Returns null when the player has no entry.
            mData.TryGetValue( playerID, out data );
            return data;
        }

        /// <summary>
        /// 遍历数据
        /// </summary>
        public void Foreach( System.Action<byte, InputData> action )
        {
            foreach ( KeyValuePair<byte, InputData> kv in mData )
            {
                action.Invoke( kv.Key, kv.Value );
            }
        }

        /// <summary>
        /// 清空所有数据
        /// </summary>
        public void Clear()
        {
            // Every entry is recycled before the dictionary is emptied, so inputs obtained earlier
            // are back in the pool after Clear.
            foreach ( var kv in mData )
            {
                kv.Value.Recycle();
            }
            mData.Clear();
        }

        public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<byte, InputData>> GetEnumerator()
        {
            return mData.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return mData.GetEnumerator();
        }

        /// <summary>
        /// 数量
        /// </summary>
        public int Count { get { return mData.Count; } }

        public int GetContentHashCode()
        {
            int retValue = 0;
            foreach ( var kv in mData )
            {
                // XOR combines the entries regardless of order; for example, hashes 5 and 3 give
                // 6.
                retValue ^= kv.Value.GetContentHashCode();
            }
            return retValue;
        }

    }//end InputDataMap
}
