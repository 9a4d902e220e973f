/*
 * Runs one battle session as a state machine driven by Tick. The first tick moves from None to
 * RoomReady, whose handler registers battle modules and loads the table scene asynchronously. With
 * UserFrameSync on, the scene callback spawns users, applies sessions and moves to ShowSceneAnim.
 * The following ticks move through Prepared to BattleStarted, and the state goes to BattleOvered
 * once the time limit runs out. Every change goes through the State setter, which calls
 * OnBattleStateChanged, so handlers that set State again nest calls. Load must run before Tick so
 * that SyncLogic exists; Unload stops the logic and removes the modules.
 */
using Assets.Target.App.Game.Battle;
using Assets.Target.App.Game.Battle.Actors;
using Assets.Target.App.Game.Modules;
using Assets.Target.App.Game.Utils;
using Assets.Target.Common.Controllers;
using Assets.Target.Common.Tools;
using com.chameleon.moba.entitys;
using DALRITRO.Basic.FixNum;
using DALRITRO.Basic.Logging;
using DALRITRO.Basic.Trackers;
using DALRITRO.Sync;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Data;
using System;
using UnityEngine;
using UT_Core;
using UT_Modules;
using UT_Utility;
using chameleon.sync.module;

namespace chameleon.sync.controllers.game
{
    public class BattleRoom
    {
        /// <summary>
        /// Readonly false, so both camera-animator branches are skipped and ShowSceneAnim passes
        /// straight to Prepared.
        /// </summary>
        private readonly bool mShowBattleStartAnim = false;

        protected enum BattleState
        {
            None,
            RoomReady,
            ShowSceneAnim,
            Prepared,
            BattleStarted,
            BattleOvered,
            BattleResult,
        }

        private string mBattleToken;

        /// <summary>
        /// Battle length in the units of the active time source: real seconds, or logic time under
        /// UserFrameSync.
        /// </summary>
        private float m_battleTimeLimit = 1000f;
        /// <summary>
        /// Stays 0 until BattleStarted records it; the remaining time is only checked in that
        /// state.
        /// </summary>
        private float m_battleStartTime;

        private BattleState m_battleState;
        public RobotControllerModule mRobotControllerModule;
        public chameleon.sync.controllers.game.actors.role.LogicRole mMyRobot;

        public BattleRoom(string token)
        {
            mBattleToken = token;
        }

        protected void Log(string format, params object[] para)
        {
            TDebug.Log("<color=#00FFFF>BattleRoom:{0}</color>", string.Format(format, para));
        }

        /// <summary>
        /// Assigns each tick's input source: the local player's session takes the joystick payload,
        /// and a self-robot session takes its robot's payload when the module and robot exist. A
        /// session with both flags ends up with the robot payload, since that assignment comes
        /// second.
        /// </summary>
        private void onSyncLogicnHandlePlayerSession(PlayerSession session)
        {
            if (session.HasFlag(PlayerSession.Flag.Self))
            {
                session.Input.Payload = GSGameJoystickInputPayload.Instance.Payload;
            }

            if (session.HasFlag(PlayerSession.Flag.SelfRobot) && mRobotControllerModule != null)
            {
                var robot = mRobotControllerModule.GetRobotByID(session.ID);
                if (robot != null && robot.InputPayload != null)
                {
                    session.Input.Payload = robot.InputPayload;
                }
            }
        }

        public void Load()
        {
            // Always standalone mode; the debug toggle only picks the debuggable SyncLogic
            // subclass.
            var gameMode = SyncLogic.GameMode.StandAlone;
            if (DebugToggles.SyncLogicDebugEnabled)
            {
                SyncLogic = new SyncLogicDebugable(gameMode);
            }
            else
            {
                SyncLogic = new SyncLogic(gameMode);
            }

            // Must be subscribed before BattleLogicHelper.BattleInit and is removed again in
            // Unload.
            SyncLogic.OnHandlePlayerSession += onSyncLogicnHandlePlayerSession;

            BattleLogicHelper.BattleInit(SyncLogic);
        }

        public void Unload()
        {
            SyncLogic.OnHandlePlayerSession -= onSyncLogicnHandlePlayerSession;
            SyncLogic.Stop();

            // The setter still calls OnBattleStateChanged, but None has no case, so only the event
            // markers run; the next Tick would move back to RoomReady.
            State = BattleState.None;

            // Removes any Animator on the object found under this name.
            var cameraObj = Agent.scenes.GetGameObject("相机");
            if (cameraObj != null)
            {
                var animator = cameraObj.GetComponent<Animator>();
                if (null != animator)
                {
                    GameObject.Destroy(animator);
                }
            }

            Module.UnRegisterModule<RobotControllerModule>();
            mRobotControllerModule = null;
            Module.UnRegisterModule<OverModule>();
            Module.UnRegisterModule<InGameUIModule>();
            Module.UnRegisterModule<MatchModule>();
            Module.UnRegisterModule<BattleMapModule>();
            Module.UnRegisterModule<DeathViewModule>();
            Module.UnRegisterModule<PaintManagerModule>();
            Module.UnRegisterModule<HurtStateModule>();
            Module.UnRegisterModule<SyncLogicHudModule>();
            Module.UnRegisterModule<BattleStartCountDownModule>();
            Module.UnRegisterModule<BatllePrepareModule>();
            Module.UnRegisterModule<TutorialModule>();
            SceneHelper.SetMainCameraEnable(false);
            SceneHelper.SetMainLightEnable(false);
            // Kills every Timer, not only the ones this room started.
            Timer.KillAll();
            Scene.Destroy("BilliardsTable_1");
        }


        public void Tick(float delta)
        {
            // Only None moves forward here; every later transition comes from OnBattleTicked, the
            // state handlers or the scene-load callback.
            switch (State)
            {
                case BattleState.None:
                    State = BattleState.RoomReady;
                    break;
            }

            battleTick(delta);
        }

        private void battleTick(float delta)
        {
            OnBattleTicked(delta);

            // Escape opens a confirm alert only when the exit toggle is on and an AlertModule is
            // registered; only the positive button quits.
            if (DebugToggles.InGameExitEnabled)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    AlertModule alert = Module.FindModule<AlertModule>();
                    if (alert != null)
                    {
                        alert.SetButtonText(AlertModule.AlertButton.Positive, "Yes");
                        alert.SetButtonText(AlertModule.AlertButton.Nagetive, "Cancel");
                        Action<AlertModule.AlertButton> onClick = (AlertModule.AlertButton button) =>
                        {
                            if (button == AlertModule.AlertButton.Positive)
                            {
                                QuitBattle(true);
                            }
                        };
                        alert.ShowAlert("Do you really want to leave?", onClick);
                    }
                }
            }

        }

        /// <summary>
        /// 退出战斗
        /// </summary>
        public void QuitBattle(bool backToRoleSelect)
        {
            // Stops the logic and removes the controller module, but does not change State.
            SyncLogic.Stop();
            Module.UnRegisterModule<BattleControllerModule>();
        }

        protected void OnBattleTicked(float delta)
        {
            // Elapsed time is first computed from real time and, with UserFrameSync, recomputed
            // from logic time after the logic has ticked.
            float now = Time.realtimeSinceStartup;
            float battleTime = now - m_battleStartTime;

            float remainingTime = m_battleTimeLimit - battleTime;
            // With a 1000 limit, 999.0 elapsed leaves 1.0, which floors to 1 and keeps the battle
            // going, while 999.2 elapsed leaves 0.8, which floors to 0 and ends it.
            int remainingTimeSeconds = (int)System.Math.Floor(remainingTime);

            if (DebugToggles.UserFrameSync)
            {
                SyncLogic.TickUpdate(delta);

                now = SyncLogic.LogicTimeAsFloat;
                battleTime = now - m_battleStartTime;

                remainingTime = m_battleTimeLimit - battleTime;
                remainingTimeSeconds = (int)System.Math.Floor(remainingTime);
            }

            // Runs every tick, told whether the battle has started, whatever the current state.
            BattleLogicHelper.TickPostGameSync(SyncLogic, State == BattleState.BattleStarted);

            switch (State)
            {
                case BattleState.ShowSceneAnim:
                    if (mShowBattleStartAnim)
                    {
                        Animator animator = Camera.main.gameObject.GetComponent<Animator>();
                        if (null != animator)
                        {
                            // Waits until layer 0 reaches the "done" state before removing the
                            // animator and moving on.
                            if (animator.GetCurrentAnimatorStateInfo(0).IsName("done"))
                            {
                                GameObject.Destroy(animator);
                                State = BattleState.Prepared;
                            }
                        }
                    }
                    else
                    {
                        State = BattleState.Prepared;
                    }
                    break;
                case BattleState.BattleStarted:
                    if (remainingTimeSeconds <= 0)
                    {
                        State = BattleState.BattleOvered;
                    }
                    break;

            }
        }

        /// <summary>
        /// Dereferences the FindModule results directly, so both modules must already be
        /// registered, as PrepareBattleRoom does.
        /// </summary>
        private void SetBattleWindowsVisible(bool visible)
        {
            if (visible)
            {
                Module.FindModule<InGameUIModule>().mainWindow.Show();
                Module.FindModule<BattleMapModule>().mainWindow.Show();
            }
            else
            {
                Module.FindModule<InGameUIModule>().mainWindow.Hide();
                Module.FindModule<BattleMapModule>().mainWindow.Hide();
            }
        }

        protected void PrepareBattleRoom()
        {

            Module.UnRegisterModule<GameLobbyModule>();
            Module.UnRegisterModule<MatchModule>();
            Module.UnRegisterModule<FirstBattleModule>();

            Module.RegisterModule<SyncLogicHudModule>(true);

            Module.RegisterModule<InGameUIModule>();
            Module.RegisterModule<BattleEndCountdownModule>(true);
            Module.RegisterModule<DeathViewModule>();
            Module.RegisterModule<HurtStateModule>();
            Module.RegisterModule<BattleStartCountDownModule>();
            // These two modules are kept in locals so the scene callback can initialise them once
            // the scene exists.
            BattleMapModule mapModule = Module.RegisterModule<BattleMapModule>();
            PaintManagerModule paintManagerModule = Module.RegisterModule<PaintManagerModule>();

            Scene.CreateAsync("BilliardsTable_1", (scene, args) =>
            {
                scene.MoveTo(0, 0);

                PrefabLightmap.PrefabLightmapData lightmapData = scene.gameObject.GetComponentInChildren<PrefabLightmap.PrefabLightmapData>();
                if (lightmapData != null)
                {

                    string loadResult = lightmapData.LoadLightmap();
                    // A non-empty return from LoadLightmap is treated as an error message and
                    // logged; loading still goes on.
                    if (!string.IsNullOrEmpty(loadResult))
                    {
                        TDebug.LogError(loadResult);
                    }
                }
                else
                {
                    TDebug.LogError("script PrefabLightmapData is lost");
                }

                paintManagerModule.Init();
                mapModule.Init(SyncLogic);

                // Only this branch advances the state, so without UserFrameSync the room stays in
                // RoomReady after the scene loads.
                if (DebugToggles.UserFrameSync)
                {
                    var fixZero = FixHelper.ToFix(new Vector2(-1f, -1f));
                    ActorFactory.Instance.CreateDummyUser(SyncLogic, "Enemy", false, true, PlayerDisplay.Man, Faction.Red, new Vector2(33, 36), new Vector2(1f, 1f).normalized);
                    // Paints a 3 by 3 area for each spawned faction, placed at the coordinates
                    // given here.
                    paintManagerModule.PaintRect(Fix.Zero, FixHelper.ToFix(new Vector2(33, 40)),
                        FixHelper.ToFix(new Vector2(3, 3)), fixZero, Faction.Red, 7);

                    ActorFactory.Instance.CreateDummyUser(SyncLogic, "Self", true, false, PlayerDisplay.Man, Faction.Blue, new Vector2(30, 40), new Vector2(1f, 1f).normalized);
                    paintManagerModule.PaintRect(Fix.Zero, FixHelper.ToFix(new Vector2(30, 40)),
                        FixHelper.ToFix(new Vector2(3, 3)), fixZero, Faction.Blue, 7);

                    if (DebugToggles.TestAstarInSyncLogicTest)
                    {
                        mMyRobot = ActorFactory.Instance.CreateRobot(SyncLogic, "MyRobot", true, false, PlayerDisplay.Woman, Faction.Blue, new Vector2(25f, 35f), new Vector2(1f, 1f).normalized);
                    }

                    // Runs after every user is created, then ShowSceneAnim starts the start-up
                    // sequence.
                    BattleLogicHelper.ApplySession(SyncLogic);
                    State = BattleState.ShowSceneAnim;
                }
                Log("Scene loaded");
            });
        }

        protected void OnBattleStateChanged(BattleState oldState, BattleState newState)
        {
            // Begin and End bracket each handler; nested state changes nest their markers inside
            // the outer pair.
            CriticalEvent.Begin(CriticalEventType.BattleState, string.Format("StateChanged[{0} -> {1}]", oldState, newState));
            switch (newState)
            {
                case BattleState.RoomReady:
                    AnalyticsTracker.Create(AnalyticsTracker.TrackerCategory.BattleStatet).AddMeta("state", "(3)matchdone").Send();
                    SceneHelper.SetMainCameraEnable(true);
                    SceneHelper.SetMainLightEnable(true);
                    PrepareBattleRoom();
                    break;
                case BattleState.ShowSceneAnim:
                    {
                        AnalyticsTracker.Create(AnalyticsTracker.TrackerCategory.BattleStatet).AddMeta("state", "(4)battlebegin").Send();
                        
                        BatllePrepareModule batllePrepareModule = Module.FindModule<BatllePrepareModule>();
                        if (batllePrepareModule != null) batllePrepareModule.Hide();

                        if (mShowBattleStartAnim)
                        {
                            if (null != Camera.main.gameObject)
                            {
                                Animator animator = Camera.main.gameObject.GetComponent<Animator>();
                                if (null == animator)
                                {
                                    animator = Camera.main.gameObject.AddComponent<Animator>();
                                }
                                string path = "TravelCamerNorthAC";
                                animator.runtimeAnimatorController = AssetLoader.LoadAsset<RuntimeAnimatorController>(ManifestType.scene, "camera.assetbundle", path);
                            }
                        }
                        break;
                    }
                case BattleState.Prepared:
                    AnalyticsTracker.Create(AnalyticsTracker.TrackerCategory.BattleStatet).AddMeta("state", "(5)battleprepared").Send();
                    SyncLogic.SetBattleToken(mBattleToken);
                    SyncLogic.RecordBattleLogEnabled(true);
                    SyncLogic.SealToPrepare();
                    SetBattleWindowsVisible(true);
                    // Sets State from inside this handler, so the BattleStarted handler runs
                    // nested before this call returns; the setter has already stored Prepared, so
                    // the nested call receives Prepared as the old state.
                    State = BattleState.BattleStarted;
                    break;

                case BattleState.BattleStarted:
                    {
                        AnalyticsTracker.Create(AnalyticsTracker.TrackerCategory.BattleStatet).AddMeta("state", "(6)battlestart").Send();
                        m_battleStartTime = Time.realtimeSinceStartup;
                        if (DebugToggles.UserFrameSync)
                        {
                            // Under frame sync the start time comes from logic time, matching the
                            // clock OnBattleTicked uses for the limit.
                            m_battleStartTime = (float)SyncLogic.LogicTimeAsFloat;
                        }

                        mRobotControllerModule = Module.RegisterModule<RobotControllerModule>();
                        mRobotControllerModule.InitWithPlayers(SyncLogic);

                        var overModule = Module.RegisterModule<OverModule>();
                        overModule?.Init(SyncLogic);
                        overModule?.RecordRoleData();
                    }
                    break;
                case BattleState.BattleOvered:
                    {
                        AnalyticsTracker.Create(AnalyticsTracker.TrackerCategory.BattleStatet).AddMeta("state", "(7)battleover").Send();
                        // Relies on the OverModule registered when the battle started; it is used
                        // without a null check.
                        var overModule = Module.FindModule<OverModule>();
                        overModule.ShowWindow();
                        overModule.CalculateBattleResult(null);
                        // Stops the logic here; Unload stops it again and removes the remaining
                        // modules.
                        SyncLogic.Stop();

                        Module.UnRegisterModule<InGameUIModule>();
                        Module.UnRegisterModule<BattleEndCountdownModule>();
                        Module.UnRegisterModule<BattleMapModule>();
                        Module.UnRegisterModule<SyncLogicHudModule>();

                        Module.UnRegisterModule<RobotControllerModule>();
                        mRobotControllerModule = null;
                    }
                    break;
                // Entering BattleResult does nothing beyond the event markers.
                case BattleState.BattleResult:
                    break;
            }
            CriticalEvent.End(CriticalEventType.BattleState, string.Format("OnBattleStateChanged[{0} -> {1}]", oldState, newState));
        }

        protected BattleState State
        {
            get
            {
                return m_battleState;
            }
            set
            {
                // Setting the current value does nothing, so handlers run only on a real change.
                if (m_battleState != value)
                {
                    var old = m_battleState;
                    m_battleState = value;
                    OnBattleStateChanged(old, m_battleState);
                }
            }
        }

        public bool IsInBattle
        {
            // False during the preparation states and after the battle is over.
            get { return m_battleState == BattleState.BattleStarted; }
        }

        /// <summary>
        /// Set only by Load; used through the other members, so Load must come first.
        /// </summary>
        public SyncLogic SyncLogic
        {
            get;
            private set;
        }
    }
}
