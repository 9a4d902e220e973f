/*
 * Runs one networked battle from matchmaking to results as a state machine on a shared
 * BattleRoomAgent singleton. OnLoad builds the SyncLogic and registers connection events and
 * server message handlers, and BeginMatch fills the agent's session and config and joins. Server
 * messages and per-frame polling in OnBattleTicked then move the State property, whose setter
 * calls OnBattleStateChanged once for each real change. That handler registers and unregisters UI
 * modules, loads the scene, opens the joysticks, starts robots and stops the sync logic. OnUnload
 * undoes the wiring and destroys the scene, and QuitBattle leaves the room, unregisters this
 * module and can return to the lobby.
 */
namespace Assets.Target.App.Game.Modules
{
	using Assets.Target.App.Game.Battle;
	using Assets.Target.App.Game.Battle.Actors;
	using Assets.Target.App.Game.Utils;
	using Assets.Target.Common.Controllers.Joystick;
	using Assets.Target.Common.Tools;
	using chameleon.sync.controllers.game.actors.role;
  using com.chameleon.moba.data;
	using com.chameleon.moba.entitys;
	using SC;
	using DALRITRO.Basic.Debugger;
	using DALRITRO.Basic.Logging;
	using DALRITRO.Basic.Profiling;
	using DALRITRO.Basic.Trackers;
	using SC.Network;
	using SC.Utils;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using UT_Core;
	using UT_CoreExtension;
	using UT_Data;
	using UT_Modules;
	using UT_Utility;

	/// <summary>
	/// Player makes a match with a specified Battle Room.
	/// </summary>
	public class BattleControllerModule : Module
	{
		#region 字段-具体配置

		/// <summary>
		/// Defaults to 1000 seconds until s2c_BattleStart replaces it with the server duration,
		/// which arrives in milliseconds.
		/// </summary>
		private float m_battleTimeLimit = 1000; //战局时长, 单位秒
		/// <summary>
		/// Set on entering BattleStarted, from wall-clock time or, with the frame-sync toggle on,
		/// from SyncLogic's logic time. OnBattleTicked subtracts it from logic time to get the
		/// elapsed battle time.
		/// </summary>
		private float m_battleStartTime; //战斗开始真实时间
		/// <summary>
		/// Recorded on entering Joined, so the direct-join path can wait at least one second before
		/// it loads the room.
		/// </summary>
		private float m_matchBeginTime; //组队开始真实时间

		/// <summary>
		/// Written only through State, so that OnBattleStateChanged runs on every change.
		/// </summary>
		private BattleState m_battleState; //战斗流程状态

		/// <summary>
		/// Acts as a floor: s2c_BattleStart only ever raises it. A server value of 180 keeps 250,
		/// while 400 gives 400.
		/// </summary>
		private int m_delayMinLimit = 250; //战斗中最小延迟时间毫秒

		/// <summary>
		/// Rebuilt on every OnLoad, as either the debuggable variant or the plain one, always in
		/// Default mode.
		/// </summary>
		public DALRITRO.Sync.Controllers.SyncLogic SyncLogic { get; private set; }
		#endregion  

		#region 字段-迭代

		/// <summary>
		/// BeginMatch compares the model value against this; a model of 10 or more takes the
		/// direct-join path.
		/// </summary>
		private const int C_DEBUG_NUMBER_OF_PLAYER = 10;
		/// <summary>
		/// When true, s2c_startLoading and s2c_BattleStart no longer move State. Instead, the
		/// Joined tick moves it to StartLoadRoom and the prepare-screen callback moves it to
		/// ShowSceneAnim. Nothing in this class sets it back to false.
		/// </summary>
		private bool m_DebugDirectryJoin = false; 		//直接加入房间
		/// <summary>
		/// QuitBattle checks this flag so it does not unregister this module once unloading has
		/// begun.
		/// </summary>
		private bool m_isUnloaded = false;

		#endregion

		#region tracking

		/// <summary>
		/// Set by BeginMatch from the room entry for the map id. PrepareBattleRoom creates the
		/// scene by this name and OnUnload destroys it.
		/// </summary>
		private string mSceneName;
		private float mLastTrackTime = 0.0f;
		/// <summary>
		/// Minimum number of battle seconds between two tick tracking reports.
		/// </summary>
		private readonly int TRACK_DURATION = 10;
		/// <summary>
		/// Set when the battle starts and cleared on battle over and on unload. The session handler
		/// reads it to feed robot input.
		/// </summary>
		private RobotControllerModule mRobotControllerModule = null;
		#endregion 

		public BattleControllerModule()
		{
		}

		/// <summary>
		/// Wraps the formatted text in a rich-text colour tag before logging it.
		/// </summary>
		protected void Log(string format, params object[] para)
		{
			TDebug.Log("<color=#00FFFF>BattleControllerModule:{0}</color>", string.Format(format, para));
		}

		#region 进入退出

		/// <summary>
		/// Order matters here: SyncLogic must exist before the session handler is subscribed and
		/// before BattleInit receives it. The message handlers are registered on the shared agent,
		/// and OnUnload clears all of them together.
		/// </summary>
		protected override void OnLoad()
		{
			DALRITRO.Sync.Controllers.SyncLogic.GameMode mode = DALRITRO.Sync.Controllers.SyncLogic.GameMode.Default;
			if (DebugToggles.SyncLogicDebugEnabled) { SyncLogic = new DALRITRO.Sync.SyncLogicDebugable(mode); }
			else { SyncLogic = new DALRITRO.Sync.Controllers.SyncLogic(mode); }

			m_isUnloaded = false;

			SyncLogic.OnHandlePlayerSession += onSyncLogicnHandlePlayerSession;

			BattleLogicHelper.BattleInit(SyncLogic);

			Singleton<BattleRoomAgent>.singleton.OnConnected += OnAgentConnected;
			Singleton<BattleRoomAgent>.singleton.OnDisconnected += OnAgentDisconnected;

			Singleton<BattleRoomAgent>.singleton.addMessageHandler<c2c_BattleLoaded>(onReceive_c2c_BattleLoaded);
			Singleton<BattleRoomAgent>.singleton.addMessageHandler<s2c_BattleStart>(onReceive_s2c_BattleStart);
			Singleton<BattleRoomAgent>.singleton.addMessageHandler<s2c_startLoading>(onReceive_s2c_startLoading);
			Singleton<BattleRoomAgent>.singleton.addMessageHandler<s2c_BattleOver>(onReceive_s2c_BattleOver);
			Singleton<BattleRoomAgent>.singleton.addMessageHandler<Resp_BattleReport>(onReceive_Resp_BattleReport);
			Singleton<BattleRoomAgent>.singleton.addMessageHandler<s2c_BattleResult>(onReceive_s2c_BattleResult);
			Singleton<BattleRoomAgent>.singleton.addMessageHandler<s2c_error>(onReceive_s2c_error);

			// Because mode is fixed to Default above, the frame-sync toggle alone decides whether
			// turn and hash-error messages are handled.
			if (DebugToggles.UserFrameSync && mode == DALRITRO.Sync.Controllers.SyncLogic.GameMode.Default)
			{
				Singleton<BattleRoomAgent>.singleton.addMessageHandler<s2c_turn>(onReceieve_s2c_turn);
				Singleton<BattleRoomAgent>.singleton.addMessageHandler<s2c_hashError>(onReceieve_s2c_hashError);
			}
		}

		/// <summary>
		/// SyncLogic calls this for each player session to bind an input source. The local player's
		/// session gets the joystick payload. A robot session owned by this client gets that
		/// robot's payload, but only if the robot module exists and the robot has one. Any other
		/// session is left as it is.
		/// </summary>
		private void onSyncLogicnHandlePlayerSession(DALRITRO.Sync.Data.PlayerSession session)
		{
			if (session.HasFlag(DALRITRO.Sync.Data.PlayerSession.Flag.Self)) { session.Input.Payload = Assets.Target.Common.Controllers.GSGameJoystickInputPayload.Instance.Payload; }
			if (session.HasFlag(DALRITRO.Sync.Data.PlayerSession.Flag.SelfRobot) && mRobotControllerModule != null)
			{
				AIPlayer robot = mRobotControllerModule.GetRobotByID(session.ID);
				if (robot != null && robot.InputPayload != null) { session.Input.Payload = robot.InputPayload; }
			}
		}

		/// <summary>
		/// The flag is set first, so any QuitBattle call from a still-open alert skips
		/// re-unregistering this module. Setting State to None reaches the default branch of the
		/// change handler, so only tracking runs.
		/// </summary>
		protected override void OnUnload()
		{
			m_isUnloaded = true;

			SyncLogic.OnHandlePlayerSession -= onSyncLogicnHandlePlayerSession;
			SyncLogic.Stop();
			State = BattleState.None;

			Singleton<BattleRoomAgent>.singleton.OnConnected -= OnAgentConnected;
			Singleton<BattleRoomAgent>.singleton.OnDisconnected -= OnAgentDisconnected;

			// This clears every entity and message handler on the singleton agent, not just the
			// ones this class added.
			Singleton<BattleRoomAgent>.singleton.clearAllEntityHandlers();
			Singleton<BattleRoomAgent>.singleton.clearAllMessageHandlers();

			Singleton<BattleRoomAgent>.singleton.leave();

			// Removes any Animator left on the named scene object, so the next battle starts
			// without it.
			GameObject cameraAnim = Agent.scenes.GetGameObject("相机");
			if (cameraAnim != null)
			{
				Animator anim1 = cameraAnim.GetComponent<Animator>();
				if (null != anim1)
				{
					UnityEngine.Object.Destroy(anim1);
				}
			}

			Module.UnRegisterModule<RobotControllerModule>();
			mRobotControllerModule = null;
			Module.UnRegisterModule<OverModule>();
			Module.UnRegisterModule<InGameUIModule>();
			Module.UnRegisterModule<BattleEndCountdownModule>();
			Module.UnRegisterModule<MatchModule>();
			Module.UnRegisterModule<BattleMapModule>();
			Module.UnRegisterModule<DeathViewModule>();
			Module.UnRegisterModule<PaintManagerModule>();
			Module.UnRegisterModule<HurtStateModule>();
			Module.UnRegisterModule<BattleStartCountDownModule>();
			Module.UnRegisterModule<BatllePrepareModule>();
			Module.UnRegisterModule<TutorialModule>();
			Module.UnRegisterModule<chameleon.sync.module.SyncLogicHudModule>();

			SceneHelper.SetMainCameraEnable(false);
			SceneHelper.SetMainLightEnable(false);

			// Kills every running timer, not only those created by this module.
			Timer.KillAll();

			Module.UnRegisterModule<InGameSyncModule>();

			Scene.Destroy(mSceneName);
		}

		/// <summary>
		/// Each frame refreshes the joysticks before ticking the battle, so the sync input sees the
		/// current stick state.
		/// </summary>
		protected override void OnUpdate(float deltaTime)
		{
			Joystick.Refresh(deltaTime);
			BattleTick(deltaTime);
		}
		#endregion

		#region Battle Flow Control

		/// <summary>
		/// Player starts a match.
		/// </summary>
		public void BeginMatch(long uid, string playerName, int profession, int roleDbId, int model, bool isTutorial, int pos, int mapid)
		{
			// The session and config are written even when the agent is already connected.
			// Joining, and resetting State to None, happen only when it is not connected; the
			// later OnConnected event then moves State to Joined.
			Singleton<BattleRoomAgent>.singleton.Session.PlayerId = uid;
			Singleton<BattleRoomAgent>.singleton.Session.PlayerName = playerName;
			Singleton<BattleRoomAgent>.singleton.Session.Profession = profession;
			Singleton<BattleRoomAgent>.singleton.Session.RoleDbId = roleDbId;

			Singleton<BattleRoomAgent>.singleton.Config.Model = model;
			Singleton<BattleRoomAgent>.singleton.Config.IsTutorial = isTutorial;
			Singleton<BattleRoomAgent>.singleton.Config.Pos = pos;
			Singleton<BattleRoomAgent>.singleton.Config.Mapid = mapid;

			if (!Singleton<BattleRoomAgent>.singleton.IsConnected)
			{
				Singleton<BattleRoomAgent>.singleton.join();
				State = BattleState.None;

				// For example, a model of 10 turns on direct join, while a model of 5 keeps the
				// normal server-driven flow.
				if (model >= BattleControllerModule.C_DEBUG_NUMBER_OF_PLAYER)
				{
					m_DebugDirectryJoin = true;
				}
			}

			// The scene name is resolved from the map id on every call, whether or not a join was
			// started.
			DRoom map = DRoom.GetRoom(Singleton<BattleRoomAgent>.singleton.Config.Mapid);
			mSceneName = map.sceneName;
		}

		/// <summary>
		/// The battle tick runs first. With the in-game exit toggle on, Escape then opens a
		/// confirmation alert: the positive button quits to the lobby, and any other button just
		/// closes it.
		/// </summary>
		public void BattleTick(float delta)
		{
			OnBattleTicked(delta);

			if (DebugToggles.InGameExitEnabled && Input.GetKeyDown(KeyCode.Escape))
			{
				AlertModule alertModule = Module.FindModule<AlertModule>();
				if (alertModule != null)
				{
					alertModule.SetButtonText(AlertModule.AlertButton.Positive, "Yes");
					alertModule.SetButtonText(AlertModule.AlertButton.Nagetive, "Cancel");
					Action<AlertModule.AlertButton> handler =
						(button) =>
						{
							if (button == AlertModule.AlertButton.Positive)
							{
								QuitBattle(true);
							}
						};
					alertModule.ShowAlert("Do you really want to leave?", handler); //是否确定离开
				}
			}
		}

		/// <summary>
		/// Leaves the room and stops sync before this module is unregistered, then optionally
		/// registers the lobby module.
		/// </summary>
		public void QuitBattle(bool backToRoleSelect)
		{
			Singleton<BattleRoomAgent>.singleton.leave();
			SyncLogic.Stop();

			if (!m_isUnloaded) { Module.UnRegisterModule<BattleControllerModule>(); }
			if (backToRoleSelect)
			{
				Module.RegisterModule<GameLobbyModule>(true);
			}
		}


		/// <summary>
		/// Entering Joined records the match start time and unblocks message events on the agent.
		/// </summary>
		private void OnAgentConnected()
		{
			State = BattleState.Joined;
		}

		/// <summary>
		/// Only BattleResult counts as over, so a disconnect during BattleOvered still raises the
		/// alert.
		/// </summary>
		private bool IsBattleOver()
		{
			if (this.State == BattleState.BattleResult)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The disconnect is always tracked. Once the result has arrived it returns quietly;
		/// otherwise an alert offers to quit to the lobby.
		/// </summary>
		private void OnAgentDisconnected()
		{
			CriticalEvent.Begin(CriticalEventType.BattleState, "OnAgentDisconnected");
			GMTracker.Create(GMTracker.CategoryType.Session)
				.AppendSegment("network.disconnect")
				.Send();

			if (IsBattleOver())
			{
				CriticalEvent.Trace(CriticalEventType.BattleState, "OnAgentDisconnected.battleover");
				return;
			}
			string alertMessage = "Network Disconnected. The battle has ended.";  //网络断开jiesushu
			AlertModule alert = Module.FindModule<AlertModule>();
			if (alert != null)
			{
				alert.SetButtonText(AlertModule.AlertButton.Positive, "Quit Now");  //直接退出
				Action<AlertModule.AlertButton> handler =
					button =>
					{
						if (button == AlertModule.AlertButton.Positive)
						{
							this.QuitBattle(true);
						}
					};
				alert.ShowAlert(alertMessage, handler);
			}
			CriticalEvent.End(CriticalEventType.BattleState, "OnAgentDisconnected");
		}

		/// <summary>
		/// Marks the player whose load-finished message arrived as ready on the prepare screen, if
		/// that screen is registered.
		/// </summary>
		private void onReceive_c2c_BattleLoaded(SFSMessage msg)
		{
			c2c_BattleLoaded data = msg as c2c_BattleLoaded;

			BatllePrepareModule prepareModule = Module.FindModule<BatllePrepareModule>();
			if (prepareModule != null)
			{
				prepareModule.SetPlayerPrepared(data.getPlayerid());
			}
		}

		private void onReceive_s2c_BattleStart(SFSMessage msg)
		{
			s2c_BattleStart data = msg as s2c_BattleStart;
			// Converts milliseconds to seconds; for example, 180000 ms becomes 180 s.
			m_battleTimeLimit = data.getDuration() * 0.001f; //ms --> s
			// Resets the tracking clock so the first tick report comes after TRACK_DURATION
			// seconds of battle.
			mLastTrackTime = 0.0f;

			// In direct-join mode the prepare-screen callback starts the camera animation instead.
			if (!m_DebugDirectryJoin)
			{
				State = BattleState.ShowSceneAnim;
			}

			m_delayMinLimit = Mathf.Max(data.getDelayminlimit(), m_delayMinLimit);
			LagModule lag = Module.FindModule<LagModule>();
			if (lag != null) { lag.SetDelayMinLimit(m_delayMinLimit); }

			this.Log("onReceive_s2c_BattleStart:time={0} delaymin={1}", m_battleTimeLimit, m_delayMinLimit);
		}

		private void onReceive_s2c_startLoading(SFSMessage msg)
		{
			s2c_startLoading data = msg as s2c_startLoading;

			if (!m_DebugDirectryJoin)
			{
				State = BattleState.StartLoadRoom;
			}

			this.Log("onReceive_s2c_startLoading");
		}

		/// <summary>
		/// Entering BattleOvered shows the result window and tears down the in-battle modules.
		/// </summary>
		private void onReceive_s2c_BattleOver(SFSMessage msg)
		{
			State = BattleState.BattleOvered;
		}

		/** @param msg BattleReport */
		private void onReceive_Resp_BattleReport(SFSMessage msg)
		{
		}

		/** @param msg BattleResult */
		private void onReceive_s2c_BattleResult(SFSMessage msg)
		{
			AnalyticsTracker.Create(AnalyticsTracker.TrackerCategory.BattleStatet).AddMeta("state", "(8)battleresult").Send();

			s2c_BattleResult data = msg as s2c_BattleResult;
			OverModule over = Module.FindModule<OverModule>();
			if (over != null)
			{
				// The red and blue scores and the result go to the over screen before State moves
				// to BattleResult, which stops the sync logic.
				over.SetBattleResult(data.getRed(), data.getBlue(), data.getResult());
			}
			State = BattleState.BattleResult;
		}

		/// <summary>
		/// Any server error shows an alert where every button quits to the lobby. It also moves to
		/// BattleResult, so sync stops and a later disconnect raises no second alert.
		/// </summary>
		private void onReceive_s2c_error(SFSMessage msg)
		{
			s2c_error data = msg as s2c_error;

			AnalyticsTracker.Create(AnalyticsTracker.TrackerCategory.BattleStatet)
				.AddMeta("state", "(-8)battlefailed")
				.AddMeta("error", "data.getErrorCode()")
				.Send();

			AlertModule alert = Module.FindModule<AlertModule>();
			if (alert != null)
			{
				Action<AlertModule.AlertButton> handler =
					(button) =>
					{
						this.QuitBattle(true);
					};
				alert.SetButtonText(AlertModule.AlertButton.Positive, "OK"); //确定
				alert.ShowAlert("Unexpected server error occurred.", handler); //发生不可预知的服务端错误。
			}

			State = BattleState.BattleResult;
		}

		private void onReceieve_s2c_turn(SFSMessage msg)
		{
			s2c_turn data = msg as s2c_turn;
			// A message of another type casts to null and is dropped without reaching the
			// receiver.
			if (data == null) { return; }
			SyncLogic.Receiver.Receive_s2c_turn(data);
		}

		private void onReceieve_s2c_hashError(SFSMessage msg)
		{
			s2c_hashError data = msg as s2c_hashError;
			if (data == null) { return; }
			SyncLogic.Receiver.Receive_s2c_hashError(data);
		}

		#endregion  //end-region-battle-flow

		#region  Battle On Ticked

		protected void OnBattleTicked(float delta)
		{
			// The wall-clock values computed here are replaced below by values taken from logic
			// time, after SyncLogic has advanced.
			float realtime = Time.realtimeSinceStartup;
			float battleTime = realtime - this.m_battleStartTime;
			float battleTimeRemain = this.m_battleTimeLimit - battleTime;
			int battleTimeRemainSecond = (int)Math.Floor(battleTimeRemain);

			SmartProfiler.Instance.BeginSample(SmartProfiler.Category.Battle, "SyncLogic.Tick");
			SyncLogic.TickUpdate(delta);
			SmartProfiler.Instance.EndSample(SmartProfiler.Category.Battle, "SyncLogic.Tick");

			SmartProfiler.Instance.BeginSample(SmartProfiler.Category.Battle, "PostGameSync.Tick");
			// The second argument is true only while State is BattleStarted.
			BattleLogicHelper.TickPostGameSync(SyncLogic, State == BattleState.BattleStarted);
			SmartProfiler.Instance.EndSample(SmartProfiler.Category.Battle, "PostGameSync.Tick");

			// The countdown follows simulation time. For example, start 12.0, logic time 72.4 and
			// limit 180 give 60.4 s elapsed, 119.6 s remaining and 119 shown.
			realtime = (float)SyncLogic.LogicTimeAsFloat;//同步更新battletime
			battleTime = realtime - this.m_battleStartTime;
			battleTimeRemain = this.m_battleTimeLimit - battleTime;
			battleTimeRemainSecond = (int)Math.Floor(battleTimeRemain);

			switch (this.State)
			{
				// Shows the joined count against a capacity of twice the model value; a model of 5
				// gives 10 slots. Direct join moves on once at least one user is present and more
				// than one second has passed.
				case BattleState.Joined:
					{
						float matchTime = Time.realtimeSinceStartup - m_matchBeginTime;
						int numOfPlayers = Singleton<BattleRoomAgent>.singleton.UserCount;
						MatchModule matchModule = Module.FindModule<MatchModule>();
						if (matchModule != null)
						{
							matchModule.SetUserCount(numOfPlayers, Singleton<BattleRoomAgent>.singleton.Config.Model * 2);
						}
						if (m_DebugDirectryJoin && numOfPlayers >= 1 && matchTime > 1.0f)
						{
							State = BattleState.StartLoadRoom;
						}
					}
					break;

				// Waits until the agent knows the local player, because the room setup in
				// RoomReady reads it.
				case BattleState.StartLoadRoom:
					if (Singleton<BattleRoomAgent>.singleton.PlayerSelf != null)
					{
						State = BattleState.RoomReady;
					}
					break;

				// Polls the camera Animator on layer 0 each frame. When that layer reaches the
				// state named "done", the Animator is destroyed and the battle moves to Prepared.
				case BattleState.ShowSceneAnim:
					{
						Animator anim = Camera.main.gameObject.GetComponent<Animator>();
						if (null != anim)
						{
							AnimatorStateInfo aniInfo = anim.GetCurrentAnimatorStateInfo(0);
							if (aniInfo.IsName("done"))
							{
								UnityEngine.Object.Destroy(anim);
								State = BattleState.Prepared;
							}
						}
					} break;

				case BattleState.BattleStarted:
					{
						InGameUIModule inGameUIModula = Module.FindModule<InGameUIModule>();
						if (inGameUIModula != null)
						{
							inGameUIModula.SetRemainTime(battleTimeRemainSecond);
						}

						BattleEndCountdownModule endCountdown = Module.FindModule<BattleEndCountdownModule>();
						if (endCountdown != null)
						{
							endCountdown.SetRemainTime(battleTimeRemainSecond);
						}

						// The tracker and the tutorial both receive elapsed battle time in logic
						// seconds.
						trackBattleTick(battleTime);
						TutorialModule tutorialModule = Module.FindModule<TutorialModule>();
						if (tutorialModule != null)
						{
							tutorialModule.TutorialBattleTickTrack(battleTime);
						}

						// The flooring ends the battle early. For example, 0.7 s remaining floors
						// to 0, so the battle is over on that tick; a negative remainder also ends
						// it.
						if (battleTimeRemainSecond <= 0)
						{
							State = BattleState.BattleOvered;
						}
					} break;
			}
		}

		/// <summary>
		/// 战局状态变化事件
		/// </summary>
		protected void OnBattleStateChanged(BattleState oldState, BattleState newState)
		{
			// Each real transition is reported to the tracker with the battle token and the new
			// state's name, and is bracketed by critical-event begin and end markers.
			GMTracker.Create(GMTracker.CategoryType.Battle)
				.AppendSegment(GMTracker.SEGMENT_BATTLE_PVP_STATE)
				.AppendSegment(Singleton<BattleRoomAgent>.singleton.BattleToken)
				.AppendSegment(newState.ToString())
				.Send();
			CriticalEvent.Begin(CriticalEventType.BattleState, string.Format("StateChanged[{0} -> {1}]", oldState, newState));
			switch (newState)
			{
				// Init returns to the lobby and drops the over screen.
				case BattleState.Init:
					{
						Module.UnRegisterModule<OverModule>();
						Module.RegisterModule<GameLobbyModule>(true);
					}
					break;
				case BattleState.Joined:
					{
						m_matchBeginTime = Time.realtimeSinceStartup;
						Singleton<BattleRoomAgent>.singleton.BlockMessageEvent = false;
					}
					break;
				// RoomReady turns on the camera and light, builds the battle modules and scene,
				// and switches the music.
				case BattleState.RoomReady:
					{
						AnalyticsTracker.Create(AnalyticsTracker.TrackerCategory.BattleStatet).AddMeta("state", "(3)matchdone").Send();
						SceneHelper.SetMainCameraEnable(true);
						SceneHelper.SetMainLightEnable(true);

						this.PrepareBattleRoom();
						GameModule game = Module.FindModule<GameModule>();
						game.StopAudio();
						game.PlayAudio(EMusic.battle_field_in); //播放战斗准备音乐
					}
					break;
				case BattleState.ShowSceneAnim:
					// The prepare screen is hidden, entity events are unblocked, and a camera
					// Animator is attached or reused. A non-Blue faction gets the South controller
					// and Blue gets the North one; OnBattleTicked then waits for that animation to
					// reach "done".
					AnalyticsTracker.Create(AnalyticsTracker.TrackerCategory.BattleStatet).AddMeta("state", "(4)battlebegin").Send();
					BatllePrepareModule prepareModule = Module.FindModule<BatllePrepareModule>();
					if (prepareModule != null)
					{
						prepareModule.Hide();
					}

					Singleton<BattleRoomAgent>.singleton.BlockEntityEvent = false;
					if (null != Camera.main.gameObject)
					{
						Animator anim = Camera.main.gameObject.GetComponent<Animator>();
						if (null == anim)
						{
							anim = Camera.main.gameObject.AddComponent<Animator>();
						}
						string aniName = Singleton<BattleRoomAgent>.singleton.PlayerSelf.getFaction() != Faction.Blue ? "TravelCamerSouthAC" : "TravelCamerNorthAC";
						anim.runtimeAnimatorController = AssetLoader.LoadAsset<RuntimeAnimatorController>(ManifestType.scene, "scenecommon/res.assetbundle", aniName);
					}
					break;
				case BattleState.Prepared:
					AnalyticsTracker.Create(AnalyticsTracker.TrackerCategory.BattleStatet).AddMeta("state", "(5)battleprepared").Send();
					// Starts a 2.9-second countdown whose callback moves State to BattleStarted,
					// and shows the battle windows.
					Camera.main.fieldOfView = 60;
					Module.FindModule<BattleStartCountDownModule>().CountdownStart(2.9f, () =>
					{
						this.State = BattleState.BattleStarted;
					});
					//显示界面
					this.SetBattleWindowsVisible(true);
					break;
				case BattleState.BattleStarted:
					{
						AnalyticsTracker.Create(AnalyticsTracker.TrackerCategory.BattleStatet).AddMeta("state", "(6)battlestart").Send();
						// This is the reference point for the remaining time. With frame sync on
						// it switches to logic time, which matches the logic-time reading in
						// OnBattleTicked.
						this.m_battleStartTime = Time.realtimeSinceStartup;
						if (DebugToggles.UserFrameSync)
						{
							this.m_battleStartTime = (float)SyncLogic.LogicTimeAsFloat;
						}

						InGameSyncModule inGameSyncModule = Module.FindModule<InGameSyncModule>();
						if (inGameSyncModule != null) { inGameSyncModule.SetControlPanelEnable(true); }

						// Move and fire controllers are attached before all joysticks open, so
						// input is live from the first battle tick.
						Joystick jMove = Joystick.Find("JMove");
						if (jMove != null) { jMove.Attach<MoveController>(); }

						Joystick jFire = Joystick.Find("JFire");
						if (jFire != null) { jFire.Attach<FireController>(); }

						Joystick.OpenAll(); //开启摇杆

						//移动和操作轮盘
						this.mRobotControllerModule = Module.RegisterModule<RobotControllerModule>();
						this.mRobotControllerModule.InitWithPlayers(SyncLogic);

						OverModule overModule = Module.RegisterModule<OverModule>();
						if (overModule == null) { break; }
						overModule.Init(SyncLogic);
						if (overModule == null) { break; }
						overModule.RecordRoleData();
					}
					break;
				case BattleState.BattleOvered:
					{
						AnalyticsTracker.Create(AnalyticsTracker.TrackerCategory.BattleStatet).AddMeta("state", "(7)battleover").Send();
						OverModule overModule = Module.FindModule<OverModule>();
						if (overModule != null) { overModule.ShowWindow(); }

						// These locals are filled only through the callback. If it is not invoked
						// before FinishTutorial runs, the tutorial receives 0 and 0.
						float mySideResult = 0.0f, otherSideResult = 0.0f;
						if (overModule != null)
						{
							overModule.CalculateBattleResult((mySideScore, otherSideScore) =>
							{
								mySideResult = mySideScore;
								otherSideResult = otherSideScore;
							});
						}

						// The in-battle HUD, map, countdown, robots and sync panel are removed,
						// joysticks close, and the agent is flagged to ignore requests.
						Module.UnRegisterModule<chameleon.sync.module.SyncLogicHudModule>();
						Module.UnRegisterModule<InGameUIModule>();
						Module.UnRegisterModule<BattleEndCountdownModule>();
						Module.UnRegisterModule<BattleMapModule>();
						Singleton<BattleRoomAgent>.singleton.IgnoreRequest = true;

						Module.UnRegisterModule<RobotControllerModule>();
						this.mRobotControllerModule = null;

						InGameSyncModule inGameSyncModule = Module.FindModule<InGameSyncModule>();
						if (inGameSyncModule != null) { inGameSyncModule.SetControlPanelEnable(false); }
						Joystick.CloseAll(); //关闭摇杆

						Module.UnRegisterModule<InGameSyncModule>();

						TutorialModule tutorialModule = Module.FindModule<TutorialModule>();
						if (tutorialModule != null) { tutorialModule.FinishTutorial(mySideResult, otherSideResult); }
						Module.UnRegisterModule<TutorialModule>();
					}
					break;
				case BattleState.BattleResult:
					// Stopping here ends the simulation. OnUnload and QuitBattle call Stop again.
					SyncLogic.Stop();
					break;
				default:
					break;
			}

			CriticalEvent.End(CriticalEventType.BattleState, string.Format("OnBattleStateChanged[{0} -> {1}]", oldState, newState));
		}
		#endregion //end-region-battle-ontick

		/// <summary>
		/// The setter is a no-op for the current value. The change handler runs after the field is
		/// updated, so a handler that sets State again starts a nested transition.
		/// </summary>
		protected BattleState State
		{
			get
			{
				return m_battleState;
			}

			set
			{
				if (m_battleState != value)
				{
					BattleState oldState = m_battleState;
					m_battleState = value;
					OnBattleStateChanged(oldState, m_battleState);
				}
			}
		}

		/// <summary>
		/// True only between the start countdown ending and the battle being over.
		/// </summary>
		public bool IsInBattle
		{
			get
			{
				return m_battleState == BattleState.BattleStarted;
			}
		}

		/// <summary>
		/// Throttles reports to one per 10 battle seconds. With the last report at 20, a time of
		/// 29.9 is skipped and 30.1 sends and stores 30.1. Each tracker sits in its own try block,
		/// so one failure does not block the other or the timestamp update.
		/// </summary>
		private void trackBattleTick(float battleTime)
		{
			float elapsed = battleTime - mLastTrackTime;
			if (elapsed >= TRACK_DURATION)
			{
				//ga tracking
				try
				{
					AnalyticsTracker.Create(AnalyticsTracker.TrackerCategory.BattleTick)
						.AddMeta("time", Mathf.CeilToInt(battleTime).ToString())
						.AddMeta("lag", Singleton<BattleRoomAgent>.singleton.Statistic.DelayStatistic.Current.ToString())
						.Send();
				}
				catch (Exception) { }

				//gm tracking
				try
				{
					LogicRole player = LogicRole.Self;
					// These stay empty when there is no local role, but the report is still sent.
					string kd = string.Empty, operation = string.Empty, more = string.Empty;
					if (player != null)
					{
						kd = player.Statistician.KDShortDump();
						operation = player.Statistician.OperationShortDump();
						more = string.Format("{0}.{1}.{2}.{3}",
							(int)player.AbilitySystem.Properties[DALRITRO.AbilitySystem.Properties.PropertyKey.Score].Value,
							(int)player.AbilitySystem.Properties[DALRITRO.AbilitySystem.Properties.PropertyKey.Health].Value,
							(int)player.AbilitySystem.Properties[DALRITRO.AbilitySystem.Properties.PropertyKey.Mana].Value,
							(int)player.AbilitySystem.Properties[DALRITRO.AbilitySystem.Properties.PropertyKey.Power].Value);
					}

					GMTracker.Create(GMTracker.CategoryType.Battle)
						.AppendSegment(GMTracker.SEGMENT_BATTLE_PVP_GAMEPLAY_TICK)
						.AppendSegment(Mathf.CeilToInt(battleTime).ToString())
						.AppendSegment(AppBase.FPS.ToString())
						.AppendSegment(Singleton<BattleRoomAgent>.singleton.Statistic.DelayStatistic.Current.ToString())
						.AppendSegment(SyncLogic.LagTurnCount.ToString())
						.AppendSegment(kd)
						.AppendSegment(operation)
						.AppendSegment(more)
						.Send();
				}
				catch (Exception) { }

				mLastTrackTime = battleTime;
			}
		}

		/// <summary>
		/// Neither module is null-checked, so this needs PrepareBattleRoom to have registered
		/// InGameUIModule and BattleMapModule first.
		/// </summary>
		private void SetBattleWindowsVisible(bool visible)
		{
			if (visible)
			{
				InGameUIModule inGameUIModula = Module.FindModule<InGameUIModule>();
				inGameUIModula.mainWindow.Show();
				inGameUIModula.SetScoreStringVisible(true);
				inGameUIModula.SetStateStringVisible(true);

				BattleMapModule map = Module.FindModule<BattleMapModule>();
				map.mainWindow.Show();
			}
			else
			{
				InGameUIModule inGameUIModula = Module.FindModule<InGameUIModule>();
				inGameUIModula.mainWindow.Hide();

				BattleMapModule map = Module.FindModule<BattleMapModule>();
				map.mainWindow.Hide();
			}
		}

		/// <summary>
		/// Swaps the lobby modules for the battle modules, shows the prepare screen and closes the
		/// joysticks. The scene then loads asynchronously; its callback places it at the origin,
		/// loads lightmaps, initialises the paint and map modules, reports loading done and creates
		/// the players.
		/// </summary>
		protected void PrepareBattleRoom()
		{
			Module.UnRegisterModule<GameLobbyModule>();
			Module.UnRegisterModule<MatchModule>();
			Module.UnRegisterModule<FirstBattleModule>();

			Module.RegisterModule<chameleon.sync.module.SyncLogicHudModule>(true);
			Module.RegisterModule<InGameUIModule>();
			Module.RegisterModule<BattleEndCountdownModule>(true);

			InGameSyncModule inGameSyncModule = Module.RegisterModule<InGameSyncModule>(true);
			if (inGameSyncModule != null)
			{
				inGameSyncModule.SetControlPanelEnable(false); //camera关系，暂时不能开启新手指引
			}

			Module.RegisterModule<DeathViewModule>();
			Module.RegisterModule<HurtStateModule>();
			Module.RegisterModule<BattleStartCountDownModule>();
			BattleMapModule battleMapModule = Module.RegisterModule<BattleMapModule>();
			PaintManagerModule paintModule = Module.RegisterModule<PaintManagerModule>();
			BatllePrepareModule prepareModule = Module.RegisterModule<BatllePrepareModule>(true);
			if (prepareModule != null)
			{
				// The callback moves to ShowSceneAnim only in direct-join mode; otherwise
				// s2c_BattleStart does that.
				prepareModule.ShowAndWaiting(() =>
				{
					if (m_DebugDirectryJoin)
					{
						State = BattleState.ShowSceneAnim;
					}
				}, Singleton<BattleRoomAgent>.singleton.GetAllUsers(), Singleton<BattleRoomAgent>.singleton.PlayerSelf, m_DebugDirectryJoin);
			}

			Joystick.CloseAll(); //关闭摇杆
			Scene.CreateAsync(mSceneName, (scene, args) =>
			{
				scene.MoveTo(0, 0);
				PrefabLightmap.PrefabLightmapData lm = scene.gameObject.GetComponentInChildren<PrefabLightmap.PrefabLightmapData>();
				if (lm != null)
				{
					String errorInfo = lm.LoadLightmap();
					if (!String.IsNullOrEmpty(errorInfo)) { TDebug.LogError(errorInfo); }
				}
				else { TDebug.LogError("script PrefabLightmapData is lost"); }

				paintModule.Init();
				battleMapModule.Init(SyncLogic);

				if (Singleton<BattleRoomAgent>.singleton.PlayerSelf != null)
				{
					RequestHelper.LoadedBattle(Singleton<BattleRoomAgent>.singleton.PlayerSelf.getId());
				}
				else { TDebug.LogError("my MMO_User is lost"); }

				Log("Scene loaded");

				//从房间选手创建场景里的对应的本地实体
				createPlayers();
			});
		}

		/// <summary>
		/// Hands the battle token to SyncLogic and turns on battle logging. Actors are created in
		/// ascending user-id order, whatever order the agent's list is in. SealToPrepare runs only
		/// after every player exists and the sessions are applied.
		/// </summary>
		private void createPlayers()
		{
			string token = Singleton<BattleRoomAgent>.singleton.BattleToken;

			SyncLogic.SetBattleToken(token);
			SyncLogic.RecordBattleLogEnabled(true);

			List<MMO_User> userList = Singleton<BattleRoomAgent>.singleton.GetAllUsers();
			userList.Sort((left, right) => { return left.getId() - right.getId(); });
			MMO_User self = userList.Find((user) => { return user.IsMine; });

			foreach (MMO_User user in userList)
			{
				bool control = false;
				if (self != null)
				{
					// Control is given to users whose parent id is the local user's id; for
					// example, with a self id of 7, a user with parent id 7 gets control. With no
					// local user, no one gets control.
					control = user.getParentid()==self.getId();
				}
				ActorFactory.Instance.CreatePlayer(SyncLogic, user, control);
			}

			BattleLogicHelper.ApplySession(SyncLogic);
			SyncLogic.SealToPrepare();
		}

		/// <summary>
		/// The numeric values follow the order a normal battle moves through. None is the reset
		/// value used on join and unload.
		/// </summary>
		protected enum BattleState
		{
			None = 0,
			Init = 1,
			Joined = 2,
			StartLoadRoom = 3,
			RoomReady = 4,
			ShowSceneAnim = 5,
			Prepared = 6,
			BattleStarted = 7,
			BattleOvered = 8,
			BattleResult = 9,
		}
	}
}
