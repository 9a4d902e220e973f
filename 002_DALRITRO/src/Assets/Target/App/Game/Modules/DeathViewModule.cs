/*
 * Shows a five-second death screen for the viewer's own role. Each update checks LogicRole.Self.
 * If that role is dead and the view is off, showDeathView opens the window with the killer's name
 * and an end time. The killer's name is the display name of the caster behind the last hit, or
 * empty if there was none. Later updates count the timer down from real time. When it passes the
 * end time, the window hides and IsEnabled clears.
 */
using Assets.Target.App.Game.Windows;
using chameleon.sync.controllers.game.actors.role;
using SC.Network.Battle;
using DALRITRO.Sync.Controllers;
using UnityEngine;
using UT_Core;
using UT_Windows;

namespace Assets.Target.App.Game.Modules
{
    [Window(typeof(DeathViewWindow))]
    public class DeathViewModule : Module
    {
        public DeathViewModule()
        {
        }

        public bool IsEnabled { get; protected set; }
        protected float mStartTime;
        protected float mEndTime;

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);
            LogicRole selfRole = LogicRole.Self;

            if(selfRole != null)
            {
                if (selfRole.AbilitySystem.IsOwnerDead)
                {
                    // IsEnabled guards against reopening the view while it is already counting
                    // down.
                    if (IsEnabled == false)
                    {
                        string killer = string.Empty;

                        if(selfRole.AbilitySystem.LastHitterAbility != null)
                        {
                            killer = selfRole.AbilitySystem.LastHitterAbility.Caster.Session.DisplayName;
                        }

                        showDeathView(5f, killer);
                    }
                }
            }           

            if (!IsEnabled)
            {
                return;
            }

            float now = Time.realtimeSinceStartup;
            DeathViewWindow m_targetWindow = this.m_window as DeathViewWindow;

            if (m_targetWindow == null)
            {
                return;
            }

            if (now <= this.mEndTime)
            {
                m_targetWindow.setTimmerText(this.mEndTime - now);
            }
            else
            {
                m_targetWindow.setTimmerText(0.0f);
                m_window.Hide();
                this.IsEnabled = false;
            }
        }


        private void showDeathView(float duration, string killer)
        {

            this.IsEnabled = true;
            // The start and end times use real time, so the countdown ignores game time scaling.
            this.mStartTime = Time.realtimeSinceStartup;
            this.mEndTime = this.mStartTime + duration;

            DeathViewWindow m_targetWindow = this.m_window as DeathViewWindow;

            if (m_targetWindow != null)
            {
                m_targetWindow.setKillerText(killer);
                m_targetWindow.setTimmerText(duration);
                m_targetWindow.Show();
            }
        }

    }
}
