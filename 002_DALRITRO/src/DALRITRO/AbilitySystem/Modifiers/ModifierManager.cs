/*
 * Keeps the property and state modifiers of one role in two holders built for the same owner. The
 * add methods resolve a config by name in the shared AbilityConfigStorage.Instance, build a new
 * modifier for it on each call and pass it to the matching holder. Clearing and ticking only
 * forward to the holders, and Tick advances property modifiers before state modifiers.
 */
using DALRITRO.AbilitySystem.Configs;
using DALRITRO.Basic.FixNum;
using chameleon.sync.controllers.game.actors.role;

namespace DALRITRO.AbilitySystem.Modifiers
{
    /// <summary>
    /// The property and state modifiers on one role, added and cleared by config name.
    /// </summary>
    public class ModifierManager
    {
        private ModifierHolder<PropertyModifier> mPropertyModifiers;
        private ModifierHolder<StateModifier> mStateModifiers;

        public ModifierManager(LogicRole owner)
        {
            Owner = owner;
            mPropertyModifiers = new ModifierHolder<PropertyModifier>(owner);
            mStateModifiers = new ModifierHolder<StateModifier>(owner);
        }

        public LogicRole Owner { get; private set; }

        /// <summary>
        /// Counts both holders together, so it cannot tell property modifiers from state ones.
        /// </summary>
        public int Count
        {
            get { return mPropertyModifiers.Count + mStateModifiers.Count; }
        }

        /// <summary>
        /// An unknown name is logged and ignored.
        /// </summary>
        public void AddPropertyModifer(string name, Fix param)
        {
            PropertyModifierCfg cfg = AbilityConfigStorage.Instance.PropertyModifierConfigs.FindByName(name);
            // The config must already be registered in the storage; a missing one only logs, and
            // nothing is added or thrown.
            if (cfg == null)
            {
                UT_Utility.TDebug.LogError("ModifierManager: no property modifier [{0}]", name);
                return;
            }
            PropertyModifier modifier = new PropertyModifier();
            modifier.Config = cfg;
            // Param belongs to this modifier, not the config, so two adds of one name can carry
            // different values, such as 0.6 and 0.3.
            modifier.Param = param;
            mPropertyModifiers.AddModifier(modifier);
        }

        public void AddStateModifer(string name)
        {
            StateModifierCfg cfg = AbilityConfigStorage.Instance.StateModifierConfigs.FindByName(name);
            if (cfg == null)
            {
                UT_Utility.TDebug.LogError("ModifierManager: no state modifier [{0}]", name);
                return;
            }
            StateModifier modifier = new StateModifier();
            modifier.Config = cfg;
            mStateModifiers.AddModifier(modifier);
        }

        public void ClearPropertyModifer(string name)
        {
            mPropertyModifiers.ClearModifierByName(name);
        }

        public void ClearStateModifer(string name)
        {
            mStateModifiers.ClearModifierByName(name);
        }

        public void Tick(Fix delta)
        {
            mPropertyModifiers.Tick(delta);
            mStateModifiers.Tick(delta);
        }
    }
}
