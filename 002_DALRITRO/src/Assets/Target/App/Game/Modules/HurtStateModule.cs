using UnityEngine;
using UT_Core;
using Assets.Target.App.Game.Windows;
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.AbilitySystem.Properties;

namespace Assets.Target.App.Game.Modules
{
    /// <summary>
    /// Flashes the hurt overlay when the player's role loses health: level 1 above two thirds of
    /// its health, level 2 above one third, level 3 below. The overlay goes after a second
    /// without a new hurt.
    /// </summary>
    [Window(typeof(HurtStateWindow), true)]
    public class HurtStateModule : Module
    {
        protected const float SHOW_TIME = 1f;
        protected static readonly Color HURT_COLOR = new Color(1f, 0f, 0f, 0.6f);

        protected HurtStateWindow mWindow;
        protected LogicRole mRole;
        protected float mLastHealth;
        protected float mHideTime;

        protected override void OnLoad()
        {
            base.OnLoad();
            mWindow = (HurtStateWindow)m_window;
        }

        protected override void OnUnload()
        {
            mWindow = null;
            mRole = null;
            base.OnUnload();
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);
            LogicRole self = LogicRole.Self;
            if (self == null)
            {
                return;
            }

            PropertyManager properties = self.AbilitySystem.Properties;
            float health = (float)properties[PropertyKey.Health].Value;
            // A new role (or the first frame) only sets the mark.
            if (self == mRole && health < mLastHealth && health > 0f)
            {
                float maxHealth = (float)properties[PropertyKey.MaxHealth].Value;
                int level = health * 3f > maxHealth * 2f ? 1 : (health * 3f > maxHealth ? 2 : 3);
                mWindow.ShowLevel(level, HURT_COLOR);
                mHideTime = Time.time + SHOW_TIME;
            }
            mRole = self;
            mLastHealth = health;

            if (mWindow.isActive && Time.time >= mHideTime)
            {
                mWindow.Hide();
            }
        }
    }
}
