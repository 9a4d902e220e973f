/*
 * Defines the default hero's battle configuration: named tuning values, two move-speed property
 * modifiers, four state modifiers and a sneak ability, with each onDefine override extending the
 * base definitions before adding its own. All configs are keyed by enum member names turned into
 * strings, and the same strings are used later to apply or clear them through actions. The sneak
 * ability ties these together: channel start applies the sneak state modifier, whose apply hook
 * adds a speed bonus, an effect and an animation override to its owner; channel finish clears that
 * state, and its unapply hook removes the same three. The death state plays death feedback at
 * once, then schedules born feedback and a death reset after a fixed delay. Attack and trick
 * abilities are left undefined.
 */
using System;

using DALRITRO.AbilitySystem.Actions;
using DALRITRO.AbilitySystem.Configs;
using DALRITRO.AbilitySystem.Configs.Modifiers;
using DALRITRO.AbilitySystem.Abilities;
using DALRITRO.AbilitySystem.Targets;
using DALRITRO.Basic.FixNum;
using DALRITRO.AbilitySystem.Actions.InstantActions;
using DALRITRO.AbilitySystem.Actions.InstantActions.RenderActions;
using DALRITRO.AbilitySystem.Actions.NoneInstantActions;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.AbilitySystem.States;
using DALRITRO.AbilitySystem.Modifiers;
using DALRITRO.AbilitySystem.Configs.AbilityEvents;

namespace Assets.Target.App.Game.Battle.Configs.Defines.Heros
{
    /// <summary>
    /// Every hook below targets the unit that owns the modifier or casts the ability, so each
    /// config affects only its own hero.
    /// </summary>
    class BattleHeroConfigDefault : BattleHeroConfig
    {
        /// <summary>
        /// Members are turned into config keys with ToString(), so renaming one changes the key
        /// that the Create calls register and that the apply and clear actions later look up.
        /// </summary>
        public enum ModifierNames
        {
            //mana
            mana_add_constact,
            mana_sub_constant,

            //hp
            hp_add_constact,
            hp_sub_constact,

            fight_engaged_autohold,

            movespeed_sub_scale_autohold,
            sneak_movespeed_add_scale_autohold,
            death_autohold,

            channellock_autohold,
            sneak_autohold
        }

        public enum AbilityNames
        {
            hero_common_sneak,
        }

        /// <summary>
        /// The same member is passed to PlaySoundAction when a sound starts and to ClearSoundAction
        /// when it stops, so both calls must use identical names.
        /// </summary>
        public enum AudioNames
        {
            hero_default_bron,
            hero_default_dead
        }

        /// <summary>
        /// hero_default_sneak and hero_default_dead are applied by the state modifiers below, and
        /// sneak's unapply hook clears its effect by the same name.
        /// </summary>
        public enum EffectNames
        {
            hero_default_born,
            hero_default_dead,
            hero_default_harm,

            hero_default_sneak
        }

        /// <summary>
        /// Fix.Ratio(4, 1) is the fixed-point value 4; it is shared by all four delayed actions in
        /// the death apply hook, so the born effect, animation, sound and data reset are all
        /// scheduled with the same delay.
        /// </summary>
        private Fix m_BornDelay = Fix.Ratio(4, 1);


        /// <summary>
        /// Only forwards the name to the base config.
        /// </summary>
        public BattleHeroConfigDefault(string name) : base(name)
        {
        }
        protected override void onDefineNamedValues()
        {
            // The base call runs first so that the values created below are added on top of the
            // base definitions.
            base.onDefineNamedValues();

            //---data
            CreateNamedValue(ValueNames.hero_move_speed.ToString()).Content.Set(5.0f);

            CreateNamedValue(ValueNames.hero_hp_regen.ToString()).Content.Set(20.0f);
            CreateNamedValue(ValueNames.hero_hp_max.ToString()).Content.Set(100.0f);

            CreateNamedValue(ValueNames.hero_mana_max.ToString()).Content.Set(100.0f);
            CreateNamedValue(ValueNames.hero_mana_regen.ToString()).Content.Set(5.0f);

            CreateNamedValue(ValueNames.hero_power_init.ToString()).Content.Set(0f);
            CreateNamedValue(ValueNames.hero_power_regen.ToString()).Content.Set(1f);
            CreateNamedValue(ValueNames.hero_power_max.ToString()).Content.Set(100f);

            // Read back at level 1 by the sneak state's apply hook and passed as the amount of the
            // sneak move-speed AddScale modifier.
            CreateNamedValue(ValueNames.hero_sneak_speed_bonus_scale.ToString()).Content.Set(0.2f);
            CreateNamedValue(ValueNames.hero_faction_speed_bonus_scale.ToString()).Content.Set(0.3f);
            CreateNamedValue(ValueNames.hero_faction_speed_punishment_scale.ToString()).Content.Set(0.6f);
            CreateNamedValue(ValueNames.hero_faction_mana_regen_bonus_scale.ToString()).Content.Set(7.0f);
            CreateNamedValue(ValueNames.hero_faction_mana_regen_punishment_scale.ToString()).Content.Set(0.3f);
            CreateNamedValue(ValueNames.hero_faction_hp_regen_bonus_scale.ToString()).Content.Set(0.75f);
            CreateNamedValue(ValueNames.hero_faction_hp_regen_punishment_scale.ToString()).Content.Set(1.5f);
            CreateNamedValue(ValueNames.hero_faction_power_regen_bonus_scale.ToString()).Content.Set(2f);
            CreateNamedValue(ValueNames.hero_faction_power_regen_punishment_scale.ToString()).Content.Set(0f);

            CreateNamedValue(ValueNames.hero_power_regen_tile_factor_scale.ToString()).Content.Set(0.3f);

            CreateNamedValue(ValueNames.hero_power_regen_by_attack_hurt.ToString()).Content.Set(1.0f);
            CreateNamedValue(ValueNames.hero_power_regen_by_trick_hurt.ToString()).Content.Set(1.0f);
            CreateNamedValue(ValueNames.hero_attack_power_regen_by_kill.ToString()).Content.Set(30f);
        }

        protected override void onDefinePropertyModifierConfigs()
        {
            base.onDefinePropertyModifierConfigs();

            // Reassigned to each newly created config, so the fields set after each Create call
            // belong only to that config.
            PropertyModifierCfg modifiertemp = null;

            // Lowers MoveSpeed by scale, with the result bounded by the MaxMoveSpeed and
            // MinMoveSpeed properties; it lasts indefinitely and, because UnapplyWhenRemove is
            // set, its change is undone when the modifier is removed.
            modifiertemp = this.CreatePropertyModifierConfigByName(ModifierNames.movespeed_sub_scale_autohold.ToString());
            modifiertemp.Operation = Property.ModifiyOperation.SubScale;
            modifiertemp.TargetKey = PropertyKey.MoveSpeed;
            modifiertemp.MaxProtectorTargetKey = PropertyKey.MaxMoveSpeed;
            modifiertemp.MinProtectorTargetKey = PropertyKey.MinMoveSpeed;
            modifiertemp.Duration = FIX_DURATION_INIFANITE;
            modifiertemp.Passive = true;
            modifiertemp.UnapplyWhenRemove = true;

            // Raises MoveSpeed by scale within the same bounds; the sneak state applies it with
            // the hero_sneak_speed_bonus_scale value and clears it by this name, and
            // UnapplyWhenRemove ensures the clear also takes the bonus back off.
            modifiertemp = this.CreatePropertyModifierConfigByName(ModifierNames.sneak_movespeed_add_scale_autohold.ToString());
            modifiertemp.Operation = Property.ModifiyOperation.AddScale;
            modifiertemp.TargetKey = PropertyKey.MoveSpeed;
            modifiertemp.MaxProtectorTargetKey = PropertyKey.MaxMoveSpeed;
            modifiertemp.MinProtectorTargetKey = PropertyKey.MinMoveSpeed;
            modifiertemp.Duration = FIX_DURATION_INIFANITE;
            modifiertemp.Passive = true;
            modifiertemp.UnapplyWhenRemove = true;
        }

        protected override void onDefineStateModifierConfigs()
        {
            // The same base-first order applies here as in onDefineNamedValues.
            base.onDefineStateModifierConfigs();

            StateModifierCfg modifiertemp = null;

            //---state ( channel state )
            modifiertemp = this.CreateStateModifierConfigByName(ModifierNames.channellock_autohold.ToString());
            modifiertemp.Passive = true;
            modifiertemp.UnapplyWhenRemove = true;
            modifiertemp.Duration = FIX_DURATION_INIFANITE;
            modifiertemp.Operation = StateModifierOperation.Enabled;
            modifiertemp.StateKey = StateType.ChannelLock;
            
            //---state ( hit state )
            modifiertemp = this.CreateStateModifierConfigByName(ModifierNames.fight_engaged_autohold.ToString());
            // Unlike the other state modifiers, this one has a finite duration of 3, so
            // FightEngaged switches off by itself once that time has passed.
            modifiertemp.Passive = true;
            modifiertemp.UnapplyWhenRemove = true;
            modifiertemp.Duration = Fix.Ratio(3, 1);
            modifiertemp.Operation = StateModifierOperation.Enabled;
            modifiertemp.StateKey = StateType.FightEngaged;
            modifiertemp.OnApply = (modifier) =>
            {
                // Each application overwrites LastHurtTime with the owner's current logic time, so
                // reapplying the modifier moves the recorded hurt time forward.
                modifier.Owner.AbilitySystem.Properties[PropertyKey.LastHurtTime].Value = modifier.Owner.context.LogicTime;
            };
            // Left empty, so expiry or removal changes nothing beyond the state itself and leaves
            // LastHurtTime as it was.
            modifiertemp.OnUnApply = (modifier) =>
            {
                
            };


            //---state ( sneak state ) ( scale add )
            modifiertemp = this.CreateStateModifierConfigByName(ModifierNames.sneak_autohold.ToString());
            modifiertemp.Passive = true;
            modifiertemp.UnapplyWhenRemove = true;
            // An infinite duration keeps the sneak state active until the sneak ability's
            // channel-finish handler clears it.
            modifiertemp.Duration = FIX_DURATION_INIFANITE;
            modifiertemp.Operation = StateModifierOperation.Enabled;
            modifiertemp.StateKey = StateType.Sneak;
            modifiertemp.OnApply = (modifier) =>
            {
                {
                    // The bonus is read from the named value at level 1 when the modifier is
                    // applied, not when it is configured.
                    ApplyPropertyModifierAction action = new ApplyPropertyModifierAction(ModifierNames.sneak_movespeed_add_scale_autohold.ToString(),
                        GetNamedValueByLevel(ValueNames.hero_sneak_speed_bonus_scale.ToString(), 1));
                    action.Target.Type = RuntimeTargetType.Unit;
                    action.Target.Unit = modifier.Owner;
                    modifier.Owner.AbilitySystem.Actions.RunAction(action);
                }
                {
                    // Runs after the speed action, and each of the three actions is built and run
                    // separately against the owner.
                    ApplyEffectAction action = new ApplyEffectAction(EffectNames.hero_default_sneak.ToString());
                    action.Target.Type = RuntimeTargetType.Unit;
                    action.Target.Unit = modifier.Owner;
                    modifier.Owner.AbilitySystem.Actions.RunAction(action);
                }
                {
                    ApplyAnimOverrideAction action = new ApplyAnimOverrideAction(chameleon.sync.controllers.game.actors.role.RoleAnimState.Sneak);
                    action.Target.Type = RuntimeTargetType.Unit;
                    action.Target.Unit = modifier.Owner;
                    modifier.Owner.AbilitySystem.Actions.RunAction(action); 
                }

            };
            // Mirrors the apply hook by using the same modifier name, effect name and
            // RoleAnimState.Sneak, so that each thing added on apply is removed here.
            modifiertemp.OnUnApply = (modifier) =>
            {
                {
                    ClearPropertyModifierAction action = new ClearPropertyModifierAction(ModifierNames.sneak_movespeed_add_scale_autohold.ToString());
                    action.Target.Type = RuntimeTargetType.Unit;
                    action.Target.Unit = modifier.Owner;
                    modifier.Owner.AbilitySystem.Actions.RunAction(action);
                }

                {
                    ClearEffectAction action = new ClearEffectAction(EffectNames.hero_default_sneak.ToString());
                    action.Target.Type = RuntimeTargetType.Unit;
                    action.Target.Unit = modifier.Owner;
                    modifier.Owner.AbilitySystem.Actions.RunAction(action);
                }
                {
                    // The anim override is cleared by the same RoleAnimState value used to apply
                    // it.
                    ClearAnimOverrideAction action = new ClearAnimOverrideAction(chameleon.sync.controllers.game.actors.role.RoleAnimState.Sneak);
                    action.Target.Type = RuntimeTargetType.Unit;
                    action.Target.Unit = modifier.Owner;
                    modifier.Owner.AbilitySystem.Actions.RunAction(action);
                }

            };

            //---state ( dead state )
            modifiertemp = this.CreateStateModifierConfigByName(ModifierNames.death_autohold.ToString());    
            modifiertemp.Passive = true;
            modifiertemp.UnapplyWhenRemove = true;
            // The Dead state lasts 5; the delayed born actions use m_BornDelay, which is 4.
            modifiertemp.Duration = Fix.Ratio(5, 1);
            modifiertemp.Operation = StateModifierOperation.Enabled;
            modifiertemp.StateKey = StateType.Dead;
            modifiertemp.OnApply = (modifier) =>
            {
                //*** effect
                {
                    // Death effect, animation and sound run at once, with no delay.
                    ApplyEffectAction action = new ApplyEffectAction(EffectNames.hero_default_dead.ToString());
                    action.Target.Type = RuntimeTargetType.Unit;
                    action.Target.Unit = modifier.Owner;
                    modifier.Owner.AbilitySystem.Actions.RunAction(action);
                }
                //*** anim
                {
                    ApplyAnimOverrideAction action = new ApplyAnimOverrideAction(chameleon.sync.controllers.game.actors.role.RoleAnimState.Death);
                    action.Target.Type = RuntimeTargetType.Unit;
                    action.Target.Unit = modifier.Owner;
                    modifier.Owner.AbilitySystem.Actions.RunAction(action);
                }

                //*** sound
                {
                    PlaySoundAction action = new PlaySoundAction(AudioNames.hero_default_dead.ToString());
                    action.Target.Type = RuntimeTargetType.Unit;
                    action.Target.Unit = modifier.Owner;
                    modifier.Owner.AbilitySystem.Actions.RunAction(action);
                }
                
                //---同时呈现出生效果等效果

                //*** effect
                {
                    ApplyEffectAction applyEffect = new ApplyEffectAction(EffectNames.hero_default_born.ToString());
                    applyEffect.Target.Type = RuntimeTargetType.Unit;
                    applyEffect.Target.Unit = modifier.Owner;
                    // The inner effect action and its DelayAction wrapper are both targeted at the
                    // owner; only the wrapper is run, and it carries the inner action.
                    DelayAction action = new DelayAction(m_BornDelay, applyEffect);
                    action.Target.Type = RuntimeTargetType.Unit;
                    action.Target.Unit = modifier.Owner;
                    modifier.Owner.AbilitySystem.Actions.RunAction(action);
                }

                //*** anim
                {
                    // Uses the same delay as the born effect, so the animation is scheduled at the
                    // same time.
                    ApplyAnimOverrideAction applyAnim = new ApplyAnimOverrideAction(chameleon.sync.controllers.game.actors.role.RoleAnimState.Born);
                    applyAnim.Target.Type = RuntimeTargetType.Unit;
                    applyAnim.Target.Unit = modifier.Owner;
                    DelayAction action = new DelayAction(m_BornDelay, applyAnim);
                    action.Target.Type = RuntimeTargetType.Unit;
                    action.Target.Unit = modifier.Owner;
                    modifier.Owner.AbilitySystem.Actions.RunAction(action);
                }

                //*** sound
                {
                    // Same delay again for the born sound; note the AudioNames member here is
                    // hero_default_bron.
                    PlaySoundAction applySound = new PlaySoundAction(AudioNames.hero_default_bron.ToString());
                    applySound.Target.Type = RuntimeTargetType.Unit;
                    applySound.Target.Unit = modifier.Owner;
                    DelayAction action = new DelayAction(m_BornDelay, applySound);
                    action.Target.Type = RuntimeTargetType.Unit;
                    action.Target.Unit = modifier.Owner;
                    modifier.Owner.AbilitySystem.Actions.RunAction(action);
                }

                //*** reset basedata
                {
                    // Resets the unit's data after the same delay as the born feedback, instead of
                    // at the moment of death.
                    DeathResetAction acion = new DeathResetAction();
                    acion.Target.Type = RuntimeTargetType.Unit;
                    acion.Target.Unit = modifier.Owner;
                    DelayAction action = new DelayAction(m_BornDelay, acion);
                    action.Target.Type = RuntimeTargetType.Unit;
                    action.Target.Unit = modifier.Owner;
                    modifier.Owner.AbilitySystem.Actions.RunAction(action);
                }
            };
            // Clears the Death and Born animation overrides and both the death and born sounds.
            modifiertemp.OnUnApply = (modifier) =>
            {
                {
                    ClearAnimOverrideAction action = new ClearAnimOverrideAction(chameleon.sync.controllers.game.actors.role.RoleAnimState.Death);
                    action.Target.Type = RuntimeTargetType.Unit;
                    action.Target.Unit = modifier.Owner;
                    modifier.Owner.AbilitySystem.Actions.RunAction(action);
                }

                {
                    // Stops the death sound by the same AudioNames member that OnApply played.
                    ClearSoundAction action = new ClearSoundAction(AudioNames.hero_default_dead.ToString());
                    action.Target.Type = RuntimeTargetType.Unit;
                    action.Target.Unit = modifier.Owner;
                    modifier.Owner.AbilitySystem.Actions.RunAction(action);
                }

                {
                    ClearAnimOverrideAction action = new ClearAnimOverrideAction(chameleon.sync.controllers.game.actors.role.RoleAnimState.Born);
                    action.Target.Type = RuntimeTargetType.Unit;
                    action.Target.Unit = modifier.Owner;
                    modifier.Owner.AbilitySystem.Actions.RunAction(action);
                }

                {
                    // Must use the same member, hero_default_bron, that the delayed
                    // PlaySoundAction used in OnApply.
                    ClearSoundAction action = new ClearSoundAction(AudioNames.hero_default_bron.ToString());
                    action.Target.Type = RuntimeTargetType.Unit;
                    action.Target.Unit = modifier.Owner;
                    modifier.Owner.AbilitySystem.Actions.RunAction(action);
                }
            };
        }

        /// <summary>
        /// Builds the sneak ability. Its channel is given infinite length, so sneak lasts until the
        /// channel is stopped, which ChannelStopable allows.
        /// </summary>
        protected override AbilityCfg onDefineSeakAbility()
        {
            AbilityCfg ability = this.CreateAbilityConfigByName(AbilityNames.hero_common_sneak.ToString());
            ability.ChannelTime.Set(BattleConfig.DURATION_INIFANITE);
            // Passive and NoTarget together mean the ability needs no target; its effect comes
            // only from the channel handlers.
            ability.Behavior = AbilityBehavior.Passive | AbilityBehavior.NoTarget | AbilityBehavior.ChannelStopable;
            ability.EventHandlers.OnChannelStart = (abi) =>
            {
                // Applies the sneak_autohold state modifier to the caster, and that modifier's
                // apply hook adds the speed bonus, effect and animation.
                ApplyStateModifierAction action = new ApplyStateModifierAction(ModifierNames.sneak_autohold.ToString());
                action.Target.Type = RuntimeTargetType.Unit;
                action.Target.Unit = abi.Caster;
                abi.Caster.AbilitySystem.Actions.RunAction(action);
            };
            // The interrupted flag is ignored, so the sneak state is cleared the same way whether
            // the channel ended normally or was cut short.
            ability.EventHandlers.OnChannelFinish = (abi, interrupted) =>
            {
                ClearStateModifierAction action = new ClearStateModifierAction(ModifierNames.sneak_autohold.ToString());
                action.Target.Type = RuntimeTargetType.Unit;
                action.Target.Unit = abi.Caster;
                abi.Caster.AbilitySystem.Actions.RunAction(action);
            };
            return ability;
        }

        protected override AbilityCfg onDefineAttackAbility()
        {
            // No attack ability config is returned for this hero.
            return null;
        }

        protected override AbilityCfg onDefineTrickAbility()
        {
            // No trick ability config is returned either.
            return null;
        }
    }
}
