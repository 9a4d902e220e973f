/*
 * Draws a LogicRole on screen by smoothing its fixed-point state into Unity space. Binding to a
 * logic role creates the RoleDisplay and an optional debug cylinder and snaps to the logic
 * position; unbinding releases them. Each render frame, tickMove eases the position toward the
 * logic position, copies directions and move state, drains the ability system's sound and effect
 * queues and picks the animation. OnPropertyChanged forwards changed values to the display, and
 * OnPostTickRenderFrame then lets the display update itself.
 */
using System;
using System.Collections.Generic;
using Assets.Target.App.Game.Battle.Configs;
using Assets.Target.Common.Tools;
using DALRITRO.AbilitySystem.FrameEvent;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.Basic.FixNum;
using DALRITRO.Sync.Controllers;
using UnityEngine;
using UT_Core;
using UT_View;

namespace chameleon.sync.controllers.game.actors.role
{
    public class RenderRole : RenderObject
    {
        private RoleDisplay                 m_RenderDisplay;
        private GameObject                  m_LogicDebugDisplay;
        /// <summary>
        /// Holds SmoothDamp's velocity across frames; ForceTickMove leaves it unchanged.
        /// </summary>
        private Vector2                     m_velocity = Vector2.zero;
        public RenderRole()
        {
        }
        /// <summary>
        /// Set when binding to the role whose session has the Self flag, and cleared when that
        /// binding is removed.
        /// </summary>
        public static RenderRole Self { get; private set; }

        public LogicRole LogicBinding { get; private set; }
        
        /// <summary>
        /// Returns null before binding and after unbinding.
        /// </summary>
        public Transform GetRenderTransform()
        {
            return m_RenderDisplay != null ? m_RenderDisplay.Root.transform : null;
        }

        protected override void onBindLogic()
        {
            base.onBindLogic();
            // The bound object must be a LogicRole with a session, because its Session and
            // HeroName are read right away.
            LogicBinding = (LogicObjectBinding as LogicRole);
            if (LogicBinding.Session.HasFlag(DALRITRO.Sync.Data.PlayerSession.Flag.Self))
            {
                Self = this;
            }
            m_RenderDisplay = new RoleDisplay();
            m_RenderDisplay.Init(this, LogicBinding.HeroName);


            // The debug cylinder is only created if the toggle is on at bind time; switching the
            // toggle on later does not create one.
            if (m_LogicDebugDisplay == null && DebugToggles.ShowRoleSyncDebugRender)
            {
                m_LogicDebugDisplay = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
                m_LogicDebugDisplay.name = string.Format("RoleSyncDebugger_{0}", LogicBinding.ObjectID);
                m_LogicDebugDisplay.transform.SetParent(Agent.roles.transform, false);

                // Flattens the cylinder into a disc 0.1 units high.
                m_LogicDebugDisplay.transform.localScale = new Vector3(1, 0.1f, 1);
                m_LogicDebugDisplay.transform.position = Vector3.zero;
            }

            Vector2 pos = LogicBinding.Position.ToNoneFix();
            // Starts at height 0; tickMove then replaces the height with the ground sample.
            Position = new Vector3(pos.x, 0.0f, pos.y);
            MoveForward = LogicBinding.MoveForward.ToNoneFix();
            FaceForward = LogicBinding.FaceForward.ToNoneFix();
        }

        protected override void onUnbindLogic()
        {
            base.onUnbindLogic();

            // LogicBinding is cleared only at the end, so the Self check here can still read its
            // session.
            if (LogicBinding.Session.HasFlag(DALRITRO.Sync.Data.PlayerSession.Flag.Self))
            {
                Self = null;
            }

            if (m_RenderDisplay != null)
            {
                m_RenderDisplay.Relese();
                m_RenderDisplay = null;
            }

            if(m_LogicDebugDisplay != null)
            {
                UnityEngine.Object.Destroy(m_LogicDebugDisplay);
                m_LogicDebugDisplay = null;
            }

            LogicBinding = null;
        }
        protected override void OnTickRenderFrame(float delta)
        {
            base.OnTickRenderFrame(delta);

            tickMove(delta);

            if (LogicBinding != null && m_LogicDebugDisplay != null)
            {
                m_LogicDebugDisplay.SetActive(DebugToggles.ShowRoleSyncDebugRender);
                if (DebugToggles.ShowRoleSyncDebugRender)
                {
                    Vector2 pos = LogicBinding.Position.ToNoneFix();
                    // Shows the raw logic position at a height of 0.2, apart from the smoothed
                    // render position.
                    m_LogicDebugDisplay.transform.position = new Vector3(pos.x, 0.2f, pos.y);
                }
            }
        }

        protected override void OnPropertyChanged(PropertyType changedProperties)
        {
            base.OnPropertyChanged(changedProperties);

            // Copies to the display only the values whose flags are set in changedProperties.
            if(changedProperties.HasFlag(PropertyType.Position))
            {
                m_RenderDisplay.Position = Position;
            }
            if (changedProperties.HasFlag(PropertyType.MoveForward))
            {
                m_RenderDisplay.MoveForward = MoveForward;
            }

            if (changedProperties.HasFlag(PropertyType.FaceForward))
            {
                m_RenderDisplay.FaceForward = FaceForward;
            }

            if(changedProperties.HasFlag(PropertyType.MoveActived))
            {
                m_RenderDisplay.MoveActived = MoveActived;
            }
        }

        protected override void OnPostTickRenderFrame(float deltaTime)
        {
            base.OnPostTickRenderFrame(deltaTime);

            if (m_RenderDisplay == null)
            {
                return;
            }
            // Runs after the main render tick, so the display sees this frame's position,
            // directions and animation state.
            m_RenderDisplay.TickRenderFrame(deltaTime);
        }

        private void tickAudio()
        {
            // Stops are drained before plays, so a sound queued in both is stopped and then
            // started again. Both queues end each frame empty.
            while (LogicBinding.AbilitySystem.PendingStopSoundNames.Count > 0)
            {
                string soundName = LogicBinding.AbilitySystem.PendingStopSoundNames.Dequeue();
                m_RenderDisplay.StopAudio(soundName);
            }
            while (LogicBinding.AbilitySystem.PendingPlaySoundNames.Count > 0)
            {
                string soundName = LogicBinding.AbilitySystem.PendingPlaySoundNames.Dequeue();
                m_RenderDisplay.PlayAudio(soundName);
            }
        }

        private void tickEffect()
        {
            while (LogicBinding.AbilitySystem.PendingHideEffectNames.Count > 0)
            {
                string effectName = LogicBinding.AbilitySystem.PendingHideEffectNames.Dequeue();
                m_RenderDisplay.StopEffect(effectName);
            }

            // Shown effects are batched into one PlayEffect call, which is made every frame even
            // when the list is empty.
            List<string> effectNames = new List<string>();
            while (LogicBinding.AbilitySystem.PendingShowEffectNames.Count > 0)
            {
                string effectName = LogicBinding.AbilitySystem.PendingShowEffectNames.Dequeue();
                effectNames.Add(effectName);
            }
            m_RenderDisplay.PlayEffect(effectNames);
        }

        /// <summary>
        /// Snaps straight to the logic position with a zero delta instead of easing toward it.
        /// </summary>
        public void ForceTickMove()
        {
            tickMove(0f, true);
        }
        private void tickMove(float deltaTime, bool forceDirectSet = false)
        {
            Fix moveSpeed = LogicBinding.AbilitySystem.Properties[PropertyKey.MoveSpeed].Value;
            // Passed as SmoothDamp's maxSpeed argument, not its smoothing time, so it caps easing
            // at five times the move speed. Example: a move speed of 4 caps the render position at
            // 20 units per second. A move speed of zero gives a cap of zero, and the smoothed
            // position holds still.
            float smoothTime = (float) (moveSpeed * Fix.Ratio(5, 1));

            Vector2 posCurr;
            Vector3 posOld = Position;
            posCurr = new Vector2(posOld.x, posOld.z);

            // 为了效率暂时用速度固定的平滑插值
            if (forceDirectSet)
            {
                posCurr = LogicBinding.Position.ToNoneFix();
            }
            else
            {
                // The smoothing time is half the frame delta, so each frame closes most of the gap
                // unless the speed cap limits it.
                posCurr = Vector2.SmoothDamp(posCurr, LogicBinding.Position.ToNoneFix(), ref m_velocity,
                                             deltaTime * 0.5f, smoothTime, deltaTime);
            }
            // The logic position is 2D, so the height comes from the ground surface at the
            // smoothed x and z.
            float hegith = UT_Utility.Helper.GetHeight("ground", posCurr.x, posCurr.y);
            Position = new Vector3(posCurr.x, hegith, posCurr.y);
            MoveForward = LogicBinding.MoveForward.ToNoneFix();
            FaceForward = LogicBinding.FaceForward.ToNoneFix();
            MoveActived = LogicBinding.MoveActived;

            tickAudio();
            tickEffect();
            
            // An animation override from the ability system takes priority. Otherwise Run needs
            // both MoveActived and a positive move speed.
            if (LogicBinding.AbilitySystem.AnimStateOverride != null)
            {
                m_RenderDisplay.AnimState = LogicBinding.AbilitySystem.AnimStateOverride.Value;
            }
            else
            {
                if (MoveActived && moveSpeed > Fix.Zero)
                {
                    m_RenderDisplay.AnimState = RoleAnimState.Run;
                }
                else
                {
                    m_RenderDisplay.AnimState = RoleAnimState.Idle;
                }
            }

            if (MoveActived && moveSpeed > Fix.Zero)
            {
                playMoveAudio();
            }
            else
            {
                stopMoveAudio();
            }
        }


        /// <summary>
        /// Tracks whether the movement sound is playing, so play and stop each reach the display
        /// once per change of state rather than every frame.
        /// </summary>
        private bool mPlayMoveAudio;
        private void playMoveAudio()
        {
            if (mPlayMoveAudio)
                return;
            mPlayMoveAudio = true;
            m_RenderDisplay.PlayAudio(LogicBinding.AbilitySystem.HeroConfig.RoleMoveSoundName);
        }

        private void stopMoveAudio()
        {
            if (mPlayMoveAudio == false)
                return;
            mPlayMoveAudio = false;
            m_RenderDisplay.StopAudio(LogicBinding.AbilitySystem.HeroConfig.RoleMoveSoundName);
        }
    }
}
