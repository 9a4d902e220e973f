/*
 * Extends modifier configuration for state-changing modifiers by recording which state type is
 * targeted and which state operation is performed. Four public delegate fields let callers hook
 * attach, detach, apply and unapply, each receiving the StateModifier involved.
 */
using DALRITRO.AbilitySystem.Helper;
using DALRITRO.AbilitySystem.Modifiers;
using DALRITRO.AbilitySystem.States;

namespace DALRITRO.AbilitySystem.Configs
{
    public class StateModifierCfg: ModifierCfg
    {
        public delegate void StateModifierAttackEventHandler(StateModifier modifier);
        public delegate void StateModifierDettachEventHandler(StateModifier modifier);
        public delegate void StateModifierApplyEventHandler(StateModifier modifier);
        public delegate void StateModifierUnapplyEventHandler(StateModifier modifier);

        public StateModifierCfg(string name): base(name)
        {
        }

        /// <summary>
        /// Like the other hooks below, this delegate field is null until assigned and can be
        /// overwritten by any code holding the config.
        /// </summary>
        public StateModifierCfg.StateModifierAttackEventHandler OnAttach;

        public StateModifierCfg.StateModifierDettachEventHandler OnDettach;

        public StateModifierCfg.StateModifierApplyEventHandler OnApply;

        public StateModifierCfg.StateModifierUnapplyEventHandler OnUnApply;

        /// <summary>
        /// 状态变更操作
        /// </summary>
        public StateModifierOperation Operation { get; set; }

        /// <summary>
        /// 状态的类型
        /// </summary>
        public StateType StateKey { get; set; }
    }
}
