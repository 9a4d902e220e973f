/*
 * Replays a recorded battle through one standalone sync logic. PlaybackBattleByToken starts the
 * replay, and on success the State setter moves to BattlePrepared. That state registers the UI,
 * map and paint modules and loads the table scene asynchronously. The scene callback builds
 * players from the log and sets BattleStarted, which records the start time and attaches the robot
 * controller. Each update advances the clock and pushes the remaining seconds to the UI. When no
 * time is left, BattleOvered stops the logic and removes the battle modules. Every transition goes
 * through the State setter, which calls OnBattleStateChanged only when the value actually changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UT_Core;
using SC.Network;
using UT_Modules;
using Assets.Target.Common.Controllers;
using SC.Network.Battle;
using chameleonw;
using Assets.Target.App.Game.Utils;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Data.BattleLog;
using Assets.Target.App.Game.Windows;
using Assets.Target.App.Game.DebugTools;
using Assets.Target.App.Game.UI.Common;
using UT_Utility;
using DALRITRO.Basic.Trackers;
using DALRITRO.Sync.ViewControllers;
using chameleon.sync.controllers.game.system;
using DALRITRO.Basic.Logging;
using Assets.Target.Common.Tools;
using Assets.Target.Common;
using DALRITRO.Sync;
using chameleon.sync.controllers.game.actors.role;
using Assets.Target.App.Game.Battle;
using Assets.Target.App.Game.Battle.Actors;
using com.chameleon.moba.entitys;
using DALRITRO.Sync.Data;

namespace Assets.Target.App.Game.Modules
{
    public class BattlePlaybackModule : Module
    {
        /// <summary>
        /// A single instance serves playback, ticking and player creation for the module's whole
        /// life, and OnUnload stops it.
        /// </summary>
        private SyncLogicDebugable mSyncLogic = new SyncLogicDebugable(SyncLogic.GameMode.StandAlone);

        /// <summary>
        /// Seconds on the same clock OnBattleTicked reads: real time since startup, or the sync
        /// logic time when DebugToggles.UserFrameSync is on.
        /// </summary>
        protected float mBattleStartTime = 0f;
        protected float mMatchBeginTime = 0f;
        /// <summary>
        /// Playback length in seconds; the time remaining is this minus the elapsed time since
        /// mBattleStartTime.
        /// </summary>
        protected float BattleTimeLimit = 1000f;

        /// <summary>
        /// The shown transitions run None, BattlePrepared, BattleStarted, BattleOvered, and back to
        /// None on unload.
        /// </summary>
        protected enum BattlePlaybackState
        {
            None = 0,
            BattlePrepared = 1,
            BattleStarted = 2,
            BattleOvered = 3,
            BattleResult = 4,
        }

        private BattlePlaybackState mBattlePlaybackState = BattlePlaybackState.None;

        protected bool mIsUnloaded = false;

        
        protected int mLastGameTickLeft = 0;

        /// <summary>
        /// Formats the message first, then wraps it in a cyan rich-text tag with the module name as
        /// prefix.
        /// </summary>
        protected void Log(string format, params object[] para)
        {
            TDebug.Log("<color=#00FFFF>BattlePlaybackModule:{0}</color>", string.Format(format, para));
        }

        /// <summary>
        /// Clears mIsUnloaded so that QuitBattle unregisters the playback again after a
        /// reload.
        /// </summary>
        protected override void OnLoad()
        {
            this.mIsUnloaded = false;
            // Sets up the sync logic before any playback request can reach it.
            BattleLogicHelper.BattleInit(mSyncLogic);
            RegisterModule<BattlePlaybackConfigModule>(true);
            RegisterModule<LoadingModule>(true);
        }

        public bool PlaybackBattleByToken(string token)
        {
            // Returns false without touching State if a replay is already running.
            if (mSyncLogic.Context.IsReplaying) {
                return false;
            }

            // The factory passed here takes input payloads from the sync logic's data cache
            // through CreateOrReuse.
            bool result = mSyncLogic.Context.BeginToPlaybackBattle(token, () => {
                return mSyncLogic.DataCache.CreateOrReuse<Target.Common.Controllers.GSGameInputPayload>();
            });
            if (result) {
                // Moving into BattlePrepared runs prepareBattleRoom through the State setter.
                this.State = BattlePlaybackState.BattlePrepared;
            }
            return result;
        }

        /// <summary>
        /// True only in BattleStarted. OnBattleTicked passes it to TickPostGameSync every frame.
        /// </summary>
        public bool IsInPlayback
        {
            get
            {
                return this.mBattlePlaybackState == BattlePlaybackState.BattleStarted;
            }
        }

        protected override void OnUpdate(float deltaTime)
        {

            BattleTick(deltaTime);
        }

        /// <summary>
        /// release memorys
        /// </summary>
        protected override void OnUnload()
        {
            // Set first so that a QuitBattle call from here on skips unregistering
            // the playback.
            this.mIsUnloaded = true;
            // Network handlers are cleared and the room left before the logic stops. Setting State
            // to None still sends the tracker and critical-event records. The scene destroyed at
            // the end is the one prepareBattleRoom created.
            BattleRoomAgent.singleton.clearAllEntityHandlers();
            BattleRoomAgent.singleton.clearAllMessageHandlers();
            BattleRoomAgent.singleton.leave();
            mSyncLogic.Stop();
            this.State = BattlePlaybackState.None;

            UnRegisterModule<RobotControllerModule>();
            UnRegisterModule<OverModule>();
            UnRegisterModule<InGameUIModule>();
            UnRegisterModule<MatchModule>();
            UnRegisterModule<BattleMapModule>();
            UnRegisterModule<DeathViewModule>();
            UnRegisterModule<PaintManagerModule>();
            UnRegisterModule<HurtStateModule>();
            UnRegisterModule<BattleStartCountDownModule>();
            UnRegisterModule<BatllePrepareModule>();

            SceneHelper.SetMainCameraEnable(false);
            SceneHelper.SetMainLightEnable(false);
            Timer.KillAll();

            UnRegisterModule<UT_Modules.InGameSyncModule>();
            UT_Core.Scene.Destroy("BilliardsTable_1");
        }

        /// <summary>
        /// Runs every update. When the debug exit toggle is on, Escape opens a confirm alert, and
        /// only the Positive button quits to the lobby.
        /// </summary>
        public void BattleTick(float delta)
        {
            OnBattleTicked(delta);

            if (DebugToggles.InGameExitEnabled && UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            {
                AlertModule alertModule = Module.FindModule<AlertModule>();
                if (alertModule != null)
                {
                    alertModule.SetButtonText(AlertModule.AlertButton.Positive, "Yes");
                    alertModule.SetButtonText(AlertModule.AlertButton.Nagetive, "Cancel");
                    Action<AlertModule.AlertButton> callback = (AlertModule.AlertButton button)
                        =>
                    {
                        if (button == AlertModule.AlertButton.Positive)
                        {
                            QuitBattle(true);
                        }
                    };
                    alertModule.ShowAlert("Do you really want to leave?", callback);
                }
            }
        }

        /// <summary>
        /// mIsUnloaded stops the module from unregistering itself again while OnUnload is already
        /// running. With backToRoleSelect set, the lobby module is registered.
        /// </summary>
        public void QuitBattle(bool backToRoleSelect)
        {
            if (!mIsUnloaded)
            {
                UnRegisterModule<BattlePlaybackModule>();
            }

            if (backToRoleSelect)
            {
                RegisterModule<GameLobbyModule>(true);
            }
        }

        private void battleStart(float time)
        {
            this.BattleTimeLimit = time;
        }

        /// <summary>
        /// Remaining time is floored to whole seconds. For example, with a limit of 1000, start
        /// 10.0 and now 15.3: elapsed is 5.3, left is 994.7 and leftI is 994. When frame sync is
        /// on, the logic is ticked first and the values are recomputed from LogicTime.
        /// </summary>
        protected void OnBattleTicked(float delta)
        {
            float now = UnityEngine.Time.realtimeSinceStartup;
            float bulletTime = now - this.mBattleStartTime;

            float left = BattleTimeLimit - bulletTime;
            int leftI = (int)Math.Floor(left);

            if (DebugToggles.UserFrameSync)
            {
                mSyncLogic.TickUpdate(delta);
                now = (float)mSyncLogic.Context.LogicTime;
                bulletTime = now - this.mBattleStartTime;

                left = BattleTimeLimit - bulletTime;
                leftI = (int)Math.Floor(left);
            }
            // Runs every frame in every state, not only while the battle is running.
            BattleLogicHelper.TickPostGameSync(mSyncLogic, IsInPlayback);

            BattlePlaybackState state = this.State;
            switch (state)
            {
                case BattlePlaybackState.BattleStarted:
                     {
                            // The UI is updated only when the floored seconds differ from
                            // mLastGameTickLeft.
                            if (mLastGameTickLeft != leftI)
                            {
                                InGameUIModule inGameUIModule = FindModule<InGameUIModule>();
                                if (inGameUIModule != null)
                                {
                                    inGameUIModule.SetRemainTime(leftI);
                                }
                            }
                            // Floor makes any fraction below one second count as ended. For
                            // example, left = 0.4 gives 0, and -0.2 gives -1.
                            if (leftI <= 0)
                            {
                                this.State = BattlePlaybackState.BattleOvered;
                            }
                        }
                        break;
            }
        }

        /// <summary>
        /// Both the in-game UI module and the map module must be registered, since the results of
        /// FindModule are used directly.
        /// </summary>
        private void SetBattleWindowsVisible(bool visible)
        {
            if (visible)
            {
                FindModule<InGameUIModule>().mainWindow.Show();
                FindModule<BattleMapModule>().mainWindow.Show();
            }
            else
            {
                FindModule<InGameUIModule>().mainWindow.Hide();
                FindModule<BattleMapModule>().mainWindow.Hide();
            }
        }

        protected void prepareBattleRoom()
        {
            // The three modules are registered before the scene loads, so the scene callback can
            // Init them. Joysticks stay closed until BattleStarted opens them.
            InGameUIModule _inGameUIModule = RegisterModule<InGameUIModule>(false);
            BattleMapModule battleMapModule = RegisterModule<BattleMapModule>(false);
            PaintManagerModule paintManagerModule = RegisterModule<PaintManagerModule>(false);
            Assets.Target.Common.Controllers.Joystick.Joystick.CloseAll();

            UT_Core.Scene.CreateAsync("BilliardsTable_1", (UT_Core.Scene scene, object[] args) =>
            {
                // The scene is placed at the origin and its lightmap loaded. A missing
                // PrefabLightmapData or a load error is only logged, and setup continues.
                scene.MoveTo(0, 0);
                var data= scene.gameObject.GetComponentInChildren<PrefabLightmap.PrefabLightmapData>();
                if (data != null)
                {
                    string  error = data.LoadLightmap();
                    if(!string.IsNullOrEmpty(error))
                    {
                        TDebug.LogError(error);
                    }
                }
                else
                {
                    TDebug.LogError("script PrefabLightmapData is lost");
                }
                battleMapModule.Init(mSyncLogic);
                paintManagerModule.Init();
                createPlayers();
                // State changes last, so the start time and robot controller are set up only after
                // the players exist.
                this.State = BattlePlaybackState.BattleStarted;

                Log("Scene loaded");
            });

        }

        /// <summary>
        /// Builds the roles from the players the log holds, at the places they started from, the
        /// way BattleControllerModule builds them from the room's users; the log's turns move them.
        /// </summary>
        private void createPlayers()
        {
            foreach (PlayerSession logged in mSyncLogic.Context.BattleReplayer.Sessions)
            {
                MMO_User user = new MMO_User();
                user.setId(logged.ID);
                // Fields from the log are cast straight to the role enums. All three levels are
                // fixed at 1.
                user.setDisplay((PlayerDisplay)logged.Profession);
                user.setFaction((Faction)logged.Faction);
                user.setX((float)logged.SpawnPosition.x);
                user.setZ((float)logged.SpawnPosition.y);
                user.setLifeLv(1);
                user.setPowerLv(1);
                user.setAttackLv(1);
                // The Self flag marks the viewer's own role, and SelfRobot is passed to the
                // factory.
                user.IsMine = logged.HasFlag(PlayerSession.Flag.Self);
                user.DisplayName = logged.DisplayName;
                ActorFactory.Instance.CreatePlayer(mSyncLogic, user, logged.HasFlag(PlayerSession.Flag.SelfRobot));
            }
            // The session is applied and the logic sealed only after every logged player has been
            // created.
            BattleLogicHelper.ApplySession(mSyncLogic);
            mSyncLogic.SealToPrepare();
        }

        protected void OnBattleStateChanged(BattlePlaybackState oldState, BattlePlaybackState newState)
        {
            // Every transition is reported to the tracker and bracketed by CriticalEvent
            // Begin/End, including transitions the switch ignores.
            GMTracker.Create(GMTracker.CategoryType.Battle).AppendSegment(GMTracker.SEGMENT_BATTLE_PVP_REPLAY).AppendSegment(newState.ToString()).Send();
            CriticalEvent.Begin(CriticalEventType.BattleState, string.Format("StateChanged[{0} -> {1}]", oldState, newState));
            
            switch (newState)
            {
                case BattlePlaybackState.BattlePrepared:
                    {
                        prepareBattleRoom();
                        break;
                    }
                case BattlePlaybackState.BattleStarted:
                    {
                        this.mBattleStartTime = UnityEngine.Time.realtimeSinceStartup;

                        if (DebugToggles.UserFrameSync)
                        {
                            // Switching to logic time here keeps the start time on the same clock
                            // OnBattleTicked uses.
                            this.mBattleStartTime = (float)mSyncLogic.LogicTimeAsFloat;
                        }

                        // instantiate player controller
                        RobotControllerModule playerControllerModule = RegisterModule<RobotControllerModule>(false);
                        playerControllerModule.InitWithPlayers(mSyncLogic);
                        Assets.Target.Common.Controllers.Joystick.Joystick.OpenAll();
                    }
                    break;
                case BattlePlaybackState.BattleOvered:
                    {
                        // Stops the logic and removes the UI, map and controller. The other battle
                        // modules and the scene stay until OnUnload.
                        this.mSyncLogic.Stop();
                        UnRegisterModule<InGameUIModule>();
                        UnRegisterModule<BattleMapModule>();
                        UnRegisterModule<RobotControllerModule>();
                        Assets.Target.Common.Controllers.Joystick.Joystick.CloseAll();
                    }
                    break;
            }
            CriticalEvent.End(CriticalEventType.BattleState, string.Format("OnBattleStateChanged[{0} -> {1}]", oldState, newState));
        }

        /// <summary>
        /// The field is updated before OnBattleStateChanged runs, so the handlers see the new
        /// state. Assigning the current value does nothing, so prepareBattleRoom cannot run twice
        /// for one playback.
        /// </summary>
        protected BattlePlaybackState State
        {
            get
            {
                return mBattlePlaybackState;
            }
            set
            {
                if (mBattlePlaybackState != value)
                {
                    BattlePlaybackState oldState = mBattlePlaybackState;
                    mBattlePlaybackState = value;
                    this.OnBattleStateChanged(oldState, mBattlePlaybackState);
                }
            }
        }
    }
}
