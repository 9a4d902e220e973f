/*
 * Turns server messages into local sync state. Each turn message becomes a pooled TurnData with
 * one input entry per acting player, and that TurnData is handed to the turn data manager. A
 * hash-mismatch message is only logged, and under debug toggles it is answered with a game-over
 * command through the sender.
 */
namespace DALRITRO.Sync.Controllers
{
    using DALRITRO.Sync.Data;
    using Assets.Target.Common.Controllers;
    using com.chameleon.moba.entitys;
    using DALRITRO.Basic.FixNum;
    using Assets.Target.Common.Tools;
    using UT_Utility;

    public class SyncReceiver : SyncLogicContextHolder
    {
        internal SyncReceiver( SyncLogicContext context )
            : base( context ) { }

        /// <summary>
        /// 收到战斗帧结果
        /// </summary>
        public void Receive_s2c_turn( s2c_turn data )
        {
            // This is a pooled instance from the shared cache; the casts to short keep only the
            // low 16 bits of larger id or frame values.
            TurnData turnData = Context.DataCache.CreateOrReuse<TurnData>();
            turnData.TurnID = ( short )data.getId();
            turnData.NextTurnLogicFrameID = ( short )data.getFrame();

            {//inputs
                foreach ( UserAction act in data.getAct() )
                {
                    InputData input = turnData.Inputs.EnsureGetDataByID( Context.DataCache, ( byte )act.getPlayerid() );
                    // A reused InputData may already carry a payload, which is then overwritten in
                    // place; a payload of another type is left untouched.
                    if ( null == input.Payload )
                    {
                        input.Payload = Context.DataCache.CreateOrReuse<GSGameInputPayload>();
                    }
                    GSGameInputPayload payload = ( input.Payload as GSGameInputPayload );
                    if ( null != payload )
                    {
                        payload.SetButtonStatesData( act.getButtonclickstate() );
                        payload.MoveForward = FixHelper.DecodeNormalizedFixVec2( act.getMoveforward() );
                        payload.FaceForward = FixHelper.DecodeNormalizedFixVec2( act.getFaceforward() );
                    }
                }
            }

            Context.TurnDataMgr.AddData( turnData );
        }

        /// <summary>
        /// S2C_HASH校验失败
        /// </summary>
        public void Receive_s2c_hashError( s2c_hashError data )
        {
            if ( DebugToggles.CheckSyncFail )
            {
                SyncErrorLog( "OnReceive_s2c_hashError:{0}", data.dump() );

                // Both debug toggles must be on before the game-over command is sent.
                if ( DebugToggles.SyncVarifyLocalDebug )
                {
                    Context.Sender.RequestGameState( GMCommand.Over, "OnReceive_s2c_hashError" );
                }
            }
        }
    }
}
