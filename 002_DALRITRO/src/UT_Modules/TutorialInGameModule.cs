/*
 * Runs the in-game tutorial as a standalone local battle and exposes steps for a tutorial script
 * to drive. OnLoad builds a SyncLogic, hooks local input into it and registers the HUD. CreateRole
 * spawns the player and one robot and arms a one-time joystick binding whose callback fires once
 * the rendered self role exists. Each OnUpdate ticks the joysticks and the logic, then checks
 * mana-based triggers and, when requested, steers the player onto a guide mark by writing into the
 * shared joystick payload.
 */
using System;
using UnityEngine;
using UT_Core;
using UT_Windows;
using Assets.Target.Common.Tools;
using DALRITRO.Sync;
using DALRITRO.Sync.Controllers;
using SC.Network.Http;
using chameleon.sync.controllers.game.actors.role;
using Assets.Target.Common.Controllers;
using Assets.Target.Common.Controllers.Joystick;
using Assets.Target.App.Game.Battle;
using Assets.Target.App.Game.Battle.Actors;
using com.chameleon.moba.entitys;
using DALRITRO.Basic.FixNum;
using chameleon.sync.module;
using DALRITRO.Sync.Data;
using DALRITRO.AbilitySystem.Properties;

namespace UT_Modules
{
    [Window (typeof(TutorialInGameWindow), true)]
    public class TutorialInGameModule : Module
    {
        public const int ROLE_ENEMY_ID = 9527; 
		private const float ROLE_AND_GUIDE_MARK_MIN_DISTANCE = 1f;

		private TutorialInGameWindow m_targetWindow;
		private bool m_alreadyBindJoystick;
		private Action m_bindCallback;
		private Agent m_guideMark;
		private bool m_isMoveRoleToGuideMark;

        public TutorialInGameModule() : base()
        {
        }

        public SyncLogic SyncLogic { get; private set; }

        private Action OnAmmoFull { get; set; }

        public Action OnPowerFull { get; set; }

        public Action OnPowerLack { get; set; }

        public bool OnSneakDown { get; set; }


		protected override void OnLoad()
		{
			base.OnLoad ();
			m_targetWindow = (TutorialInGameWindow)m_window;

            RegisterModule<SyncLogicHudModule>(true);

            if(DebugToggles.SyncLogicDebugEnabled){
                // A toggle picks the debug variant at load time; both variants run in StandAlone
                // mode.
                SyncLogic = new SyncLogicDebugable(SyncLogic.GameMode.StandAlone);
            }else{
                SyncLogic = new SyncLogic(SyncLogic.GameMode.StandAlone);
            }
            
            // Subscribed before the battle starts so that every tick can pull the local player's
            // input. OnUnload removes the handler before stopping the logic.
            SyncLogic.OnHandlePlayerSession += OnSyncLogicGatherInput;
            BattleLogicHelper.BattleInit(SyncLogic);
		}

        protected override void OnUnload()
        {
            base.OnUnload();
            SyncLogic.OnHandlePlayerSession -= OnSyncLogicGatherInput;
            SyncLogic.Stop();

            UnRegisterModule<SyncLogicHudModule>();
			DestroyGuideMark ();
        }
			

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);
            // Joysticks refresh before the logic tick, so the tick gathers this frame's joystick
            // state through OnSyncLogicGatherInput.
            Joystick.Refresh(deltaTime);
            SyncLogic.TickUpdate(deltaTime);
            BattleLogicHelper.TickPostGameSync(SyncLogic, true);

            // Binding waits until the render-side self role exists, because CreateRole only
            // prepares the logic. It runs once per CreateRole and then calls that call's onEnd.
            if( !m_alreadyBindJoystick
                && RenderRole.Self != null 
            )
            {
				var moveJoystick = Joystick.Find("JMove");
				if (moveJoystick != null) {
					moveJoystick.Attach<MoveController>();
				}

				var fireJoystick = Joystick.Find("JFire");
				if (fireJoystick != null) {
					fireJoystick.Attach<FireController>();
				}

				m_alreadyBindJoystick = true;
				if (m_bindCallback!=null) {
					m_bindCallback ();
				}
            }
            OnSelfRecover();
			UpdateMoveRoleToGuideMark (deltaTime);
        }

        private void OnSyncLogicGatherInput(PlayerSession session)
        {
            // Only the Self session takes the joystick payload; the robot's session keeps whatever
            // input it already has.
            if(session.HasFlag(PlayerSession.Flag.Self))
            {
                session.Input.Payload = GSGameJoystickInputPayload.Instance.Payload;
            }
        }

        public void CreateRole(Action onEnd)
        {		
            SyncLogic.SetBattleToken("tutorial");
            // Both actors start with health 100 and zero power. The player spawns at (11,50)
            // facing (0,-1), and the enemy spawns at (38,30).
            LogicRole self = ActorFactory.Instance.CreateDummyUser(SyncLogic, HttpClient.singleton.Session.Nickname, true, false, PlayerDisplay.Woman, Faction.Red, new Vector2(11, 50), new Vector2(0, -1));
            self.AbilitySystem.Properties[PropertyKey.Health].OriginalValue = Fix.Ratio(100, 1);
            self.AbilitySystem.Properties[PropertyKey.Power].OriginalValue = Fix.Zero;
            LogicRole enemy1 = ActorFactory.Instance.CreateDummyUser(SyncLogic, "Robot", false, true, PlayerDisplay.Man, Faction.Blue, new Vector2(38, 30), new Vector2(0, 0));
			enemy1.AbilitySystem.Properties[PropertyKey.Health].OriginalValue = Fix.Ratio(100, 1);
			enemy1.AbilitySystem.Properties[PropertyKey.Power].OriginalValue = Fix.Zero;

            BattleLogicHelper.ApplySession(SyncLogic);
            SyncLogic.SealToPrepare();

            // Clearing the flag makes the next OnUpdate bind the joysticks again and then call
            // onEnd.
            m_alreadyBindJoystick = false;
            m_bindCallback = onEnd;
        }

        private void OnSelfRecover()
        {
            // The power display refreshes every frame, even before the self role exists.
            m_targetWindow.UpatePower();
            LogicRole self = LogicRole.Self;
            if (self == null) {
                return;
            }

            // OnAmmoFull fires once when mana reaches its maximum and is then cleared, so a later
            // AmmoReturnZero is needed to arm it again.
            if (self.AbilitySystem.Properties[PropertyKey.Mana].Value >= self.AbilitySystem.Properties[PropertyKey.MaxMana].Value && 
                OnAmmoFull != null) {
                OnAmmoFull();
                OnAmmoFull = null;
            }

            // 能量的判定
            var isLackOfPower = self.AbilitySystem.Properties[PropertyKey.Mana].Value < self.AbilitySystem.Properties[PropertyKey.LowManaThreshold].Value;
            // While OnSneakDown is false, the sneak effect always shows as lacking power, whatever
            // the mana.
            if (!OnSneakDown) {
                isLackOfPower = true;
            }
            m_targetWindow.ShowSneakEffect(isLackOfPower);
        }

        public void AmmoReturnZero(Action onAmmoFull)
        {
            // Empties the player's mana and arms the one-shot callback; this needs LogicRole.Self
            // to exist.
            OnAmmoFull = onAmmoFull;
            OnSneakDown = false;
            LogicRole.Self.AbilitySystem.Properties[PropertyKey.Mana].Value = Fix.Zero;
        }

        public void SetWindowVisible(bool visible)
        {
            if (visible) {
                m_targetWindow.Show();
            } else {
                m_targetWindow.Hide();
            }
        }

        public void SetControllerPanelEnable(bool enable)
        {
            m_targetWindow.SetControllerPanelEnable(enable);
        }

        public void SetFireAndTrickButtonVisible(bool visible)
        {
            m_targetWindow.SetFireAndTrickButtonVisible(visible);
        }

        public void SetSneakButtonVisible(bool visible)
        {
            m_targetWindow.SetSneakButtonVisible(visible);
        }

		public void SetGuideMark(Vector2 pos)
		{
			if(m_guideMark==null)
			{
				// The mark is created lazily once and reused, so later calls only move it.
				m_guideMark = Agent.Create<Agent>(ManifestType.effect,"guidemark/prefab/guidemark","引导光圈",Agent.scenes.gameObject, true, 1, -1f);
			}
			m_guideMark.MoveTo(pos);
		}

		public void DestroyGuideMark()
		{
			if(m_guideMark!=null)
			{
				m_guideMark.Destroy();
				m_guideMark = null;
			}
		}

		private float GetRoleAndGuideMarkDistance(out Vector2 forward)
		{
			// Requires both a guide mark and LogicRole.Self. Forward is the unit vector from role
			// to mark; a role at (11,50) and a mark at (11,47) give distance 3 and forward (0,-1).
			Vector2 logicRolePos = chameleon.sync.controllers.game.actors.role.LogicRole.Self.Position.ToNoneFix();
			forward = m_guideMark.position2 - logicRolePos;
			forward = forward.normalized;
			float distance = Vector2.Distance(logicRolePos,m_guideMark.position2);
			return distance;
		}

		public bool IsOnGuideMark()
		{
			Vector2 forward;
			float distance = GetRoleAndGuideMarkDistance(out forward);
			// The threshold is inclusive, so a distance of exactly 1 counts as being on the mark.
			if(distance > ROLE_AND_GUIDE_MARK_MIN_DISTANCE)
			{
				return false;
			}
			return true;
		}

		public void StartMoveRoleToGuideMark()
		{
			Vector2 forward;
			float distance = GetRoleAndGuideMarkDistance(out forward);
			// If the role is already within 1 unit, nothing starts. Otherwise the on-screen
			// controls are disabled and Move is held until UpdateMoveRoleToGuideMark reaches the
			// mark.
			if(distance > ROLE_AND_GUIDE_MARK_MIN_DISTANCE)
			{
				m_targetWindow.SetControllerPanelEnable(false);			
				m_isMoveRoleToGuideMark = true;
				GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Move,InputButtonState.Clicked);
			}
		}

		public void StopMoveRoleToGuideMark()
		{
			// The guard means a stop without a matching start neither re-enables the controls nor
			// clears a Move state set by the player.
			if(!m_isMoveRoleToGuideMark)
			{
				return;
			}
			m_targetWindow.SetControllerPanelEnable(true);
			m_isMoveRoleToGuideMark = false;
			GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Move,InputButtonState.None);
		}

		private void UpdateMoveRoleToGuideMark(float deltaTime)
		{
			if(!m_isMoveRoleToGuideMark)
			{
				return;
			}

			Vector2 forward;
			float distance = GetRoleAndGuideMarkDistance(out forward);

			if(distance > ROLE_AND_GUIDE_MARK_MIN_DISTANCE)
			{
				// Facing and move direction are reset toward the mark every frame, so the path
				// corrects itself as the role moves.
				GSGameJoystickInputPayload.Instance.SetFaceForward(forward);
				GSGameJoystickInputPayload.Instance.SetMoveForward(forward);
				Joystick.Refresh(deltaTime, true);
			}
			else
			{
				StopMoveRoleToGuideMark();
			}
		}
    }
}
