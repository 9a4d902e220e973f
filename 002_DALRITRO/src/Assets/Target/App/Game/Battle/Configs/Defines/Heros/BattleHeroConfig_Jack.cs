/*
 * Builds the battle configuration for the hero keyed "jack": tuning values, a timed movement-speed
 * buff, and three abilities whose event handlers queue actions on a unit's ability system. The
 * named values defined first are read when each ability's cooldown, spell time and cost are set,
 * and again by level inside the handlers, so they must exist before the ability hooks run. The
 * basic attack fires a ground-painting projectile that hurts whatever unit it hits. The trick
 * spends power to apply jack_trick_buff, whose apply and unapply callbacks switch the attack
 * trigger to the faster trick attack and back. Both projectile abilities undo their caster-side
 * slow, animation and sound in their finish handlers.
 */
using System;
using chameleon.sync.controllers.game.actors.role;
using Assets.Target.App.Game.Battle.Actors.Component;
using DALRITRO.AbilitySystem;
using DALRITRO.AbilitySystem.Abilities;
using DALRITRO.AbilitySystem.Actions.InstantActions;
using DALRITRO.AbilitySystem.Actions.InstantActions.RenderActions;
using DALRITRO.AbilitySystem.Actions.NoneInstantActions;
using DALRITRO.AbilitySystem.Configs;
using DALRITRO.AbilitySystem.Modifiers;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.AbilitySystem.Targets;
using DALRITRO.Basic.FixNum;
using UT_Data;

namespace Assets.Target.App.Game.Battle.Configs.Defines.Heros {
    class BattleHeroConfig_Jack : BattleHeroConfigDefault {

        /// <summary>
        /// Each name becomes a config key through ToString. hero_jack_trick_attack is reached only
        /// through the attack override that jack_trick_buff installs, never through a trigger of
        /// its own here.
        /// </summary>
        public enum AbilityNames {
            hero_jack_attack,
            hero_jack_trick_attack,
            hero_jack_trick
        }

        public enum ModifierNames {
            jack_trick_buff
        }

        public enum EffectNames {
            jack_attack,
            jack_trick
        }

        public enum AudioNames {
            jack_move,
            jack_attack,
            jack_trick
        }

        /// <summary>
        /// "jack" goes to the base config and matches the folder prefix of the projectile asset
        /// path used by both projectile abilities.
        /// </summary>
        public BattleHeroConfig_Jack() : base("jack") {

        }

        protected override void onDefineNamedValues() {
            // The base values are defined first, so the hero-specific values below are layered on
            // top of them.
            base.onDefineNamedValues();
            CreateNamedValue(ValueNames.hero_hp_max.ToString(), 100f);
            CreateNamedValue(ValueNames.hero_power_max.ToString(), 200);
            CreateNamedValue(ValueNames.hero_attack_projectile_damage.ToString(), 40);

            // The growth tables come from DRoleGrow row 1. Entry i-1 holds the growth at level i
            // minus the growth at level 1, so entry 0 is always zero and every entry is an offset
            // from the base level. For example, a life grow of 10 at level 1 and 30 at level 3
            // gives lifeGrows[2] = 20.
            DRoleGrow roleGrow = DRoleGrow.GetRoleGrow(1);
            int maxRoleGrowLevel = roleGrow.LifeGrowMaxLevel;
            float baseLifeGrow = roleGrow.GetLifeGrow(1);
            float basePowerGrow = roleGrow.GetPowerGrow(1);
            float baseAttackGrow = roleGrow.GetAttackGrow(1);
            // All three arrays take their length from LifeGrowMaxLevel, so the power and attack
            // loops also read exactly that many levels.
            float[] lifeGrows = new float[maxRoleGrowLevel];
            float[] powerGrows = new float[maxRoleGrowLevel];
            float[] attackGrows = new float[maxRoleGrowLevel];
            for (int i = 1; i <= maxRoleGrowLevel; i++) {
                lifeGrows[i - 1] = roleGrow.GetLifeGrow(i) - baseLifeGrow;
                powerGrows[i - 1] = roleGrow.GetPowerGrow(i) - basePowerGrow;
                attackGrows[i - 1] = roleGrow.GetAttackGrow(i) - baseAttackGrow;
            }
            CreateNamedValue(ValueNames.hero_hp_grow.ToString(), lifeGrows);
            CreateNamedValue(ValueNames.hero_power_grow.ToString(), powerGrows);
            CreateNamedValue(ValueNames.hero_attack_projectile_damage_grow.ToString(), attackGrows);

            // The basic attack's tuning follows. The ability's definition reads cooldown, spell
            // time and mana cost once; its handlers look up the projectile and slow values by
            // ability level on each cast.
            CreateNamedValue(ValueNames.hero_attack_cooldown.ToString(), 0.8f);
            CreateNamedValue(ValueNames.hero_attack_spell_time.ToString(), 1f);
            CreateNamedValue(ValueNames.hero_attack_mana_cost.ToString(), 14);
            CreateNamedValue(ValueNames.hero_attack_projectile_speed.ToString(), 30);
            CreateNamedValue(ValueNames.hero_attack_projectile_range.ToString(), 8);
            CreateNamedValue(ValueNames.hero_attack_projectile_collier_radius.ToString(), 1.8f);
            CreateNamedValue(ValueNames.hero_attack_projectile_think_interval.ToString(), 0.01f);
            CreateNamedValue(ValueNames.hero_attack_projectile_paint_level.ToString(), 7);
            // This is the amount handed to the default movespeed_sub_scale_autohold modifier while
            // the basic attack channels.
            CreateNamedValue(ValueNames.hero_attack_speed_drop.ToString(), 0.6f);
            CreateNamedValue(ValueNames.hero_power_regen_by_attack_hurt.ToString(), 1f);
            CreateNamedValue(ValueNames.hero_attack_power_regen_by_kill.ToString(), 40f);
            CreateNamedValue(ValueNames.hero_power_regen_by_trick_hurt.ToString(), 40f);
            // Only the basic attack's paint action reads this tile factor scale. The trick attack
            // passes zero in that slot.
            CreateNamedValue(ValueNames.hero_power_regen_tile_factor_scale.ToString()).Content.Set(2);
            CreateNamedValue(ValueNames.hero_power_regen_by_attack_hurt.ToString()).Content.Set(1);
            CreateNamedValue(ValueNames.hero_power_regen_by_trick_hurt.ToString()).Content.Set(0);
            CreateNamedValue(ValueNames.hero_attack_power_regen_by_kill.ToString()).Content.Set(30);

            // The trick and trick-attack values follow. The trick attack only runs while
            // jack_trick_buff overrides the attack trigger.
            CreateNamedValue(ValueNames.hero_trick_cooldown.ToString(), 3f);
            CreateNamedValue(ValueNames.hero_trick_spell_time.ToString(), 2.5f);
            // This cost equals hero_power_max (200), so the trick can only be cast from a full
            // power bar.
            CreateNamedValue(ValueNames.hero_trick_power_cost.ToString(), 200);
            CreateNamedValue(ValueNames.hero_trick_attack_cooldown.ToString(), 0.4f);
            CreateNamedValue(ValueNames.hero_trick_attack_spelltime.ToString(), 0.5f);
            // With zero mana cost, attacks made during the buff draw nothing from the mana pool.
            CreateNamedValue(ValueNames.hero_trick_attack_manacost.ToString(), 0);
            CreateNamedValue(ValueNames.hero_trick_attack_projectile_speed.ToString(), 60);
            CreateNamedValue(ValueNames.hero_trick_attack_projectile_range.ToString(), 10);
            CreateNamedValue(ValueNames.hero_trick_attack_projectile_collier_radius.ToString(), 1.8f);
            CreateNamedValue(ValueNames.hero_trick_attack_projectile_think_interval.ToString(), 0.01f);
            CreateNamedValue(ValueNames.hero_trick_attack_projectile_paint_level.ToString(), 5);
            CreateNamedValue(ValueNames.hero_trick_attack_speed_drop.ToString(), 0.6f);
            // The trick attack's damage is a flat 100 by level. Unlike the basic attack, it adds
            // no ArmorAttackBonus.
            CreateNamedValue(ValueNames.hero_trick_attack_projectile_damage.ToString(), 100);
        }

        protected override void onDefinePropertyModifierConfigs() {
            base.onDefinePropertyModifierConfigs();

            // The trick's buff. It is an AddScale modifier on MoveSpeed, with MaxMoveSpeed and
            // MinMoveSpeed as its protector keys, and its callbacks also swap the hero's attack.
            PropertyModifierCfg jack_trick_buff = CreatePropertyModifierConfigByName(ModifierNames.jack_trick_buff.ToString());
            jack_trick_buff.Operation = Property.ModifiyOperation.AddScale;
            jack_trick_buff.TargetKey = PropertyKey.MoveSpeed;
            jack_trick_buff.MaxProtectorTargetKey = PropertyKey.MaxMoveSpeed;
            jack_trick_buff.MinProtectorTargetKey = PropertyKey.MinMoveSpeed;
            // Fix.Ratio(5, 1) is 5. That outlasts the trick's 2.5 spell time, so the overridden
            // attack stays available after the cast ends.
            jack_trick_buff.Duration = Fix.Ratio(5, 1);
            jack_trick_buff.Passive = true;
            // OnUnApply below is the only place the attack override is cleared. This flag and
            // Duration together decide when the normal attack returns.
            jack_trick_buff.UnapplyWhenRemove = true;
            // The owner's action system runs the jack_trick effect first, then the attack
            // override.
            jack_trick_buff.OnApply = (modifier) => {
                ApplyEffectAction effect = new ApplyEffectAction(new string[] { EffectNames.jack_trick.ToString() });
                effect.Target.Type = RuntimeTargetType.Unit;
                effect.Target.Unit = modifier.Owner;
                modifier.Owner.AbilitySystem.Actions.RunAction(effect);

                // This routes the Attack trigger to hero_jack_trick_attack. The config under that
                // name is created in onDefineAdditionalAbilities, and the two string keys must
                // stay identical.
                ApplyAbilityOverrideAction applyAbilityOverrideAction = new ApplyAbilityOverrideAction(AbilitySystemComponent.AbilityTiggerType.Attack, AbilityNames.hero_jack_trick_attack.ToString());
                applyAbilityOverrideAction.Target.Type = RuntimeTargetType.Unit;
                applyAbilityOverrideAction.Target.Unit = modifier.Owner;
                modifier.Owner.AbilitySystem.Actions.RunAction(applyAbilityOverrideAction);
            };
            // Reverses OnApply in the same order: the jack_trick effect is cleared, then the
            // Attack override.
            jack_trick_buff.OnUnApply = (modifier) => {
                ClearEffectAction effect = new ClearEffectAction(new string[] { EffectNames.jack_trick.ToString() });
                effect.Target.Type = RuntimeTargetType.Unit;
                effect.Target.Unit = modifier.Owner;
                modifier.Owner.AbilitySystem.Actions.RunAction(effect);

                ClearAbilityOverrideAction clearAbilityOverrideAction = new ClearAbilityOverrideAction(AbilitySystemComponent.AbilityTiggerType.Attack);
                clearAbilityOverrideAction.Target.Type = RuntimeTargetType.Unit;
                clearAbilityOverrideAction.Target.Unit = modifier.Owner;
                modifier.Owner.AbilitySystem.Actions.RunAction(clearAbilityOverrideAction);
            };
        }

        protected override AbilityCfg onDefineAttackAbility() {
            // GetNamedValues hands the whole named value to cooldown, spell time and cost at
            // definition time. The handlers below instead pick one level's value with
            // ability.Level on every cast.
            AbilityCfg attack = CreateAbilityConfigByName(AbilityNames.hero_jack_attack.ToString());
            attack.Cooldown.Set(GetNamedValues(ValueNames.hero_attack_cooldown.ToString()));
            attack.SpellTime.Set(GetNamedValues(ValueNames.hero_attack_spell_time.ToString()));
            attack.Cost.Set(GetNamedValues(ValueNames.hero_attack_mana_cost.ToString()));
            // The cost (14) is taken from Mana, not Power, which the trick uses.
            attack.CostTargetPropery = PropertyKey.Mana;
            attack.Behavior = AbilityBehavior.NoTarget;
            attack.EventHandlers.OnChannelStart = (ability) => {
                // The projectile starts at the caster's position, moving at the level's speed (30)
                // for the level's range (8). With target type None it has no unit or location to
                // aim at, and contacts come back through OnProjectileHit.
                LinearProjectileAction projectile = new LinearProjectileAction(ability, "jack/prefab/projectile.assetbundle", GetNamedValueByLevel(ValueNames.hero_attack_projectile_speed.ToString(), ability.Level), ability.Caster.Position, GetNamedValueByLevel(ValueNames.hero_attack_projectile_range.ToString(), ability.Level));
                projectile.Target.Type = RuntimeTargetType.None;
                projectile.ThinkIterval = GetNamedValueByLevel(ValueNames.hero_attack_projectile_think_interval.ToString(), ability.Level);
                projectile.Radius = GetNamedValueByLevel(ValueNames.hero_attack_projectile_collier_radius.ToString(), ability.Level);
                ability.Caster.AbilitySystem.Actions.RunAction(projectile);

                // Slows the caster for the channel by the level's speed drop (0.6).
                // OnAbilityFinish clears the same modifier name.
                ApplyPropertyModifierAction movespeedDownOnCaster = new ApplyPropertyModifierAction(BattleHeroConfigDefault.ModifierNames.movespeed_sub_scale_autohold.ToString(), GetNamedValueByLevel(ValueNames.hero_attack_speed_drop.ToString(), ability.Level));
                movespeedDownOnCaster.Target.Type = RuntimeTargetType.Unit;
                movespeedDownOnCaster.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(movespeedDownOnCaster);

                // The Fire animation override is applied here and removed by the matching
                // ClearAnimOverrideAction in OnAbilityFinish.
                ApplyAnimOverrideAction animOverrideAction = new ApplyAnimOverrideAction(RoleAnimState.Fire);
                animOverrideAction.Target.Type = RuntimeTargetType.Unit;
                animOverrideAction.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(animOverrideAction);

                ApplyEffectAction effect = new ApplyEffectAction(new string[] { EffectNames.jack_attack.ToString() });
                effect.Target.Type = RuntimeTargetType.Unit;
                effect.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(effect);

                PlaySoundAction sound = new PlaySoundAction(new string[] { AudioNames.jack_attack.ToString() });
                sound.Target.Type = RuntimeTargetType.Unit;
                sound.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(sound);
            };
            // Runs at each projectile think, spaced by ThinkIterval (0.01), with the projectile's
            // current location. The paint level is cast to int, so any fraction is dropped; here
            // that is 7.
            attack.EventHandlers.OnProjectileThink = (ability, location) => {
                PaintGroundAction paint = new PaintGroundAction((int)GetNamedValueByLevel(ValueNames.hero_attack_projectile_paint_level.ToString(), ability.Level), GetNamedValueByLevel(ValueNames.hero_power_regen_tile_factor_scale.ToString(), ability.Level), PaintGroundAction.PaintBehavior.Normal);
                paint.Target.Location = location;
                paint.Target.Type = RuntimeTargetType.Location;
                ability.Caster.AbilitySystem.Actions.RunAction(paint);
            };
            attack.EventHandlers.OnProjectileHit = (ability, target, location) => {
                // A hit without a unit hurts nothing.
                if (target != null) {
                    // The base damage is looked up at level 1, so ability.Level does not change
                    // it. The caster's ArmorAttackBonus is then added: with a bonus of 5, the hit
                    // subtracts 40 + 5 = 45.
                    Fix damage = GetNamedValueByLevel(ValueNames.hero_attack_projectile_damage.ToString(), 1) + ability.Caster.AbilitySystem.Properties[PropertyKey.ArmorAttackBonus].Value;
                    // The last two arguments are the power regen granted for the hurt and for a
                    // kill, both read at the ability's level.
                    ApplyAbilityHurtAction hurt = new ApplyAbilityHurtAction(ability, Property.ModifiyOperation.ConstantSub, damage, GetNamedValueByLevel(ValueNames.hero_power_regen_by_attack_hurt.ToString(), ability.Level), GetNamedValueByLevel(ValueNames.hero_attack_power_regen_by_kill.ToString(), ability.Level));
                    hurt.Target.Unit = target;
                    hurt.Target.Type = RuntimeTargetType.Unit;
                    // The hurt runs on the target's action system. Every other action in this
                    // handler set runs on the caster's.
                    target.AbilitySystem.Actions.RunAction(hurt);
                }
            };
            // The handler ignores interrupted, so the slow, Fire animation, jack_attack effect and
            // sound are cleared whether the cast completes or is cut short.
            attack.EventHandlers.OnAbilityFinish = (ability, interrupted) => {
                ClearPropertyModifierAction movespeedDownOnCaster = new ClearPropertyModifierAction(BattleHeroConfigDefault.ModifierNames.movespeed_sub_scale_autohold.ToString());
                movespeedDownOnCaster.Target.Type = RuntimeTargetType.Unit;
                movespeedDownOnCaster.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(movespeedDownOnCaster);

                ClearAnimOverrideAction animOverrideAction = new ClearAnimOverrideAction(RoleAnimState.Fire);
                animOverrideAction.Target.Type = RuntimeTargetType.Unit;
                animOverrideAction.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(animOverrideAction);

                ClearEffectAction effect = new ClearEffectAction(new string[] { EffectNames.jack_attack.ToString() });
                effect.Target.Type = RuntimeTargetType.Unit;
                effect.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(effect);

                ClearSoundAction sound = new ClearSoundAction(new string[] { AudioNames.jack_attack.ToString() });
                sound.Target.Type = RuntimeTargetType.Unit;
                sound.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(sound);
            };
            return attack;
        }

        protected override AbilityCfg onDefineTrickAbility() {
            // The trick is built the same way as the attack, but it has no projectile. Its only
            // gameplay action is applying jack_trick_buff.
            AbilityCfg trick = CreateAbilityConfigByName(AbilityNames.hero_jack_trick.ToString());
            trick.Cooldown.Set(GetNamedValues(ValueNames.hero_trick_cooldown.ToString()));
            trick.SpellTime.Set(GetNamedValues(ValueNames.hero_trick_spell_time.ToString()));
            trick.Cost.Set(GetNamedValues(ValueNames.hero_trick_power_cost.ToString()));
            // The cost is taken from Power, which the attack hits refill through their regen
            // arguments.
            trick.CostTargetPropery = PropertyKey.Power;
            trick.Behavior = AbilityBehavior.NoTarget;
            // Plays the Trick animation, applies the buff, then starts the jack_trick sound.
            trick.EventHandlers.OnChannelStart = (ability) => {
                ApplyAnimOverrideAction animOverrideAction = new ApplyAnimOverrideAction(RoleAnimState.Trick);
                animOverrideAction.Target.Type = RuntimeTargetType.Unit;
                animOverrideAction.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(animOverrideAction);

                // The buff is applied with an amount of Fix.Zero. Its attack swap and effect come
                // from its OnApply and OnUnApply callbacks.
                ApplyPropertyModifierAction powerUp = new ApplyPropertyModifierAction(ModifierNames.jack_trick_buff.ToString(), Fix.Zero);
                powerUp.Target.Type = RuntimeTargetType.Unit;
                powerUp.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(powerUp);

                PlaySoundAction sound = new PlaySoundAction(new string[] { AudioNames.jack_trick.ToString() });
                sound.Target.Type = RuntimeTargetType.Unit;
                sound.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(sound);
            };
            // Only the sound is cleared here. The buff outlives the cast on its own 5-unit
            // duration, and that duration controls the overridden attack.
            trick.EventHandlers.OnAbilityFinish = (ability, interrupted) => {
                ClearSoundAction sound = new ClearSoundAction(new string[] { AudioNames.jack_trick.ToString() });
                sound.Target.Type = RuntimeTargetType.Unit;
                sound.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(sound);
            };
            return trick;
        }

        protected override void onDefineAdditionalAbilities() {
            // The base abilities are defined before the trick attack is added.
            base.onDefineAdditionalAbilities();

            // The attack override applied by jack_trick_buff points at this ability. It shares the
            // basic attack's projectile asset but has its own speed, range, damage and regen
            // values.
            AbilityCfg trick_attack = CreateAbilityConfigByName(AbilityNames.hero_jack_trick_attack.ToString());
            trick_attack.Cooldown.Set(GetNamedValues(ValueNames.hero_trick_attack_cooldown.ToString()));
            trick_attack.SpellTime.Set(GetNamedValues(ValueNames.hero_trick_attack_spelltime.ToString()));
            // Zero mana, but Mana stays the cost property, like the basic attack.
            trick_attack.Cost.Set(GetNamedValues(ValueNames.hero_trick_attack_manacost.ToString()));
            trick_attack.CostTargetPropery = PropertyKey.Mana;
            trick_attack.Behavior = AbilityBehavior.NoTarget;
            trick_attack.EventHandlers.OnChannelStart = (ability) => {
                // The projectile spawns one unit ahead of the caster, at Position + FaceForward *
                // 1, then flies at speed 60 for range 10.
                LinearProjectileAction projectile = new LinearProjectileAction(ability, "jack/prefab/projectile.assetbundle", GetNamedValueByLevel(ValueNames.hero_trick_attack_projectile_speed.ToString(), ability.Level), ability.Caster.Position + ability.Caster.FaceForward * Fix.Ratio(1, 1), GetNamedValueByLevel(ValueNames.hero_trick_attack_projectile_range.ToString(), ability.Level));
                projectile.Target.Type = RuntimeTargetType.None;
                projectile.ThinkIterval = GetNamedValueByLevel(ValueNames.hero_trick_attack_projectile_think_interval.ToString(), ability.Level);
                projectile.Radius = GetNamedValueByLevel(ValueNames.hero_trick_attack_projectile_collier_radius.ToString(), ability.Level);
                ability.Caster.AbilitySystem.Actions.RunAction(projectile);

                // The same slow modifier as the basic attack, using the trick attack's own speed
                // drop value.
                ApplyPropertyModifierAction movespeedDownOnCaster = new ApplyPropertyModifierAction(BattleHeroConfigDefault.ModifierNames.movespeed_sub_scale_autohold.ToString(), GetNamedValueByLevel(ValueNames.hero_trick_attack_speed_drop.ToString(), ability.Level));
                movespeedDownOnCaster.Target.Type = RuntimeTargetType.Unit;
                movespeedDownOnCaster.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(movespeedDownOnCaster);

                ApplyAnimOverrideAction animOverrideAction = new ApplyAnimOverrideAction(RoleAnimState.Fire);
                animOverrideAction.Target.Type = RuntimeTargetType.Unit;
                animOverrideAction.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(animOverrideAction);

                // Reuses the jack_attack sound. No jack_attack effect is applied here; the buff
                // has already applied the jack_trick effect to the owner.
                PlaySoundAction sound = new PlaySoundAction(new string[] { AudioNames.jack_attack.ToString() });
                sound.Target.Type = RuntimeTargetType.Unit;
                sound.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(sound);
            };
            trick_attack.EventHandlers.OnProjectileThink = (ability, location) => {
                // The paint level is 5, and the tile factor scale is Fix.Zero instead of the basic
                // attack's hero_power_regen_tile_factor_scale.
                PaintGroundAction paint = new PaintGroundAction((int)GetNamedValueByLevel(ValueNames.hero_trick_attack_projectile_paint_level.ToString(), ability.Level), Fix.Zero, PaintGroundAction.PaintBehavior.Normal);
                paint.Target.Location = location;
                paint.Target.Type = RuntimeTargetType.Location;
                ability.Caster.AbilitySystem.Actions.RunAction(paint);
            };
            trick_attack.EventHandlers.OnProjectileHit = (ability, target, location) => {
                if (target != null) {
                    // Damage is the level's flat 100 with no armor bonus. Hurt regen comes from
                    // hero_power_regen_by_trick_hurt, while kill regen shares the basic attack's
                    // hero_attack_power_regen_by_kill.
                    ApplyAbilityHurtAction hurt = new ApplyAbilityHurtAction(ability, Property.ModifiyOperation.ConstantSub, GetNamedValueByLevel(ValueNames.hero_trick_attack_projectile_damage.ToString(), ability.Level), GetNamedValueByLevel(ValueNames.hero_power_regen_by_trick_hurt.ToString(), ability.Level), GetNamedValueByLevel(ValueNames.hero_attack_power_regen_by_kill.ToString(), ability.Level));
                    hurt.Target.Unit = target;
                    hurt.Target.Type = RuntimeTargetType.Unit;
                    target.AbilitySystem.Actions.RunAction(hurt);
                }
            };
            // Clears the slow, Fire animation and jack_attack sound set at channel start, whether
            // or not the cast was interrupted.
            trick_attack.EventHandlers.OnAbilityFinish = (ability, interrupted) => {
                ClearPropertyModifierAction movespeedDownOnCaster = new ClearPropertyModifierAction(BattleHeroConfigDefault.ModifierNames.movespeed_sub_scale_autohold.ToString());
                movespeedDownOnCaster.Target.Type = RuntimeTargetType.Unit;
                movespeedDownOnCaster.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(movespeedDownOnCaster);

                ClearAnimOverrideAction animOverrideAction = new ClearAnimOverrideAction(RoleAnimState.Fire);
                animOverrideAction.Target.Type = RuntimeTargetType.Unit;
                animOverrideAction.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(animOverrideAction);

                ClearSoundAction sound = new ClearSoundAction(new string[] { AudioNames.jack_attack.ToString() });
                sound.Target.Type = RuntimeTargetType.Unit;
                sound.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(sound);
            };
        }
    }
}
