/*
 * Extends modifier configuration with what a property-changing modifier needs: the target property
 * key, the operation used on it, optional upper and lower guard keys, and whether to stop after
 * the first application. Four public delegate fields let callers hook attach, detach, apply and
 * unapply, each receiving the PropertyModifier involved.
 */
using DALRITRO.AbilitySystem.Helper;
using DALRITRO.AbilitySystem.Modifiers;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.Basic.FixNum;

namespace DALRITRO.AbilitySystem.Configs
{
    public class PropertyModifierCfg: ModifierCfg
    {
        public delegate void PropertyMidifierAttackEventHandler(PropertyModifier modifier);
        public delegate void PropertyMidifierDettachEventHandler(PropertyModifier modifier);
        public delegate void PropertyModifierApplyEventHandler(PropertyModifier modifier);
        public delegate void PropertyModifierUnapplyEventHandler(PropertyModifier modifier);


        public PropertyModifierCfg(string name): base(name)
        {
        }

        /// <summary>
        /// These are plain delegate fields, not events, so any holder of the config can assign,
        /// replace or invoke them, and each stays null until set.
        /// </summary>
        public PropertyModifierCfg.PropertyMidifierAttackEventHandler OnAttach;
        public PropertyModifierCfg.PropertyMidifierDettachEventHandler OnDettach;
        public PropertyModifierCfg.PropertyModifierApplyEventHandler OnApply;
        public PropertyModifierCfg.PropertyModifierUnapplyEventHandler OnUnApply;

        /// <summary>
        /// 目标属性Key
        /// </summary>
        public PropertyKey TargetKey { get; set; }

        /// <summary>
        /// 变量影响目标属性时的操作方式
        /// </summary>
        public Property.ModifiyOperation Operation { get; set; }

        /// <summary>
        /// 最大值保护属性Key
        /// </summary>
        public PropertyKey? MaxProtectorTargetKey { get; set; }

        /// <summary>
        /// 最小值保护属性Key
        /// </summary>
        public PropertyKey? MinProtectorTargetKey { get; set; }

        /// <summary>
        /// 第一个执行周期后立即停止
        /// </summary>
        public bool AutoStopAfterApply { get; set; }
   }
}
