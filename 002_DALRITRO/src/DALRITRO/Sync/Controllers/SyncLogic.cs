/*
 * Drives one lockstep battle from the host's per-frame update. TickUpdate starts ticking once the
 * context allows it. It runs one timed tick, adds forced catch-up ticks while turns lag behind,
 * and then always advances render objects. Each tick asks SyncLogicContext.PreTick to classify the
 * frame. It then runs the turn step (session callbacks, input and hash sending, ApplyTurnData) and
 * the logic step, but only while the tick state is passed, and lets PostTick free consumed turn
 * data and report success. The chainable setup calls must come before SealToPrepare, which will
 * not prepare without a session and a local player, nor without a logic-to-render binding unless
 * the legacy toggle is on.
 */
using UnityEngine;
using System;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Data;
using DALRITRO.Sync.Data.BattleLog;

namespace DALRITRO.Sync.Controllers
{
    /*
     *  Sync Logic , 用于处理锁步帧逻辑相关
     * 
     *  Session: 每局战斗产生一组Session，包括本地Session及多个远程Session
     *  Turn： 每个Turn作为基础被接收,每帧驱使逻辑帧前进
     *  LogicFrame: 逻辑帧，需要保持所有客户端逻辑帧一一对应。每次逻辑帧都会使程序状态连续（只要输入一致）
     *  RenderFrame： 渲染帧，此Logic代码将驱使渲染帧前进
     *   
     */
    public class SyncLogic
    {
        /// <summary>
        /// Default waits for buffered network turns before ticking; StandAlone forces the start and
        /// feeds simulated input on every update.
        /// </summary>
        public enum GameMode{
            Default,
            StandAlone
        }
        /// <summary>
        /// The context is built here and owns every manager exposed below, so a new SyncLogic
        /// starts with empty sessions, objects and bindings.
        /// </summary>
        public SyncLogic(GameMode mode = GameMode.Default){
            Mode = mode;
            mContext = new SyncLogicContext(this);
        }
        
        
        public delegate void PlayerSessionHandler(PlayerSession session);
        /// <summary>
        /// Raised once for every player session at the start of each turn frame, before input is
        /// sent and before turn data is applied; with no handler attached the loop is skipped.
        /// </summary>
        public event PlayerSessionHandler    OnHandlePlayerSession;

        public GameMode Mode { get; set; }

        private SyncLogicContext mContext;
        protected SyncLogicContext Context { get { return mContext; } }
         
     
        public SyncReceiver Receiver { get { return mContext.Receiver; } }
        public PlayerSessionManager SessionMgr { get { return mContext.PlayerSessionMgr; } }
        public LogicObjectManager LogicObjMgr { get { return mContext.LogicObjectMgr; } }
        public RenderObjectManager RenderObjMgr { get { return mContext.RenderObjectMgr; } }
        /// <summary>
        /// Received turns ahead of the current one; above 1, TickUpdate adds catch-up ticks.
        /// </summary>
        public int LagTurnCount { get { return mContext.LagTurnCount; } }
        /// <summary>
        /// LogicTime is the fixed-point time of the current logic frame, e.g. logic frame 30 gives
        /// about 1.0.
        /// </summary>
        public float LogicTimeAsFloat{ get { return (float)mContext.LogicTime; } }


        /// <summary>
        /// Setup methods return this so calls can be chained, e.g.
        /// SetBattleToken(token).AddPlayerSession(s).BindLogicObject2RenderObject&lt;L, R&gt;().
        /// </summary>
        public SyncLogic SetBattleToken(string battleToken)
        {
            mContext.BattleToken = battleToken;
            return this;
        }
        
        public SyncLogic AddPlayerSession(PlayerSession session)
        {
            mContext.PlayerSessionMgr.AddSession(session);
            return this;
        }
        
        /// <summary>
        /// Registers which render type is created for a logic type; SealToPrepare needs at least
        /// one binding, and ending a battle clears them, so each battle must bind again.
        /// </summary>
        public SyncLogic BindLogicObject2RenderObject< L, R>()
            where L : LogicObject
            where R : RenderObject
        {
            mContext.ObjectAdapter.BindLogicObject2RenderObject<L, R>();
            return this;
        }


        /// <summary>
        /// Must be called before SealToPrepare: enabling creates the recorder here, and it only
        /// begins recording when the context enters the prepared state.
        /// </summary>
        public SyncLogic RecordBattleLogEnabled(bool enabled)
        {
            mContext.RecordBattleLogEnabled( enabled );
            return this;
        }


        public T CreateLogicObjectByType<T>() 
            where T : LogicObject, new()
        {
            T obj = Context.LogicObjectMgr.CreateLogicObjectByType<T >( );
            return obj;
        }


        /// <summary>
        /// Returns false if any tick in this update failed, for example when the next turn's data
        /// has not arrived. Because &amp;= evaluates its right side every time, all catch-up ticks
        /// still run after a failure. Example: with a lag of 3 turns, one timed tick runs and then
        /// CatchupSpeed (2) forced ticks, each advancing one logic frame.
        /// </summary>
        public bool TickUpdate( float deltaTime)
        {
            switch (Mode)
            {
                case GameMode.Default:
                    mContext.CheckTickStart();
                    break;
                case GameMode.StandAlone:
                    mContext.ForceStart();
                    mContext.PlayerSessionMgr.SimulatorInputAsStandAlone();
                    break;
            }
      

            bool ok = true;
            // Only rendering happens until the context reaches the ticking state; in Default mode
            // that needs a prepared context and more than TURN_BUFFER_SIZE received turns.
            if (mContext.IsSycning)
            {
                ok &= processTick(deltaTime);
                if (mContext.IsNeedCatchup)
                {
                    for (int i = 0; i < mContext.CatchupSpeed; ++i)
                    {
                        ok &= processCatchupTick();
                    }
                }

                
            }

            // Render objects advance by real delta time on every update, even while logic is
            // stalled or has not started.
            processRenderFrame(deltaTime);
            return ok;
        }

       


        /// <summary>
        /// If a required setup step is missing this only logs an error and the logic never starts;
        /// see SyncLogicContext.Prepared.
        /// </summary>
        public void SealToPrepare()
        {
            mContext.Prepared();
        }

        /// <summary>
        /// Entering the end state closes any recording or replay and resets the whole context,
        /// including sessions and bindings.
        /// </summary>
        public void Stop()
        {
            mContext.End();
        }


        private void processLogicFrame()
        {
            DALRITRO.Basic.Logging.SmartProfiler.Instance.BeginSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "processLogicFrame");
            mContext.LogicObjectMgr.TickLogicFrame();
            DALRITRO.Basic.Logging.SmartProfiler.Instance.EndSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "processLogicFrame");
        }

        /// <summary>
        /// Passes IDs of logic objects added or removed during the tick to the adapter and syncs
        /// render objects; it is called by the timed tick but not by catch-up ticks.
        /// </summary>
        public void TickLogicRenderBindings()
        {
            DALRITRO.Basic.Logging.SmartProfiler.Instance.BeginSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "TickLogicRenderBindings");
            Context.TickLogicRenderBindings();
            DALRITRO.Basic.Logging.SmartProfiler.Instance.EndSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "TickLogicRenderBindings");
        }
      

        private void processRenderFrame(float delta)
        {
            DALRITRO.Basic.Logging.SmartProfiler.Instance.BeginSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "processRenderFrame");
            mContext.RenderObjectMgr.TickFrame(delta);
            DALRITRO.Basic.Logging.SmartProfiler.Instance.EndSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "processRenderFrame");
        }
     
           

        /// <summary>
        /// PreTick sets the frame flags and resets the state to passed. A turn frame without data
        /// marks the tick failed inside processTurnFrame, so the logic frame in the same tick is
        /// skipped and PostTick returns false.
        /// </summary>
        private bool processTick( float deltaTime)
        {
            DALRITRO.Basic.Logging.SmartProfiler.Instance.BeginSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "processTick");
            mContext.PreTick(deltaTime);

            // The turn step runs before the logic step so the logic frame already sees this turn's
            // applied input and the random generator reseeded by PreTick.
            if ( mContext.IsTickStatePassed && mContext.IsTurnFrame)
            {
                processTurnFrame();
            }

            if (mContext.IsTickStatePassed && mContext.IsLogicFrame)
            {
                processLogicFrame();
            }


            TickLogicRenderBindings();

            var ok = mContext.PostTick();

            DALRITRO.Basic.Logging.SmartProfiler.Instance.EndSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "processTick");

            return ok;
        }

        /// <summary>
        /// Same steps as processTick, but PreTick is told to force a logic frame whatever the
        /// elapsed time and to clear the timer; profiling and render binding sync are left to the
        /// timed tick.
        /// </summary>
        private bool processCatchupTick()
        {
            mContext.PreTick(0.0f, true );

            if ( mContext.IsTickStatePassed && mContext.IsTurnFrame)
            {
                processTurnFrame();
            }

            if (mContext.IsTickStatePassed && mContext.IsLogicFrame)
            {
                processLogicFrame();
            }


            return mContext.PostTick();

        }
     
        /// <summary>
        /// Default mode sends local input and, when debug toggles allow, hashes of the current turn
        /// data and of all logic objects so clients can compare state; during replay the next
        /// recorded turn is fetched. This runs before ApplyTurnData, so the hashes describe state
        /// before this turn's input is applied.
        /// </summary>
        private void handlePlayerInput()
        {
            switch (Mode)
            {
                case GameMode.Default:
                    DALRITRO.Basic.Logging.SmartProfiler.Instance.BeginSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "SendUserInput");
                    mContext.PlayerSessionMgr.SendUserInput();
                    DALRITRO.Basic.Logging.SmartProfiler.Instance.EndSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "SendUserInput");
                    DALRITRO.Basic.Logging.SmartProfiler.Instance.BeginSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "SendSyncVarifyData");

                    //发送本地数据校验
                    if (Assets.Target.Common.Tools.DebugToggles.SendSyncVarifyData)
                    {
                        var varifyData = mContext.DataCache.CreateOrReuse<TurnVarifyData>();
                        varifyData.TurnID = mContext.CurTurnData.TurnID;

                        DALRITRO.Basic.Logging.SmartProfiler.Instance.BeginSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "GetContentHashCode");
                        varifyData.TurnDataHash = mContext.CurTurnData.GetContentHashCode();
                        varifyData.SyncObjctHash = mContext.LogicObjectMgr.GetContentHash();
                        DALRITRO.Basic.Logging.SmartProfiler.Instance.EndSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "GetContentHashCode");
                        mContext.TurnDataVarifer.AddData(varifyData);

                        //Debug 本地验证
                        if (Assets.Target.Common.Tools.DebugToggles.CheckSyncFail && Assets.Target.Common.Tools.DebugToggles.SyncVarifyLocalDebug)
                        {
                            // Debug only: dumps each role's ability properties with the turn ID so
                            // diverging clients can be compared log to log.
                            Action<chameleon.sync.controllers.game.actors.role.LogicRole> debugOutput = (role) =>
                            {
                                UT_Utility.TDebug.Log("turn:{0},Role[{1}]:{2}"
                                    , mContext.TurnFrameID
                                    , role.Session.ID
                                    , role.AbilitySystem.Properties.Dump());

                            };

                            Context.LogicObjectMgr.Foreach<chameleon.sync.controllers.game.actors.role.LogicRole>(debugOutput);
                        }

                        DALRITRO.Basic.Logging.SmartProfiler.Instance.BeginSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "QueryHashDetails");
                        // With details enabled, the per-object hash breakdown is sent along with
                        // the two hashes.
                        if (Assets.Target.Common.Tools.DebugToggles.SendSyncVarifyDetails)
                        {
                            mContext.Sender.SendSyncVarifyData(varifyData, mContext, mContext.LogicObjectMgr.QueryHashDetails());
                        }
                        else
                        {
                            mContext.Sender.SendSyncVarifyData(varifyData, mContext, null);
                        }

                        DALRITRO.Basic.Logging.SmartProfiler.Instance.EndSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "QueryHashDetails");
                    }

                    DALRITRO.Basic.Logging.SmartProfiler.Instance.EndSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "SendSyncVarifyData");


                    // The next recorded turn is pulled only after this turn's hashes have been
                    // computed.
                    if ( mContext.IsReplaying && null != mContext.BattleReplayer)
                    {
                         mContext.BattleReplayer.FetchOneTurn();

                    }


                    break;
                case GameMode.StandAlone:
                    mContext.PlayerSessionMgr.SimulatorInputAsStandAlone();
                   
                    break;
            }

            // Both modes log every turn with the hashes the verify data carries; a replay checks
            // its own against the logged ones.
            if ((mContext.BattleLogEnable && null != mContext.BattleRecorder) || mContext.IsReplaying)
            {
                // A second cached entry is filled with the same three values and returned to the
                // cache at the end of this block.
                var turnHash = mContext.DataCache.CreateOrReuse<TurnVarifyData>();
                turnHash.TurnID = mContext.CurTurnData.TurnID;
                turnHash.TurnDataHash = mContext.CurTurnData.GetContentHashCode();
                turnHash.SyncObjctHash = mContext.LogicObjectMgr.GetContentHash();
                var logged = mContext.TurnDataVarifer.GetDataByID(turnHash.TurnID);
                if (!mContext.IsReplaying)
                {
                    mContext.BattleRecorder.Record(mContext.CurTurnData, turnHash);
                }
                else if (null == logged || logged.TurnDataHash != turnHash.TurnDataHash || logged.SyncObjctHash != turnHash.SyncObjctHash)
                {
                    UT_Utility.TDebug.LogError("Replay turn {0} hashes differ from the log", turnHash.TurnID);
                }
                turnHash.Recycle();
            }
        }


        /// <summary>
        /// Per turn: fail the tick if the turn's data is missing, raise the session callback for
        /// every session, handle input and hashes, then apply the turn data to logic objects.
        /// </summary>
        private void processTurnFrame()
        {
            DALRITRO.Basic.Logging.SmartProfiler.Instance.BeginSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "processTurnFrame");
            
            // CurTurnData is null when PreTick could not find the next turn; failing the tick
            // keeps the logic frame from running and makes TickUpdate return false.
            if (null == mContext.CurTurnData)
            {
                mContext.SetFailedWithReason();
                return;
            }

            DALRITRO.Basic.Logging.SmartProfiler.Instance.BeginSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "OnHandlePlayerSession");
            //根据数据评定玩家， 输入，被迫输入，被影响等
            if ( null != OnHandlePlayerSession)
            {
                foreach(var data in mContext.PlayerSessionMgr)
                {
                    OnHandlePlayerSession(data.Value);
                }
            }
            DALRITRO.Basic.Logging.SmartProfiler.Instance.EndSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "OnHandlePlayerSession");
            DALRITRO.Basic.Logging.SmartProfiler.Instance.BeginSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "handlePlayerInput");
            handlePlayerInput();
            DALRITRO.Basic.Logging.SmartProfiler.Instance.EndSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "handlePlayerInput");
            DALRITRO.Basic.Logging.SmartProfiler.Instance.BeginSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "ApplyTurnData");
            mContext.LogicObjectMgr.ApplyTurnData(mContext.CurTurnData);
            DALRITRO.Basic.Logging.SmartProfiler.Instance.EndSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "ApplyTurnData");
            DALRITRO.Basic.Logging.SmartProfiler.Instance.EndSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Sync, "processTurnFrame");
        }

    }
}
