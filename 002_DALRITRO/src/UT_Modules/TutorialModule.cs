/*
 * Runs the first-play tutorial as a stage machine driven by the Stage property. Each change of
 * stage is tracked and reported to the server, and then the new stage's entry code runs, while
 * OnUpdate polls only the Move and Paint stages. Init registers the helper modules, loads and
 * pre-paints the tutorial scene and creates the role. Reaching each guide mark advances Move to
 * Paint to Assault, and Assault ends with a 15-second countdown and a result. Battle hands off to
 * the first-battle module and tears down everything the tutorial set up.
 */
using DALRITRO.Basic.Trackers;
using DALRITRO.Basic.FixNum;
using SC.Network.Http;
using System;
using SC.Network;
using UnityEngine;
using UT_Action;
using UT_Core;
using UT_Utility;
using UT_Windows;
using Assets.Target.App.Game.Controllors;
using Assets.Target.App.Game.Modules;
using Assets.Target.App.Game.Utils;
using Assets.Target.Common.Tools;
using UT_Data;
using PrefabLightmap;
using chameleon.sync.controllers.game.actors.role;

namespace UT_Modules
{
	[Window(typeof(TutorialWindow), true)]
	public class TutorialModule : Module
	{
		// 枚举
		public enum TutorialStage
		{
			/// <summary>
			/// None is the idle value: OnUnload sets it, and entering it sends no report and runs
			/// no stage code.
			/// </summary>
			None,
			Init,
			Move,
			Paint,
			Assault,
			/// <summary>
			/// Battle's integer value, 5, is the threshold that Begin compares with the tutorial
			/// stage saved in the session.
			/// </summary>
			Battle,
		}

		// 成员变量
		public const int FINISH_STAGE = 3080102;
		/// <summary>
		/// The module's window cast to its concrete type and set in OnLoad. The guide-mark and
		/// countdown timers are posted to it and cancelled on it.
		/// </summary>
		private TutorialWindow m_targetWindow;
		private TutorialStage m_stage = TutorialStage.None;
		private PaintManagerModule m_PaintManagerModule;
		private TutorialDialogModule m_TutorialDialogModule;
		/// <summary>
		/// Assigned in EnterInitStage. The Move, Paint and Assault code uses it without null
		/// checks, so those stages need Init to have run first.
		/// </summary>
		private TutorialInGameModule m_TutorialInGameModule;

		public TutorialStage Stage
		{
			get
			{
				return m_stage;
			}
			set
			{
				// Assigning the current value does nothing, so the stage entry code and the server
				// report run once per real change.
				if (m_stage == value)
				{
					return;
				}
				m_stage = value;
				ChangeTutorialStage(m_stage);
			}
		}

		protected override void OnLoad()
		{
			base.OnLoad();
			m_targetWindow = (TutorialWindow)m_window;
		}

		protected override void OnUnload()
		{
			base.OnUnload();
			m_targetWindow = null;
			// Resetting to None makes a later Begin see a real change to Init again. None itself
			// sends no report.
			Stage = TutorialStage.None;
		}

		protected override void OnUpdate(float deltaTime)
		{
			base.OnUpdate(deltaTime);
			// Only Move and Paint have per-frame work. The other stages advance through callbacks.
			UpdateTutorialStage(Stage);
		}

		// 成员函数
		public void Begin(Action onSkip)
		{
			// Skips the tutorial when the debug toggle is on or the session's saved stage is
			// already Battle (5) or higher, and calls onSkip instead of starting.
			if (DebugToggles.SimpleMode || UT_Core.Singleton<HttpClient>.singleton.Session.TutorialStage >= (int)TutorialStage.Battle)
			{
				if (onSkip != null)
				{
					onSkip();
				}
				return;
			}
			Stage = TutorialStage.Init;
		}

		public void StartTutorialBattle()
		{
			Stage = TutorialStage.Battle;
		}

		private void ChangeTutorialStage(TutorialStage newStage)
		{
			// Tracking and the server update run before the stage's entry code. For example,
			// entering Paint reports 3, but HttpSetTutorialStage drops the call if the session
			// already holds 3 or more.
			if (newStage != TutorialStage.None)
			{
				GMTracker.Create(GMTracker.CategoryType.Tutorial)
					.AppendSegment(GMTracker.SEGMENT_TUTORIAL_STAGE)
					.AppendSegment(newStage.ToString())
					.Send();
				HttpSetTutorialStage(false, UT_Core.Singleton<HttpClient>.singleton.Session.UserId, (int)newStage, string.Empty);
			}
			switch (newStage)
			{
			case TutorialStage.Init:
				EnterInitStage();
				break;
			case TutorialStage.Move:
				EnterMoveStage();
				break;
			case TutorialStage.Paint:
				EnterPaintStage();
				break;
			case TutorialStage.Assault:
				EnterAssaultStage();
				break;
			case TutorialStage.Battle:
				EnterBattleStage();
				break;
			}
		}

		private void UpdateTutorialStage(TutorialStage currentStage)
		{
			switch (currentStage)
			{
			case TutorialStage.Move:
			case TutorialStage.Paint:
				UpdateMoveAndPaintStage();
				break;
			}
		}

		/// <summary>
		/// Pre-colours fixed rectangles for the Red and Blue factions, all with ignore-grid center
		/// (-3,-3). The single red cell at (33,43) is the same point the Paint stage uses as its
		/// guide mark.
		/// </summary>
		private void PrePaint()
		{
			m_PaintManagerModule.Init();
			FixVec2 ignoreGridCenter = FixHelper.ToFix(new Vector2(-3f, -3f));
			m_PaintManagerModule.PaintRect(Fix.Zero, FixHelper.ToFix(new Vector2(40f, 76f)), FixHelper.ToFix(new Vector2(8f, 8f)), ignoreGridCenter, com.chameleon.moba.entitys.Faction.Red, 7);
			m_PaintManagerModule.PaintRect(Fix.Zero, FixHelper.ToFix(new Vector2(16f, 76f)), FixHelper.ToFix(new Vector2(4f, 2f)), ignoreGridCenter, com.chameleon.moba.entitys.Faction.Red, 7);
			m_PaintManagerModule.PaintRect(Fix.Zero, FixHelper.ToFix(new Vector2(19f, 85f)), FixHelper.ToFix(new Vector2(2f, 2f)), ignoreGridCenter, com.chameleon.moba.entitys.Faction.Red, 7);
			m_PaintManagerModule.PaintRect(Fix.Zero, FixHelper.ToFix(new Vector2(14f, 66f)), FixHelper.ToFix(new Vector2(3f, 3f)), ignoreGridCenter, com.chameleon.moba.entitys.Faction.Red, 7);
			m_PaintManagerModule.Paint(Fix.Zero, FixHelper.ToFix(new Vector2(33f, 43f)), com.chameleon.moba.entitys.Faction.Red, 7);
			m_PaintManagerModule.PaintRect(Fix.Zero, FixHelper.ToFix(new Vector2(41f, 25f)), FixHelper.ToFix(new Vector2(3f, 3f)), ignoreGridCenter, com.chameleon.moba.entitys.Faction.Blue, 7);
			m_PaintManagerModule.PaintRect(Fix.Zero, FixHelper.ToFix(new Vector2(39f, 12f)), FixHelper.ToFix(new Vector2(4f, 2f)), ignoreGridCenter, com.chameleon.moba.entitys.Faction.Blue, 7);
			m_PaintManagerModule.PaintRect(Fix.Zero, FixHelper.ToFix(new Vector2(29f, 31f)), FixHelper.ToFix(new Vector2(8f, 8f)), ignoreGridCenter, com.chameleon.moba.entitys.Faction.Blue, 7);
		}

		private void EnterInitStage()
		{
			PlayerPrefsHelper.UnpackBox = 0;
			SceneHelper.SetMainCameraEnable(true);
			SceneHelper.SetMainLightEnable(true);
			m_PaintManagerModule = RegisterModule<PaintManagerModule>();
			m_TutorialDialogModule = RegisterModule<TutorialDialogModule>();
			m_TutorialInGameModule = RegisterModule<TutorialInGameModule>();
			// Everything after the scene loads happens in this callback. The stage stays Init
			// until CreateRole's callback sets it to Move.
			Scene.CreateAsync(Scene.Tutorial_Map_Id, delegate(Scene scene, object[] args)
			{
				scene.MoveTo(0f, 0f);
				PrefabLightmapData prefabLightmapData = scene.gameObject.GetComponentInChildren<PrefabLightmapData>();
				// A missing lightmap component or a lightmap load error is only logged, and setup
				// continues.
				if (prefabLightmapData != null)
				{
					string err = prefabLightmapData.LoadLightmap();
					if (!string.IsNullOrEmpty(err))
					{
						TDebug.LogError(err);
					}
				}
				else
				{
					TDebug.LogError("script PrefabLightmapData is lost");
				}
				// Painting runs after the scene is placed at the origin and before the role is
				// created.
				PrePaint();
				m_TutorialInGameModule.CreateRole(delegate
				{
					Stage = TutorialStage.Move;
				});
			});
		}

		/// <summary>
		/// The timer is kept in m_timer so that UpdateMoveAndPaintStage can cancel it. If the role
		/// is not on the guide mark when the callback runs, it is sent there automatically.
		/// </summary>
		private void CreateTimer(float time)
		{
			m_timer = TTimer.Create(time, null, null, delegate(float per)
			{
				if (!m_TutorialInGameModule.IsOnGuideMark())
				{
					m_TutorialInGameModule.StartMoveRoleToGuideMark();
				}
			});
			m_targetWindow.PostAction(m_timer);
		}

		private void EnterMoveStage()
		{
			// The loading module is removed only once the role exists and Move begins.
			UnRegisterModule<LoadingModule>();
			m_TutorialInGameModule.SetWindowVisible(true);
			m_TutorialInGameModule.SetControllerPanelEnable(true);
			m_TutorialInGameModule.SetFireAndTrickButtonVisible(false);
			m_TutorialInGameModule.SetSneakButtonVisible(false);
			m_TutorialInGameModule.SetGuideMark(new Vector2(16f, 43f));
			m_TutorialDialogModule.SetDialog(true, Language.GetString(5));
			CreateTimer(30f);
		}

		private void EnterPaintStage()
		{
			m_TutorialInGameModule.SetFireAndTrickButtonVisible(true);
			m_TutorialInGameModule.SetSneakButtonVisible(false);
			m_TutorialInGameModule.SetGuideMark(new Vector2(33f, 43f));
			// The power callbacks swap the dialog text. OnPowerLack is invoked once straight away,
			// so the stage opens with the power-lack message.
			m_TutorialInGameModule.OnPowerFull = delegate
			{
				m_TutorialDialogModule.SetDialog(true, Language.GetString(9));
			};
			m_TutorialInGameModule.OnPowerLack = delegate
			{
				m_TutorialDialogModule.SetDialog(true, Language.GetString(6));
			};
			m_TutorialInGameModule.OnPowerLack();
			CreateTimer(30f);
		}

		private void OnSneakCountdown()
		{
			InGameUIModule modInGameUIModule = FindModule<InGameUIModule>();
			// Returns early when the in-game UI is already active, so a second call does not start
			// another countdown.
			if (modInGameUIModule != null && modInGameUIModule.mainWindow.isActive)
			{
				return;
			}
			modInGameUIModule = RegisterModule<InGameUIModule>(true);
			modInGameUIModule.SetScoreStringVisible(false);
			modInGameUIModule.SetStateStringVisible(true);
			BattleEndCountdownModule modBattleEndCountdownModule = RegisterModule<BattleEndCountdownModule>(true);
			// Truncates the remaining time to whole seconds, so 4.7 shows as 4. Values at or below
			// 5 also drive the end-countdown display.
			Action<float> setRemainTime = delegate(float pre)
			{
				int remainTime = (int)pre;
				modInGameUIModule.SetRemainTime(remainTime);
				if (remainTime <= 5)
				{
					modBattleEndCountdownModule.SetRemainTime(remainTime);
				}
			};
			// A 15-second timer whose final callback updates the display one last time, computes
			// the tutorial result and shows the closing dialog.
			TTimer action = TTimer.Create(15f, true, setRemainTime, setRemainTime, delegate(float pre)
			{
				setRemainTime(pre);
				OverModule modOverModule = RegisterModule<OverModule>(true);
				modOverModule.CalculateBattleResult(modOverModule.SetTutorialResult);
				// Replaces the existing dialog module with a newly registered one before setting
				// its text.
				UnRegisterModule<TutorialDialogModule>();
				m_TutorialDialogModule = RegisterModule<TutorialDialogModule>(true);
				m_TutorialDialogModule.SetDialog(true, Language.GetString(10));
			});
			m_targetWindow.PostAction(action);
		}

		private void EnterAssaultStage()
		{
			m_TutorialInGameModule.SetFireAndTrickButtonVisible(true);
			m_TutorialInGameModule.SetSneakButtonVisible(true);
			m_TutorialInGameModule.DestroyGuideMark();
			m_TutorialInGameModule.AmmoReturnZero(delegate
			{
				m_TutorialDialogModule.SetDialog(true, Language.GetString(8));
			});
			m_TutorialDialogModule.SetDialog(true, Language.GetString(7));
			OnSneakCountdown();
		}

		/// <summary>
		/// Undoes the setup from Init and Assault: disables the main camera and light, unregisters
		/// every module the tutorial registered, then destroys the tutorial scene.
		/// </summary>
		private void DestoryTutorial()
		{
			UnRegisterModule<OverModule>();
			SceneHelper.SetMainCameraEnable(false);
			SceneHelper.SetMainLightEnable(false);
			UnRegisterModule<TutorialDialogModule>();
			UnRegisterModule<TutorialInGameModule>();
			UnRegisterModule<PaintManagerModule>();
			UnRegisterModule<InGameUIModule>();
			UnRegisterModule<BattleEndCountdownModule>();
			Scene.Destroy(Scene.Tutorial_Map_Id);
		}

		private void EnterBattleStage()
		{
			// The first-battle module is registered before the tutorial modules and scene are torn
			// down.
			RegisterModule<FirstBattleModule>(true);
			DestoryTutorial();
		}

		private void UpdateMoveAndPaintStage()
		{
			// Order matters here. The timer is cancelled and cleared before the stage changes,
			// because entering Paint stores a new timer in m_timer and that one must not be
			// nulled.
			if (m_TutorialInGameModule.IsOnGuideMark())
			{
				if (m_timer != null)
				{
					m_targetWindow.CancelAction(m_timer);
					m_timer = null;
				}
				m_TutorialInGameModule.StopMoveRoleToGuideMark();
				switch (Stage)
				{
				case TutorialStage.Move:
					Stage = TutorialStage.Paint;
					break;
				case TutorialStage.Paint:
					Stage = TutorialStage.Assault;
					break;
				}
			}
		}

		/// <summary>
		/// The pending guide-mark timer for the Move or Paint stage, or null.
		/// </summary>
		private TTimer m_timer;
		/// <summary>
		/// The highest battle tracking stage sent so far. It starts at 0.
		/// </summary>
		private int m_LastBattleTrackStage;

		private void SetBattleTrack(int stage)
		{
			// Each battle stage is reported at most once, and never below one already reported.
			if (m_LastBattleTrackStage >= stage)
			{
				return;
			}
			m_LastBattleTrackStage = stage;
			// -1 marks values that are unavailable when there is no local role.
			int gunTimes = -1;
			int deathTimes = -1;
			if (LogicRole.Self != null)
			{
				gunTimes = (int)(LogicRole.Self.AbilitySystem.Properties[DALRITRO.AbilitySystem.Properties.PropertyKey.Score].Value);
				deathTimes = LogicRole.Self.Statistician.DeathCount;
			}
			// Builds five pipe-separated fields (stage, FPS, current delay, score, deaths),
			// matching the separator sent with the request, for example "9|30|…|…|…".
			string ext = string.Format("{0}|{1}|{2}|{3}|{4}", stage, UT_Core.AppBase.FPS, UT_Core.Singleton<BattleRoomAgent>.singleton.Statistic.DelayStatistic.Current, gunTimes, deathTimes);
			HttpSetTutorialStage(false, UT_Core.Singleton<HttpClient>.singleton.Session.UserId, stage, ext);
		}

		public void TutorialBattleTickTrack(float battleTime)
		{
			// The first call reports 6. After that only the highest bracket reached is reported: a
			// battleTime of 65 reports 9, and a later 7 or 8 would be rejected by SetBattleTrack.
			SetBattleTrack(6);
			if (battleTime >= 140f)
			{
				SetBattleTrack(13);
			}
			else if (battleTime >= 120f)
			{
				SetBattleTrack(12);
			}
			else if (battleTime >= 100f)
			{
				SetBattleTrack(11);
			}
			else if (battleTime >= 80f)
			{
				SetBattleTrack(10);
			}
			else if (battleTime >= 60f)
			{
				SetBattleTrack(9);
			}
			else if (battleTime >= 40f)
			{
				SetBattleTrack(8);
			}
			else if (battleTime >= 20f)
			{
				SetBattleTrack(7);
			}
		}

		public void FinishTutorial(float mySideScore, float otherSideScore)
		{
			int gunTimes = -1;
			int deathTimes = -1;
			if (LogicRole.Self != null)
			{
				gunTimes = (int)(LogicRole.Self.AbilitySystem.Properties[DALRITRO.AbilitySystem.Properties.PropertyKey.Score].Value);
				deathTimes = LogicRole.Self.Statistician.DeathCount;
			}
			// Carries the same fields as battle tracking plus both sides' scores, sent under
			// FINISH_STAGE.
			string ext = string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}", FINISH_STAGE, UT_Core.AppBase.FPS, UT_Core.Singleton<BattleRoomAgent>.singleton.Statistic.DelayStatistic.Current, gunTimes, deathTimes, mySideScore, otherSideScore);
			HttpSetTutorialStage(false, UT_Core.Singleton<HttpClient>.singleton.Session.UserId, FINISH_STAGE, ext);
		}

		public static void HttpSetTutorialStage(bool force, long uid, int stage, string trackLog)
		{
			// force bypasses this check. Otherwise a stage at or below the session's stored stage
			// is not sent.
			if (!force && UT_Core.Singleton<HttpClient>.singleton.Session.TutorialStage >= stage)
			{
				return;
			}
			// Analytics exceptions are swallowed, so the HTTP update is still sent.
			try
			{
				AnalyticsTracker.Create(AnalyticsTracker.TrackerCategory.Rookie)
					.AddMeta("stage", stage.ToString())
					.AddMeta("trackLog", trackLog)
					.Send();
			}
			catch (Exception)
			{
			}
			HttpCommand hc = new HttpCommand();
			hc.Name = "us";
			hc.Params["uid"] = uid;
			hc.Params["stage"] = stage;
			hc.Params["separator"] = "|";
			hc.Params["ext"] = trackLog;
			hc.OnResponse = delegate(HttpResponse response)
			{
				if (response.IsHttpError)
				{
					OnHttpFail(response.ErrorMessage);
				}
				else
				{
					// On success, the session stage is replaced with the server's value, truncated
					// from float to int. That value gates Begin and later calls to this method.
					bool has = response.Data.HasField("tutorialstage");
					if (has)
					{
						DALRITRO.Basic.Json.JSONObject tutorialstage = response.Data["tutorialstage"];
						if (tutorialstage != null)
						{
							int trs_value = (int)tutorialstage.ValueAsFloat();
							UT_Core.Singleton<HttpClient>.singleton.Session.TutorialStage = trs_value;
						}
					}
				}
			};
			UT_Core.Singleton<HttpClient>.singleton.SendCommand(hc);
		}

		private static void OnHttpFail(string alertTxt)
		{
			// Without a registered alert module, the error is dropped silently.
			AlertModule modAlert = FindModule<AlertModule>();
			if (modAlert == null)
			{
				return;
			}
			modAlert.SetButtonText(AlertModule.AlertButton.Positive, "OK");
			modAlert.ShowAlert(alertTxt);
		}
	}
}
