using UT_Core;
using UT_Windows;
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.AbilitySystem.Properties;
using Assets.Target.App.Game.Modules;

namespace UT_Modules
{
    /// <summary>
    /// The battle's touch controls: the move stick, fire, sneak and the charged trick. It shows
    /// the trick's charge and the sneak's lack of mana from the player's role, and keeps the lag
    /// overlay for the length of the battle.
    /// </summary>
    [Window(typeof(InGameSyncWindow), true)]
    public class InGameSyncModule : Module
    {
        private InGameSyncWindow m_targetWindow;
        private float m_power = -1f;
        private bool m_lackOfMana;

        protected override void OnLoad()
        {
            base.OnLoad();
            m_targetWindow = (InGameSyncWindow)m_window;
            RegisterModule<LagModule>(false);
        }

        protected override void OnUnload()
        {
            if (FindModule<LagModule>() != null)
            {
                UnRegisterModule<LagModule>();
            }
            m_targetWindow = null;
            base.OnUnload();
        }

        /// <summary>
        /// Chooses the controls once the roles are known (one stick with buttons, or two sticks).
        /// </summary>
        public void InitUIMode(InGameSyncWindow.ControlPanelMode mode)
        {
            m_targetWindow.InitUI(mode);
        }

        public void SetControlPanelEnable(bool enable)
        {
            m_targetWindow.SetControlPanelEnable(enable);
        }

        /// <summary>
        /// Called every frame with the player's role. The trick is ready at full power; the sneak
        /// glows while the mana is below what the last refused cast needed.
        /// </summary>
        public void UpdateUI(LogicRole role)
        {
            PropertyManager properties = role.AbilitySystem.Properties;
            float maxPower = (float)properties[PropertyKey.MaxPower].Value;
            float power = maxPower > 0f ? (float)properties[PropertyKey.Power].Value / maxPower : 0f;
            if (power > 1f)
            {
                power = 1f;
            }
            if (power != m_power)
            {
                m_power = power;
                m_targetWindow.UpdatePowerProgress(power);
            }

            bool lackOfMana = properties[PropertyKey.Mana].Value < properties[PropertyKey.LowManaThreshold].Value;
            if (lackOfMana != m_lackOfMana)
            {
                m_lackOfMana = lackOfMana;
                m_targetWindow.ShowSneakEffect(lackOfMana);
            }
        }
    }
}
