/*
 * Replays a battle log file. Begin opens it by token, reads the header and the player list, and
 * rejects a wrong format or an empty player list. ReadThenFill then reads one turn per call into
 * caller-owned TurnData and TurnVarifyData, and End compares the header's turn count and CRC with
 * what was read before it closes the file. A payload creator must be assigned before Begin. Each
 * turn's stored hashes are folded into a running CRC the same way the writer built it, so the
 * optional per-turn checks and the final header check can expose a mismatch, which is only logged.
 */
namespace DALRITRO.Sync.Data.BattleLog
{
    using System;
    using System.Collections.Generic;
    using DALRITRO.Basic.Cache;
    using Assets.Target.Common.Tools;
    using UT_Utility;

    public sealed class BattleLogReader : BattleLogContext
    {
        /// <summary>
        /// Id of the last turn read. End assumes ids start at 0 and rise by one, so it expects this
        /// value plus one to equal the turn count.
        /// </summary>
        private short mLastTurnID;
        private List<PlayerSession> mSessions = null;
        /// <summary>
        /// Starts from the same salt as the writer's header CRC, so both sides accumulate identical
        /// values.
        /// </summary>
        private int mCRC32 = BattleLogStorage.Spec.CRC_SALT;

        internal BattleLogReader( ObjectCache cache )
            : base( cache )
        {
            mSessions = new List<PlayerSession>();
        }

        private void Log( string format, params object[] para )
        {
            if ( !DebugToggles.BattleLogReplayerLogEnabled )
            {
                return;
            }
            TDebug.Log( "<color=#00FF00>BattleLogReader:{0}</color>", string.Format( format, para ) );
        }

        public int CRC32 { get { return mCRC32; } }

        /// <summary>
        /// 所有玩家
        /// </summary>
        public List<PlayerSession> Sesssions { get { return mSessions; } }

        /// <summary>
        /// 读头
        /// </summary>
        private bool readHeader()
        {
            if ( !IO.IsStreamReadly )
            {
                return false;
            }

            bool result = true;

            //从头开始
            result &= IO.Seek( 0, System.IO.SeekOrigin.Begin );
            if ( !result ) return result;

            //读取头部数据
            result &= Header.Read( this );
            if ( !result ) return result;

            return result;
        }

        /// <summary>
        /// 读玩家信息
        /// </summary>
        private bool readPlayerInfo()
        {
            if ( !IO.IsStreamReadly )
            {
                return false;
            }

            bool result = true;

            mSessions.Clear();
            // The player count is a single byte, matching the writer's cast.
            byte count = 0; result &= IO.ReadByte( out count ); if ( !result ) return result;

            for ( int i = 0; i < count; i++ )//读取各玩家
            {
                // On a failed read the loop stops and false is returned, but sessions already read
                // stay in the list.
                byte idx = 0; result &= IO.ReadByte( out idx ); if ( !result ) break;

                PlayerSession session = new PlayerSession();
                // Setting ID also sets the player id of the session's input.
                session.ID = idx;
                result &= session.Read( this );
                if ( !result ) break;
                
                if ( result )
                {
                    mSessions.Add( session );
                }
            }

            return result;
        }

        /// <summary>
        /// 读
        /// </summary>
        /// <param name="turnData"></param>
        /// <param name="turnVarifyData"></param>
        /// <returns></returns>
        public bool ReadThenFill( TurnData turnData, TurnVarifyData turnVarifyData )
        {
            if ( !IO.IsStreamReadly )
            {
                return false;
            }

            bool result = true;
            short turnID = 0;

            try
            {
                // Field order must mirror BattleLogWriter.Append: turn id, turn data, verify data,
                // then only the optional checks enabled in the header.
                result &= IO.ReadInt16( out turnID ); if ( !result ) return result;//读取ID
                turnData.TurnID = turnID;
                turnVarifyData.TurnID = turnID;

                result &= turnData.Read( this ); if ( !result ) return result;
                Log( "turnData.Inputs.Count:{0}", turnData.Inputs.Count );
                Log( "turnData.NextTurnLogicFrameID:{0}", turnData.NextTurnLogicFrameID );
                Log( "turnData.RandomSeed:{0}", turnData.RandomSeed );

                result &= turnVarifyData.Read( this ); if ( !result ) return result;//读取校验码
                Log( "turnVarifyData.TurnDataHash:{0}", turnVarifyData.TurnDataHash );
                Log( "turnVarifyData.SyncObjctHash:{0}", turnVarifyData.SyncObjctHash );

                // Both stored hashes are XORed into the running CRC; for example, salt S with
                // hashes a and b gives S^a^b after this turn.
                mCRC32 ^= ( turnVarifyData.TurnDataHash );
                mCRC32 ^= ( turnVarifyData.SyncObjctHash );
                //从流中提取非CRC32的数据校验值（自身的数据与引用的是会话）
                if ( Header.Extra.HasFlag( BattleLogHeader.TurnExtra.DataHash ) )
                {
                    // The stored hash is compared with the one just read; a mismatch is logged,
                    // but the read still succeeds.
                    int turnDataHash = 0; result &= IO.ReadInt32( out turnDataHash ); if ( !result ) return result;
                    if ( turnDataHash != turnVarifyData.TurnDataHash )
                    {
                        UT_Utility.TDebug.LogError( "ReadThenFill[{0}] data hash check failed", turnData.TurnID );
                    }
                }
                //从流中提取非CRC32的同步校验值（自身的数据与引用的是会话）
                if ( Header.Extra.HasFlag( BattleLogHeader.TurnExtra.SyncHash ) )
                {
                    int turnSyncHash = 0; result &= IO.ReadInt32( out turnSyncHash ); if ( !result ) return result;
                    if ( turnSyncHash != turnVarifyData.SyncObjctHash )
                    {
                        UT_Utility.TDebug.LogError( "ReadThenFill[{0}] sync hash check failed", turnData.TurnID );
                    }
                }
                //从流中提取CRC32的同步校验值（自身的数据与引用的是会话）
                if ( Header.Extra.HasFlag( BattleLogHeader.TurnExtra.CRC32 ) )
                {
                    int turnCRC32 = 0; result &= IO.ReadInt32( out turnCRC32 ); if ( !result ) return result;
                    // The stored value is the writer's CRC after this turn, so it must equal the
                    // running CRC including this turn's hashes.
                    if ( turnCRC32 != mCRC32 )
                    {
                        UT_Utility.TDebug.LogError( "ReadThenFill[{0}] crc32 check failed", turnData.TurnID );
                    }
                }

                mLastTurnID = turnData.TurnID;

                return result;
            }
            finally
            {
                // Runs on every exit, early returns included, and logs the outcome when replay
                // logging is on.
                Log( "Read turn:{0} TH[{1}] VH[{2}]=> {3}", turnData.TurnID,
                  turnVarifyData.TurnDataHash, turnVarifyData.SyncObjctHash, result );
            }
        }

        /// <summary>
        /// 动作开始：
        /// 		1. 打开日志器
        /// </summary>
        public bool Begin( string token )
        {
            bool result = true;

            // Begin refuses to open the file until a payload creator has been assigned.
            result &= ( null != base.PayloadCreator );
            if ( !result )
            {
                UT_Utility.TDebug.LogError( "Should specify PayloadCreator first" );
                return result;
            }

            result &= IO.TryOpen( token, false );
            if ( !result ) return result;

            result &= readHeader();
            if ( !result ) return result;
            // Even when the header reads successfully, a different magic or version still makes
            // Begin fail.
            if ( !Header.InvalidateFormat() ) return false;

            result &= readPlayerInfo();
            if ( !result ) return result;
            if ( mSessions.Count < 1 ) return false;

            return result;
        }

        /// <summary>
        /// 动作结束：
        ///		1. 关闭日志器
        /// </summary>
        public bool End()
        {
            // The content check is only logged and does not change the return value; for example,
            // a last turn of 9 expects a turn count of 10.
            if ( !Header.InvalidateContent( ( short )( mLastTurnID + 1 ), mCRC32 ) )
            {
                UT_Utility.TDebug.LogError( "Battle log reader content invalidate failed!" );
            }

            if ( !IO.IsStreamReadly ) return false;

            bool result = true;
            result &= IO.TryClose(); if ( !result ) return result;

            return result;
        }

    }
}
