/*
 * Fixed header of a battle log file. It carries the format magic and version, a bit set choosing
 * which per-turn checks follow each turn record, the running CRC value and the number of turns.
 * The writer writes it when opening and again at the end with final values, and the reader reads
 * it first and checks the format before reading anything after it. Read and Write use the same
 * field order: magic, version, extra flags, CRC, turn count.
 */
namespace DALRITRO.Sync.Data.BattleLog
{
    using System;
    using System.Text;
    using Assets.Target.Common.Tools;

    /// <summary>
    /// 战斗日志文件头
    /// </summary>
    public class BattleLogHeader : BattleLogContext.IBattleLogEntity
    {
        /// <summary>
        /// 回合额外数据开关(任意组合)
        /// </summary>
        public enum TurnExtra : byte
        {
            /// <summary>
            /// Values are single bits, so they combine; for example, DataHash | CRC32 is 5 and adds
            /// two int fields after every turn.
            /// </summary>
            None = 0,
            /// <summary>
            /// 回合输入数据的校验码(战斗中即时计算的)
            /// </summary>
            DataHash = 1,
            /// <summary>
            /// 逻辑对象的校校验码(战斗中实时计算的)
            /// </summary>
            SyncHash = 2,
            /// <summary>
            /// 根据此回合数据的内容计算的CRC32校验和
            /// </summary>
            CRC32 = 4,

            /// <summary>
            /// 全部
            /// </summary>
            All = 0xff,
        }

        /// <summary>
        /// 魔数
        /// </summary>
        private int mMagicNum = BattleLogStorage.Spec.MAGIC_BINARY_FORMAT;
        /// <summary>
        /// 版本
        /// </summary>
        private byte mVersion = BattleLogStorage.Spec.VERSION;
        /// <summary>
        /// 回合额外数据开关
        /// </summary>
        private TurnExtra mTurnExtra;
        /// <summary>
        /// 记录的回合总数
        /// </summary>
        private short mTurnCount;
        /// <summary>
        /// 数据校验码(各回合的数据和回合数计算的CRC32校验码)
        /// </summary>
        private int mCRC32 = BattleLogStorage.Spec.CRC_SALT;

        public BattleLogHeader()
        {
        }

        /// <summary>
        /// 魔数（该常量，决定了应该存储的格式）
        /// </summary>
        public int MagicNum { get { return mMagicNum; } internal set { mMagicNum = value; } }
        /// <summary>
        /// 魔数（字符形式）
        /// </summary>
        public string MagicStr
        {
            get
            {
                // These are the magic's bytes in the machine's byte order, decoded as UTF-8 text
                // for display only.
                var magicBytes = BitConverter.GetBytes( mMagicNum );
                return Encoding.UTF8.GetString( magicBytes );
            }
        }
        /// <summary>
        /// 格式的二进制版本号
        /// </summary>
        public byte Version { get { return mVersion; } internal set { mVersion = value; } }
        /// <summary>
        /// 额外字段的可选项
        /// </summary>
        public TurnExtra Extra { get { return mTurnExtra; } set { mTurnExtra = value; } }
        /// <summary>
        /// CRC32校验码
        /// </summary>
        public int CRC32 { get { return mCRC32; } internal set { mCRC32 = value; } }
        /// <summary>
        /// 记录的回合总数
        /// </summary>
        public short TurnCount { get { return mTurnCount; } set { mTurnCount = value; } }

        /// <summary>
        /// 验证格式有效性
        /// </summary>
        public bool InvalidateFormat()
        {
            // Returns true when both the magic and the version equal the current constants, so the
            // reader rejects a file of any other version even if it is otherwise intact.
            return this.MagicNum == BattleLogStorage.Spec.MAGIC_BINARY_FORMAT && this.Version == BattleLogStorage.Spec.VERSION;
        }

        /// <summary>
        /// 验证数据有效性（此方法执行耗时，在将头部记录写开头之前使用）
        /// </summary>
        public bool InvalidateContent( short turnCount, int crc32 )
        {
            // True only when both the turn count and the accumulated CRC equal the values given;
            // the reader passes its last turn id plus one and its own running CRC.
            return this.TurnCount == turnCount && this.CRC32 == crc32;
        }

        public bool Read( BattleLogContext context )
        {
            bool result = true;

            // Each step stops at the first failed read, and later fields keep their earlier
            // values.
            result &= context.IO.ReadInt32( out mMagicNum ); if ( !result ) return result;
            result &= context.IO.ReadByte( out mVersion ); if ( !result ) return result;

            byte extra = 0;
            result &= context.IO.ReadByte( out extra ); if ( !result ) return result;
            // The byte is cast without checks, so unknown bits are kept and are only tested
            // through HasFlag.
            this.mTurnExtra = ( TurnExtra )extra;

            result &= context.IO.ReadInt32( out mCRC32 ); if ( !result ) return result;
            result &= context.IO.ReadInt16( out mTurnCount ); if ( !result ) return result;

            return result;
        }

        public bool Write( BattleLogContext context )
        {
            bool result = true;

            // Field widths here must match Read exactly, because the writer later seeks back to
            // offset 0 and overwrites this block in place.
            result &= context.IO.WriteInt32( mMagicNum ); if ( !result ) return result;
            result &= context.IO.WriteByte( mVersion ); if ( !result ) return result;
            result &= context.IO.WriteByte( ( byte )mTurnExtra ); if ( !result ) return result;

            result &= context.IO.WriteInt32( mCRC32 ); if ( !result ) return result;
            result &= context.IO.WriteInt16( mTurnCount ); if ( !result ) return result;

            return result;
        }

    }
}
