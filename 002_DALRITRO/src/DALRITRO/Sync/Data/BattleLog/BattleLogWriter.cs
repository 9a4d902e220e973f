/*
 * Records a battle log. Begin opens the file by token for writing and lays down a provisional
 * header followed by the player list. Append adds one turn per call, and End flushes, rewrites the
 * header at the start with the final turn count and CRC, and closes the file. Each turn folds its
 * two verify hashes into the header CRC, starting from the salt. When the header's extra flags ask
 * for them, the hashes and the running CRC after each turn are also stored; the reader repeats the
 * same steps in the same order.
 */
namespace DALRITRO.Sync.Data.BattleLog
{
    using System.Collections.Generic;
    using DALRITRO.Basic.Cache;
    using Assets.Target.Common.Tools;
    using UT_Utility;

    public sealed class BattleLogWriter : BattleLogContext
    {
        /// <summary>
        /// 玩家信息
        /// </summary>
        private List<PlayerSession> mSessions = null;

        internal BattleLogWriter( ObjectCache cache )
            : base( cache )
        {
        }

        private void Log( string format, params object[] para )
        {
            if ( !DebugToggles.BattleLogRecorderLogEnabled )
            {
                return;
            }
            TDebug.Log( "<color=#00FF00>BattleLogWriter:{0}</color>", string.Format( format, para ) );
        }

        /// <summary>
        /// 头部写入
        /// </summary>
        private bool writeHeader()
        {
            if ( !IO.IsStreamReadly )
            {
                return false;
            }

            bool result = true;

            //转到头部以写入头部信息
            result &= IO.Seek( 0, System.IO.SeekOrigin.Begin );
            if ( !result ) return result;

            //将头部数据写入编码缓冲区
            result &= Header.Write( this );
            if ( !result ) return result;

            return result;
        }

        /// <summary>
        /// 写入玩家信息
        /// </summary>
        private bool writePlayerInfo()
        {
            if ( !IO.IsStreamReadly )
            {
                return false;
            }

            bool result = true;

            // The count is stored in one byte, matching the reader's single-byte count.
            result &= IO.WriteByte( ( byte )mSessions.Count );//写入玩家数量
            if ( !result ) return result;

            foreach ( PlayerSession session in mSessions )
            {
                byte idx = session.ID;
                // Each player is its id byte followed by the session's own fields, in the order
                // the reader expects.
                result &= IO.WriteByte( idx );//写入玩家编号
                if ( !result )
                {
                    break;
                }
                result &= session.Write( this );
                if ( !result )
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// 动作开始：
        /// 		1. 打开日志器
        /// </summary>
        public bool Begin( string token, List<PlayerSession> sessions )
        {
            mSessions = sessions;

            bool result = true;

            result &= IO.TryOpen( token, true );
            if ( !result ) return result;

            // The header written here still has a turn count of 0 and the salt as its CRC; End
            // writes the final values over it.
            result &= writeHeader();
            if ( !result ) return result;

            // An empty list makes Begin return false, but because &= does not short-circuit, the
            // player block with a zero count is still written.
            result &= ( mSessions.Count > 0 );
            result &= writePlayerInfo();
            if ( !result ) return result;

            return result;
        }

        /// <summary>
        /// 添加一个TurnData
        /// </summary>
        public bool Append( TurnData turnData, TurnVarifyData turnVarifyData )
        {
            if ( !IO.IsStreamReadly )
            {
                return false;
            }

            // Turn data and verify data must describe the same turn; on a mismatch nothing is
            // written.
            if ( turnData.TurnID != turnVarifyData.TurnID )
            {
                UT_Utility.TDebug.LogError( "BattleLogWriter.Append with incorrect turn and varify" );
                return false;
            }

            bool result = true;

            try
            {
                result &= IO.WriteInt16( turnData.TurnID ); if ( !result ) return result;//将ID写入缓存

                result &= turnData.Write( this ); if ( !result ) return result;//将TurnData写入缓存
                int turnDataHash = turnData.GetContentHashCode();
                Log( "turnData.Inputs.Count:{0}", turnData.Inputs.Count );
                Log( "turnData.NextTurnLogicFrameID:{0}", turnData.NextTurnLogicFrameID );
                Log( "turnData.RandomSeed:{0}", turnData.RandomSeed );

                // The data hash is folded in before the verify record is written and the sync hash
                // after it; both happen before the optional CRC field, so the stored CRC already
                // includes this turn.
                Header.CRC32 ^= ( turnVarifyData.TurnDataHash );
                result &= turnVarifyData.Write( this );
                if ( !result ) return result;//将校验码写入缓存
                Log( "turnVarifyData.TurnDataHash:{0}", turnVarifyData.TurnDataHash );
                Log( "turnVarifyData.SyncObjctHash:{0}", turnVarifyData.SyncObjctHash );

                Header.CRC32 ^= ( turnVarifyData.SyncObjctHash );

                //写回并累积非CRC32的数据校验值（自身的数据与引用的是会话）
                if ( Header.Extra.HasFlag( BattleLogHeader.TurnExtra.DataHash ) )
                {
                    // Optional fields follow in a fixed order of data hash, sync hash, CRC, each
                    // written only when its flag is set.
                    result &= IO.WriteInt32( turnVarifyData.TurnDataHash ); if ( !result ) return result;
                }
                //写回并累积非CRC32的同步校验值（自身的数据与引用的是会话）
                if ( Header.Extra.HasFlag( BattleLogHeader.TurnExtra.SyncHash ) )
                {
                    result &= IO.WriteInt32( turnVarifyData.SyncObjctHash ); if ( !result ) return result;
                }
                //写回CRC32的同步校验值（自身的数据与引用的是会话）
                if ( Header.Extra.HasFlag( BattleLogHeader.TurnExtra.CRC32 ) )
                {
                    result &= IO.WriteInt32( Header.CRC32 ); if ( !result ) return result;
                }

                // The turn is counted only after it and its optional fields have all been written.
                Header.TurnCount += 1;//回合计数加1

                result &= IO.Flush(); if ( !result ) return result;

                //自动覆写开了的话，在写入的位置不发生变化的情况下写入头文件
                if ( AutoRewriteHeader )
                {
                    long pos = 0;
                    if ( 0 != pos )
                    {
                        result &= IO.GetPosition( out pos ); if ( !result ) return result;
                        result &= writeHeader();
                        result &= IO.Seek( ( int )pos );
                    }
                }

                return result;
            }
            finally
            {
                // Runs on every exit path and logs the result when recorder logging is on.
                Log( "Write turn:{0} TH[{1}] VH[{2}]=> {3}", turnData.TurnID,
                   turnVarifyData.TurnDataHash, turnVarifyData.SyncObjctHash, result );
            }
        }

        /// <summary>
        /// 动作结束：
        ///		1. 关闭日志器
        /// </summary>
        public bool End()
        {
            if ( !IO.IsStreamReadly ) return false;

            bool result = true;

            result &= IO.Flush();
            if ( !result ) return result;

            // Rewrites the header with the final TurnCount and CRC, which the reader's End
            // compares against its own totals.
            result &= writeHeader();
            if ( !result ) return result;
            result &= IO.TryClose();
            if ( !result ) return result;

            return result;
        }
    }
}
