/*
 * Holds the shared state of one lockstep battle and the frame clock that drives it. It owns the
 * turn and verify holders, the object managers, sender, receiver, cache, sessions and adapter,
 * each built with a back-reference to this context. The lifecycle moves from None to Prepared,
 * Ticking and End, and entering End closes logging and resets everything back to None. On each
 * tick PreTick decides from elapsed time whether a logic frame is due, whether that frame starts
 * the next turn and whether that turn's data is present. When the tick passed, PostTick frees the
 * previous turn's data.
 */
using UnityEngine;
using System;
using Assets.Target.Common.Tools;
using DALRITRO.Basic.FixNum;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Data;
using DALRITRO.Sync.Data.BattleLog;
using DALRITRO.Basic.Logging;

namespace DALRITRO.Sync.Controllers
{
    public class SyncLogicContext
    {
        private static class Spec
        {
            /// <summary>
            /// Logic frames run at 30 per second, so each lasts about 0.0333 seconds; how many
            /// logic frames a turn spans comes from each turn's NextTurnLogicFrameID.
            /// </summary>
            public const int TURN_FPS = 15;         //网络帧帧率
            public const int LOGIC_FPS = 30;         //逻辑帧帧率
            public const float LOGIC_FRAME_DURATION = 1.0f / SyncLogicContext.Spec.LOGIC_FPS;       //逻辑帧帧时间

            /// <summary>
            /// The same 1/30 duration as an exact fixed-point ratio, exposed through
            /// LogicFrameDuration.
            /// </summary>
            public static readonly Fix FIX_LOG_FRAME_DURATON = Fix.Ratio(1, LOGIC_FPS);
        }

       

        /// <summary>
        /// Ticking starts only when more turns than this are buffered, i.e. at least two.
        /// </summary>
        public const int TURN_BUFFER_SIZE = 1;    //帧缓存

        /// <summary>
        /// Real time accumulated towards the next logic frame; the remainder is kept after each
        /// frame.
        /// </summary>
        private float mLogicTimer = 0f;
        /// <summary>
        /// Logic frame ID that starts the next turn; 0 makes the first logic frame (ID 0) a turn
        /// frame, and each turn's data supplies the following value.
        /// </summary>
        private int mLogicFrameID4NextTurn = 0;

        private readonly Fix mLogicFrameDuration = Spec.FIX_LOG_FRAME_DURATON;
        private Fix mLogicTime = Fix.Zero;
        /// <summary>
        /// -1 means nothing has been processed yet; the first turn frame and the first logic frame
        /// bring them to 0.
        /// </summary>
        private int mTurnFrameID = -1;
        private int mLogicFrameID = -1;
      

        private TurnDataHolder  mTurnDataHolder;
        private TurnVarifyDataHolder mTurnDataVarifer;
        private LogicObjectManager mLogicObjectMgr;
        private RenderObjectManager mRenderObjectMgr;

        private SyncSender mSender;
        private SyncReceiver mReceiver;
        private SyncDataCache mDataCache;
        private PlayerSessionManager mPlayerSessionMgr;
        private SyncObjectAdapter mObjestAdapter;

        private BattleLogRecorder mBattleRecorder;
        private BattleLogReplayer mBattleReplayer;

        /// <summary>
        /// Values are distinct bits so one tick can be several kinds at once, combined with |= and
        /// tested with HasFlag.
        /// </summary>
        enum FrameType
        {
            None        = 0,
            LogicFrame  = 1,
            TurnFrame   = 2,
            RenderFrame = 4,
            PendingFrame = 8, //准备帧，只有当当前帧可以处理时才能修改为正常帧
        }

        enum GameLogicState
        {
            None,
            Prepared,
            Ticking,
            End
        }

        /// <summary>
        /// Reset to Passed by every PreTick and set to Failed by SetFailedWithReason during the
        /// tick.
        /// </summary>
        enum GameLogicTickState
        {
            Passed,
            Failed
        }
        FrameType mTypeOfFrame = FrameType.None;
        GameLogicState mLogicState  = GameLogicState.None;
        GameLogicTickState mTickState = GameLogicTickState.Passed;

       
        public void Log(string format, params object[] para)
        {
            if (DebugToggles.SyncContextLogEnabled)
                UT_Utility.TDebug.Log("<color=#00FFFF>Sync.Context:{0}</color>", string.Format(format, para));
        }

        public string BattleToken{ get; internal set; }

        public SyncLogicContext(SyncLogic logic)
        {
            Logic = logic;
            CurRandom = new SyncRandom();

            mTurnDataHolder = new TurnDataHolder( this);
            mTurnDataVarifer = new TurnVarifyDataHolder( this);

            mLogicObjectMgr = new LogicObjectManager( this);
            mRenderObjectMgr = new RenderObjectManager( this);
            mSender = new SyncSender( this);
            mReceiver = new SyncReceiver( this);
            mDataCache = new SyncDataCache( this);
            mPlayerSessionMgr = new PlayerSessionManager( this);
            mObjestAdapter = new SyncObjectAdapter( this);
        }

        public TurnDataHolder TurnDataMgr { get { return mTurnDataHolder; } }
        public TurnVarifyDataHolder TurnDataVarifer { get { return mTurnDataVarifer; } }
        internal LogicObjectManager LogicObjectMgr { get { return mLogicObjectMgr; } }
        internal RenderObjectManager RenderObjectMgr { get { return mRenderObjectMgr; } }
        internal SyncSender Sender { get{ return mSender; } }
        internal SyncReceiver Receiver{ get { return mReceiver; } }
        internal SyncDataCache DataCache { get { return mDataCache; } }
        internal PlayerSessionManager PlayerSessionMgr { get { return mPlayerSessionMgr; } }
        internal SyncObjectAdapter ObjectAdapter { get { return mObjestAdapter; } }
        internal BattleLogRecorder BattleRecorder{ get { return mBattleRecorder; } }
        internal BattleLogReplayer BattleReplayer { get { return mBattleReplayer; } }

        /// <summary>
        /// The setter only reacts to real changes, so assigning the current state again does not
        /// repeat the change handling.
        /// </summary>
        private GameLogicState LogicState
        {
            get
            {
                return mLogicState;
            }
            set
            {
                if (mLogicState != value)
                {
                    var oldOne = mLogicState;
                    mLogicState = value;

                    onGameLogicStateChanged(oldOne, value);
                }
            }

        }

        internal int TurnFrameID { get { return mTurnFrameID; } }
        internal int LogicFrameID { get { return mLogicFrameID; } }
        /// <summary>
        /// Advances once for each non-pending tick, including ticks with no logic frame.
        /// </summary>
        internal uint RenderFrameID{ get; private set; }

        internal bool IsTurnFrame { get { return mTypeOfFrame.HasFlag( FrameType.TurnFrame);  } }
        public bool IsLogicFrame { get { return mTypeOfFrame.HasFlag(FrameType.LogicFrame); } }
        public bool IsPendingFrame { get { return mTypeOfFrame.HasFlag(FrameType.PendingFrame); } }

        public TurnData CurTurnData { get; private set; }
        /// <summary>
        /// Starts with seed 0 and is reseeded from each turn's RandomSeed, so clients given the
        /// same turns draw the same numbers.
        /// </summary>
        public SyncRandom CurRandom { get; private set; }

        public float LogicTimer { get  { return mLogicTimer; } }
        public Fix LogicTime     { get  { return mLogicTime;} }
        public Fix LogicFrameDuration { get { return mLogicFrameDuration; } }

        /// <summary>
        /// Any failed check logs and returns with the state unchanged, so ticking can never start.
        /// Bindings are not required when the legacy toggle is on.
        /// </summary>
        public void Prepared()
        {
            if ( !DebugToggles.UseLagacyLogic && mObjestAdapter.LogicObject2RenderObjectBindingCount <= 0)
            {
                UT_Utility.TDebug.LogError("SyncLogicSeal error:{0}", "Not L 2 R binding");
                return;
            }

            
            if ( mPlayerSessionMgr.Sessions.Count <= 0)
            {
                UT_Utility.TDebug.LogError("SyncLogicSeal error:{0}", "No player session");
                return;
            }

            if ( null == mPlayerSessionMgr.Self )
            {
                UT_Utility.TDebug.LogError("SyncLogicSeal error:{0}", "No player self specified");
                return;
            }

        
          
            LogicState = GameLogicState.Prepared;
        }

        public void End()
        {
            LogicState = GameLogicState.End;
        }
       

        public bool IsSycning
        {
            get
            {
                return LogicState == GameLogicState.Ticking;
            }
        }


        /// <summary>
        /// 当前的逻辑帧是否已经被阻塞，如果阻塞将不能继续tick逻辑
        /// </summary>
        public bool IsCurrentTurnBlocked
        {
            get { return null == CurTurnData; }
        }


        /// <summary>
        /// 落后的网络帧数量，大于1时将执行追帧
        /// </summary>
        public int LagTurnCount
        {
            get
            {
                // Example: last received turn 7 and current turn 5 give 2, which makes
                // IsNeedCatchup true.
                return TurnDataMgr.LastTurnID - mTurnFrameID;
            }
        }

        public bool IsTickStatePassed
        {
            get { return mTickState == GameLogicTickState.Passed;  }
        }


        public SyncLogic Logic { get; private set; }

        public bool IsNeedCatchup { get { return LagTurnCount > 1;  } }

        /// <summary>
        /// Number of forced ticks added to each update while catching up.
        /// </summary>
        public int CatchupSpeed {  get { return 2; } }

        public bool BattleLogEnable { get; private set; }

        public bool IsReplaying { get; private set; }


        /// <summary>
        /// Prepared starts recording when it is enabled; End closes the recorder or replayer and
        /// then resets all state, which sets LogicState back to None.
        /// </summary>
        void onGameLogicStateChanged( GameLogicState oldState, GameLogicState newState)
        {
            switch (newState)
            {
                case GameLogicState.Prepared:
                    if (BattleLogEnable)
                    {
                        mBattleRecorder.Begin(mPlayerSessionMgr.Sessions);
                    }
                    break;
                case GameLogicState.End:
                    handleBattleOver();
                    reset();
                    break;
            }
        }

        /// <summary>
        /// The recorder is created here but begins only on entering Prepared, so this must be
        /// called before Prepared.
        /// </summary>
        public void RecordBattleLogEnabled(bool battleLogEnable)
        {
            this.BattleLogEnable = battleLogEnable;
            if (this.BattleLogEnable)
            {
                mBattleRecorder = new BattleLogRecorder(this);
            }
        }

        /// <summary>
        /// Switches recording off and starts a replayer; if Begin yields no header, the replayer is
        /// dropped and false is returned.
        /// </summary>
        public bool BeginToPlaybackBattle(string battleToken, BattleLogContext.PayloadCreatorHandler payloadCreator)
        {
            BattleToken = battleToken;
            BattleLogEnable = false;
            mBattleRecorder = null;
            mBattleReplayer = new BattleLogReplayer(this, payloadCreator);
            var header = mBattleReplayer.Begin();
            if (null != header)
            {
                IsReplaying = true;
                return true;
            }
            mBattleReplayer = null;
            IsReplaying = false;
            return false;
        }

        /// <summary>
        /// Example: with one turn buffered nothing happens; once a second arrives the state becomes
        /// Ticking.
        /// </summary>
        public void CheckTickStart()
        {
            if ( mLogicState == GameLogicState.Prepared)
            {
                if (mTurnDataHolder.Count > TURN_BUFFER_SIZE)
                    LogicState = GameLogicState.Ticking;
            }
        }

        /// <summary>
        /// Skips the buffer check in CheckTickStart; does nothing unless the context is prepared.
        /// </summary>
        public void ForceStart()
        {
            if (mLogicState == GameLogicState.Prepared)
            {
                LogicState = GameLogicState.Ticking;
            }
        }


        /// <summary>
        /// Tick 之前检查数据是否可用性，及数据准备。
        /// </summary>
        public void PreTick( float delta, bool catchup = false)
        {
            // Each tick starts as a passed render frame; the steps below may add logic, turn and
            // pending flags.
            mTickState = GameLogicTickState.Passed;
            mTypeOfFrame = FrameType.RenderFrame;
            

            int nextLogicFrameID = mLogicFrameID;    //预计下一帧的帧ID

            // A catch-up tick always yields a logic frame and clears the timer.
            if (catchup)        //强制计时对齐
            {
                mTypeOfFrame |= FrameType.LogicFrame;
                ++nextLogicFrameID;
                mLogicTimer = 0.0f;
            }
            else
            {
                mLogicTimer += delta;

                // At most one logic frame per call. At a delta of 0.05, a timer of 0.05 gives a
                // frame and leaves about 0.0167. The next call reaches about 0.0667, gives a frame
                // and leaves about 0.0333.
                if ( mLogicTimer >= Spec.LOGIC_FRAME_DURATION)
                {
                    mTypeOfFrame |= FrameType.LogicFrame;
                    mLogicTimer -= Spec.LOGIC_FRAME_DURATION;    //间隔超过1帧时不在此追赶，剩余时间留在计时器中
                    ++nextLogicFrameID;
                }
            }



            //此时本身为Logic Frame 并且为下一个转换帧， 出发turn 帧标记。
            if (IsLogicFrame && (nextLogicFrameID == mLogicFrameID4NextTurn))
            {
                mTypeOfFrame |= FrameType.TurnFrame;
            }

            if (IsTurnFrame)
            {
                int nextTurnFrameID = mTurnFrameID + 1;
                // Turns are taken strictly in order: the data for the current turn ID plus one
                // must already be in the holder.
                CurTurnData = mTurnDataHolder.GetDataByID( nextTurnFrameID);
                if ( null != CurTurnData)
                {
                    CurRandom.BaseRandom = new System.Random(CurTurnData.RandomSeed);
                    mLogicFrameID4NextTurn = CurTurnData.NextTurnLogicFrameID;
                }
                else
                {
                    // Without data the frame is pending, so no frame ID advances and the same turn
                    // is tried again on a later logic frame. The timer has already been reduced,
                    // so a timed retry needs another full frame of time.
                    mTypeOfFrame |= FrameType.PendingFrame;
                }
            }


            if (!IsPendingFrame)
            {
                if (IsTurnFrame)
                {
                    ++mTurnFrameID;
                }

                if (IsLogicFrame)
                {
                    ++mLogicFrameID;
                }

                ++RenderFrameID;
            }

            // Derived from the logic frame ID, e.g. frame 30 gives 1.0 and the initial -1 gives
            // about -0.0333.
            mLogicTime = FixHelper.Float2Fix(Spec.LOGIC_FRAME_DURATION * LogicFrameID);

            if (DebugToggles.SyncContextLogEnabled)
            {
                Log("PreTick LogicTime:{0}({1}), TF:{2}(next={3}, LF:{4}, RF:{5} typeofFrame:{6}", ((float)mLogicTime), LagTurnCount
                      , mTurnFrameID, mLogicFrameID4NextTurn, mLogicFrameID, RenderFrameID, mTypeOfFrame.ToString());
            }
        }


        /// <summary>
        /// Makes the rest of the current tick skip its steps and PostTick return false.
        /// </summary>
        public void SetFailedWithReason()
        {
            mTickState = GameLogicTickState.Failed;
        }

        /// <summary>
        /// Tick 之后的处理，回收已处理网络帧的数据
        /// </summary>
        public bool PostTick()
        {
            // A passed turn frame frees the data of the turn before the one just started, e.g.
            // starting turn 5 frees turn 4; the current turn's data stays until the next turn
            // begins.
            switch( mTickState)
            {
                case GameLogicTickState.Passed:
                {
                    if (IsTurnFrame)      //回收CurTurnData的内存
                    {
                        TurnDataMgr.RemoveTurnData(mTurnFrameID - 1);
                        TurnDataVarifer.RemoveDataByID(mTurnFrameID - 1);
                    }

                    if (DebugToggles.SyncContextLogEnabled)
                    {
                        Log("PostTick RF succedd:{0}, TF:{1}, LF:{2}"
                            , RenderFrameID
                            , mTurnFrameID
                            , mLogicFrameID);

                    }

                    return true;
                }
                // A failed tick frees nothing and returns false.
                case GameLogicTickState.Failed:
                {
                    if (DebugToggles.SyncContextLogEnabled)
                    {
                        Log("PostTick RF failed:{0}, TF:{1}, LF:{2}"
                            , RenderFrameID
                            , mTurnFrameID
                            , mLogicFrameID);

                    }

                    break;
                }
            }
            

            return false;
        }

        private void handleBattleOver()
        {
            // Closes and drops the recorder or replayer if one is active.
            if (this.BattleLogEnable && null != mBattleRecorder)
            {
                mBattleRecorder.End();
                mBattleRecorder = null;
            }

            if (this.IsReplaying  && null != mBattleReplayer)
            {
                mBattleReplayer.End();
                mBattleReplayer = null;
            }


        }

        /// <summary>
        /// 在逻辑Tick 之后，同步LogicObjectMgr新增及删除的对象ID，并同步渲染对象.
        /// </summary>
        public void TickLogicRenderBindings()
        {
            // Copies IDs of objects queued for adding and removal into the adapter sets before
            // PostTickFrame, then lets the render manager create or remove render objects to
            // match.
            foreach (var obj in this.LogicObjectMgr.ObjectsToAdd)
            {
                ObjectAdapter.LogicIDToAdd.Add(obj.ObjectID);
            }

            foreach (var obj in this.LogicObjectMgr.ObjectsToRemove)
            {
                ObjectAdapter.LogicIDToRemove.Add(obj.ObjectID);
            }

            LogicObjectMgr.PostTickFrame();

            //根据逻辑对象的增删同步渲染对象管理器
            RenderObjectMgr.TickSyncByLogic();
        }

        private void reset()
        {
            mTurnDataHolder.Reset();
            mTurnDataVarifer.Reset();
            // Removing all logic objects and then syncing bindings passes their removal to the
            // adapter and render manager before those are reset.
            mLogicObjectMgr.RemoveAll();
            TickLogicRenderBindings();

            mLogicObjectMgr.Reset();
            mRenderObjectMgr.Reset();
            mDataCache.Clear();
            mPlayerSessionMgr.Reset();
            if ( null != mBattleRecorder)
                mBattleRecorder.End();
            if (null != mBattleReplayer)
                mBattleReplayer.End();

            mDataCache.Clear();
            mPlayerSessionMgr.Reset();
            mObjestAdapter.Reset();



            // IDs, time and flags return to their starting values, and recording and replay are
            // switched off.
            mTypeOfFrame = FrameType.None;
            LogicState = GameLogicState.None;
            mTickState = GameLogicTickState.Passed;

            mTurnFrameID = -1;
            mLogicFrameID = -1;
            mLogicTime = Fix.Zero;
            mLogicFrameID4NextTurn = 0;
            BattleLogEnable = false;
            IsReplaying = false;
            mBattleRecorder = null;
            mBattleReplayer = null;

        }
    }
}
