namespace DALRITRO.Sync.Data
{
    using System;
    using DALRITRO.Sync.Data.BattleLog;

    /// <summary>
    /// 玩家会话（比PlayerInfo，完整表述了身份属性）
    /// </summary>
    public class PlayerSession : BattleLogContext.IBattleLogEntity
    {
        /// <summary>
        /// 玩家信息标志
        /// </summary>
        [System.Flags]
        public enum Flag
        {
            /// <summary>
            /// 无标志位
            /// </summary>
            None = 0,
            /// <summary>
            /// 用户可创建输入时有效
            /// </summary>
            GatherInput = 1,
            /// <summary>
            /// 是自己
            /// </summary>
            Self = 2,
            /// <summary>
            /// 是托管自己
            /// </summary>
            SelfRobot = 4,
            /// <summary>
            /// 是友军
            /// </summary>
            Ally = 8,
            /// <summary>
            /// 是敌人
            /// </summary>
            Enemy = 16,
        }

        private byte mID;
        private byte mFaction;
        /// <summary>
        /// Each field is one byte in the log; values above 255 cannot be stored.
        /// </summary>
        private byte mProfession;
        private string mDisplayName;

        /// <summary>
        /// The flags are saved as a single byte, so any flag added above bit 7 would be lost in the
        /// log.
        /// </summary>
        public Flag mFlag;
        /// <summary>
        /// 使用此玩家ID生成输入
        /// </summary>
        private InputData mInputData = new InputData();

        public PlayerSession()
        {
        }

        /// <summary>
        /// 玩家操作输入数据
        /// </summary>
        public InputData Input { get { return mInputData; } }

        /// <summary>
        /// 玩家ID
        /// </summary>
        public byte ID
        {
            get { return mID; }
            set
            {
                mID = value;
                // Keeps the input's player id the same as the session id; only this setter does
                // that.
                mInputData.PlayerID = mID;
            }
        }
        /// <summary>
        /// 玩家显示名
        /// </summary>
        public string DisplayName { get { return mDisplayName; } set { mDisplayName = value; } }
        /// <summary>
        /// 派系
        /// </summary>
        public byte Faction { get { return mFaction; } set { mFaction = value; } }
        /// <summary>
        /// 职业ID
        /// </summary>
        public byte Profession { get { return mProfession; } set { mProfession = value; } }
        /// <summary>
        /// Where the role starts, logged so that a replay places it there again.
        /// </summary>
        public DALRITRO.Basic.FixNum.FixVec2 SpawnPosition { get; set; }

        /// <summary>
        /// 检视 游戏哪怕标志位存在
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public bool HasFlag( Flag flag )
        {
            return mFlag.HasFlag( flag );
        }

        /// <summary>
        /// 添加游戏标志位
        /// </summary>
        /// <param name="flag"></param>
        public void AddFlag( Flag flag )
        {
            this.mFlag |= flag;
        }

        /// <summary>
        /// 清除游戏标志位
        /// </summary>
        /// <param name="flag"></param>
        public void ClearFlag( Flag flag )
        {
            this.mFlag = this.mFlag & ~flag;
        }

        /// <summary>
        /// 读数据
        /// </summary>
        public bool Read( BattleLogContext context )
        {
            bool result = true;

            // The layout is flag byte, faction, profession, the UTF-8 name, then the raw spawn x
            // and y; Write must use the same order.
            byte flag = 0; result &= context.IO.ReadByte( out flag ); if ( !result ) return result;//flag
            if ( result ) mFlag = ( Flag )flag;

            result &= context.IO.ReadByte( out mFaction ); if ( !result ) return result;
            result &= context.IO.ReadByte( out mProfession ); if ( !result ) return result;
            result &= context.IO.ReadUtf8String( out mDisplayName ); if ( !result ) return result;
            int x = 0, y = 0; result &= context.IO.ReadInt32( out x ) && context.IO.ReadInt32( out y ); if ( !result ) return result;
            SpawnPosition = new DALRITRO.Basic.FixNum.FixVec2( new DALRITRO.Basic.FixNum.Fix( x ), new DALRITRO.Basic.FixNum.Fix( y ) );

            return result;
        }

        /// <summary>
        /// 写数据
        /// </summary>
        public bool Write( BattleLogContext context )
        {
            bool result = true;

            // The id is not part of this layout; the writer writes it in front, and the reader
            // reads it before calling Read.
            result &= context.IO.WriteByte( ( byte )this.mFlag ); if ( !result ) return result;

            result &= context.IO.WriteByte( mFaction ); if ( !result ) return result;
            result &= context.IO.WriteByte( mProfession ); if ( !result ) return result;
            result &= context.IO.WriteUtf8String( mDisplayName ); if ( !result ) return result;
            result &= context.IO.WriteInt32( SpawnPosition.x.Raw ) && context.IO.WriteInt32( SpawnPosition.y.Raw ); if ( !result ) return result;

            return result;
        }

    }
}
