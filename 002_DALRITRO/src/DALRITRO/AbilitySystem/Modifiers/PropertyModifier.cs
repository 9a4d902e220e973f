using DALRITRO.AbilitySystem.Configs;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.Basic.FixNum;

namespace DALRITRO.AbilitySystem.Modifiers
{
    /// <summary>
    /// Changes one property of its owner by its config's operation and its own parameter while it
    /// is attached. The change actually made (after the range guards) is remembered, so the
    /// reverse apply takes back exactly that: a slow of 0.6 on speed 5 takes 3 off and gives 3
    /// back.
    /// </summary>
    public class PropertyModifier : Modifier
    {
        private Fix mAppliedChange;

        /// <summary>
        /// The value the operation uses, given when the modifier is added.
        /// </summary>
        public Fix Param { get; set; }

        private PropertyModifierCfg Cfg
        {
            get { return (PropertyModifierCfg)Config; }
        }

        protected override void onAttached()
        {
            if (Cfg.OnAttach != null)
            {
                Cfg.OnAttach(this);
            }
            base.onAttached();
        }

        protected override void onThinkInterval()
        {
            base.onThinkInterval();
            if (Cfg.AutoStopAfterApply)
            {
                IsRunning = false;
            }
        }

        protected override void onDettached()
        {
            base.onDettached();
            if (Cfg.OnDettach != null)
            {
                Cfg.OnDettach(this);
            }
        }

        protected override void onApply(bool reverse = false)
        {
            PropertyManager properties = Owner.AbilitySystem.Properties;
            if (!reverse)
            {
                mAppliedChange += properties.ApplyModificationWithRangeProtectors(Cfg.TargetKey, Cfg.Operation, Param, Cfg.MinProtectorTargetKey, Cfg.MaxProtectorTargetKey);
                if (Cfg.OnApply != null)
                {
                    Cfg.OnApply(this);
                }
            }
            else
            {
                properties.ApplyModificationWithRangeProtectors(Cfg.TargetKey, Property.ModifiyOperation.ConstantSub, mAppliedChange, Cfg.MinProtectorTargetKey, Cfg.MaxProtectorTargetKey);
                mAppliedChange = Fix.Zero;
                if (Cfg.OnUnApply != null)
                {
                    Cfg.OnUnApply(this);
                }
            }
        }
    }
}
