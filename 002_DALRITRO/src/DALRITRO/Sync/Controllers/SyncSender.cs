/*
 * Builds outgoing network requests from local sync state and hands each one to the battle room
 * agent. It covers single-player input, batched input for the local player and its robot, per-turn
 * hash verification and debug game-state commands. Every request object comes from the shared data
 * cache, so its fields, list members included, may still hold values from an earlier send and are
 * overwritten or resized before sending. The verify and command requests need the local player
 * session to be set; otherwise they are dropped with an error log.
 */
namespace DALRITRO.Sync.Controllers
{
    using System.Collections.Generic;
    using DALRITRO.Sync.Data;
    using Assets.Target.Common.Controllers;
    using SC.Network;
    using com.chameleon.moba.entitys;
    using DALRITRO.Basic.Collections;
    using DALRITRO.Basic.FixNum;

    public class SyncSender : SyncLogicContextHolder
    {
        internal SyncSender( SyncLogicContext context )
            : base( context ) { }

        /// <summary>
        /// 发送客户端输入数据操作
        /// </summary>
        public void SendInputData( byte playerID, InputData data )
        {
            Req_Action reqAny = Context.DataCache.CreateOrReuse<Req_Action>();
            reqAny.setPlayerid( playerID );

            // A reused request may already hold an action, which is kept and has its fields
            // overwritten, so no new object is made per send.
            UserAction act = reqAny.getAct();
            if ( null == reqAny.getAct() )
            {
                act = new UserAction();
                reqAny.setAct( act );
            }
            act.setPlayerid( playerID );

            // When the payload is missing or of another type, the action keeps the button and
            // direction values it already held.
            GSGameInputPayload payload = data.Payload as GSGameInputPayload;
            if ( null != payload )
            {
                act.setButtonclickstate( payload.GetButtonStatesData() );

                // Each direction is packed into one int by the fixed-point helper, the inverse of
                // the decode the receiver uses.
                int enFace = FixHelper.EncodeNormalizedFixVec2( payload.FaceForward );
                act.setFaceforward( enFace );

                int enMove = FixHelper.EncodeNormalizedFixVec2( payload.MoveForward );
                act.setMoveforward( enMove );
            }

            BattleRoomAgent.singleton.sendRequest( reqAny );
        }

        public void SendInputData( PlayerSession self, SortedDataMap<byte, PlayerSession> sessions )
        {
            var receiver = new List<PlayerSession>();
            foreach ( var one in sessions )
            {
                var session = one.Value;
                // A session is sent only if it has an input object and the GatherInput flag and is
                // either Self or SelfRobot; all other sessions, such as allies or enemies, are
                // skipped.
                var gaher = session.Input != null && session.HasFlag( PlayerSession.Flag.GatherInput );
                var wanted = session.HasFlag( PlayerSession.Flag.Self ) || session.HasFlag( PlayerSession.Flag.SelfRobot );
                if ( gaher )
                {
                    if ( wanted )
                    {
                        receiver.Add( session );
                    }
                }
            }

            Req_Actions reqAct = Context.DataCache.CreateOrReuse<Req_Actions>();
            reqAct.setPlayerid( self.ID );

            var actList = reqAct.getActs();
            if ( null == actList )
            {
                actList = new List<UserAction>();
                reqAct.setActs( actList );
            }

            // Trims or grows the reused action list to exactly one entry per chosen session. For
            // example, a list of 3 left from the last send with 1 session now drops the last 2,
            // while 0 entries and 2 sessions add 2 new actions.
            if ( actList.Count > receiver.Count )
            {
                actList.RemoveRange( receiver.Count, actList.Count - receiver.Count );
            }
            else if ( actList.Count < receiver.Count )
            {
                int add = receiver.Count - actList.Count;
                for ( int i = 0; i < add; i++ )
                {
                    actList.Add( new UserAction() );
                }
            }

            // Actions are paired with sessions by index, so the action order follows the order in
            // which the sessions were iterated.
            for ( int i = 0; i < receiver.Count; i++ )
            {
                PlayerSession session = receiver[ i ];
                UserAction act = actList[ i ];

                act.setPlayerid( session.ID );

                GSGameInputPayload payload = session.Input.Payload as GSGameInputPayload;
                if ( null != payload )
                {
                    act.setButtonclickstate( payload.GetButtonStatesData() );

                    int enFace = FixHelper.EncodeNormalizedFixVec2( payload.FaceForward );
                    act.setFaceforward( enFace );

                    int enMove = FixHelper.EncodeNormalizedFixVec2( payload.MoveForward );
                    act.setMoveforward( enMove );
                }
            }

            BattleRoomAgent.singleton.sendRequest( reqAct );
        }

        /// <summary>
        /// 请求同步校验
        /// </summary>
        public void SendSyncVarifyData( TurnVarifyData varifyData, SyncLogicContext context, List<LogicObjectHash> logicObjHashDetails )
        {
            if ( null == Context.PlayerSessionMgr.Self )
            {
                SyncErrorLog( "current play id not set" );
                return;
            }

            Req_TurnSyncVarify req = Context.DataCache.CreateOrReuse<Req_TurnSyncVarify>();
            req.setId( Context.TurnFrameID );
            req.setPlayerid( Context.PlayerSessionMgr.Self.ID );
            req.setTurndatahash( varifyData.TurnDataHash );
            req.setLogichash( varifyData.SyncObjctHash );
            // The global hash is computed over the whole verify record and sent next to its two
            // separate hashes.
            req.setGlobalhash( varifyData.GetContentHashCode() );

            if ( null != logicObjHashDetails )
            {
                req.setLogicobjects( logicObjHashDetails );
            }

            BattleRoomAgent.singleton.sendRequest( req );
        }

        /// <summary>
        /// 发送指令
        /// </summary>
        public void RequestGameState( GMCommand cmd, string reason = "" )
        {
            if ( null == Context.PlayerSessionMgr.Self )
            {
                SyncErrorLog( "current play id not set" );
                return;
            }

            Req_GMCoommand req = Context.DataCache.CreateOrReuse<Req_GMCoommand>();
            req.setId( Context.TurnFrameID );
            req.setPlayerid( Context.PlayerSessionMgr.Self.ID );
            req.setCommand( cmd );
            req.setReason( reason );

            // The token is the request id times the player id, as decimal text; for example, frame
            // 120 and player 3 give "360".
            int token = req.getId() * req.getPlayerid();
            req.setToken( token.ToString() );

            BattleRoomAgent.singleton.sendRequest( req );
        }
    }
}
