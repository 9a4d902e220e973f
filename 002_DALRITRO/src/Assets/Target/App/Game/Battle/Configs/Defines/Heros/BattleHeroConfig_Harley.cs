/*
 * Sets up the hero named "harley": its numeric tuning, a basic attack paid in Mana and a trick
 * paid in Power, using fixed-point math and the ability system's action classes.
 * onDefineNamedValues registers the tuning under ValueNames keys, and the two ability builders
 * read them back by the same keys through GetNamedValues or GetNamedValueByLevel. On channel start
 * the attack schedules timed ground paints, projectiles and sounds from the private ratio tables.
 * The trick paints and damages once, when its channel completes. Each ability's finish handler
 * clears the modifiers, animation overrides, effects and sounds that its channel-start handler
 * applied.
 */
using chameleon.sync.controllers.game.actors.role;
using System;
using System.Collections.Generic;
using DALRITRO.AbilitySystem.Abilities;
using DALRITRO.AbilitySystem.Actions;
using DALRITRO.AbilitySystem.Actions.InstantActions;
using DALRITRO.AbilitySystem.Actions.InstantActions.RenderActions;
using DALRITRO.AbilitySystem.Actions.NoneInstantActions;
using DALRITRO.AbilitySystem.Configs;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.AbilitySystem.Targets;
using DALRITRO.Basic.FixNum;
using UT_Data;  

namespace Assets.Target.App.Game.Battle.Configs.Defines.Heros
{
    /// <summary>
    /// Hero configuration that overrides the base class's define hooks for named values, the attack
    /// ability and the trick ability.
    /// </summary>
    class BattleHeroConfig_Harley : BattleHeroConfigDefault
    {       
        /// <summary>
        /// Distances of the seven attack paint spots from the caster, matched by index with
        /// HARLEY_ATTACK_ANGLES. Fix.Ratio(3, 3) is 1 and Fix.Ratio(22, 10) is 2.2, so there is an
        /// inner ring of three spots at 1 and an outer ring at 2.2, and index 0 is at distance
        /// zero. getAttackLocationOffset clamps its index only against the angle list, so this list
        /// must keep at least as many entries as that one.
        /// </summary>
        private readonly List<Fix> HARLEY_ATTACK_ANGLE_LENGTHS = new List<Fix>
        {
            Fix.Zero,
            Fix.Ratio(3, 3),
            Fix.Ratio(3, 3),
            Fix.Ratio(3, 3),
            Fix.Ratio(22, 10),
            Fix.Ratio(22, 10),
            Fix.Ratio(22, 10)
        };

        /// <summary>
        /// Angles of the seven paint spots, passed straight to FixMath.Cos and FixMath.Sin. Each
        /// ring fans out symmetrically: 50, 0, -50 for the inner ring and 35, 0, -35 for the outer
        /// ring.
        /// </summary>
        private readonly List<Fix> HARLEY_ATTACK_ANGLES = new List<Fix>
        {
            Fix.Ratio(0, 1),
            Fix.Ratio(50, 1),
            Fix.Ratio(0, 1),
            Fix.Ratio(-50, 1),
            Fix.Ratio(35, 1),
            Fix.Ratio(0, 1),
            Fix.Ratio(-35, 1)
        };

        /// <summary>
        /// Fractions of HERLAY_ATTACK_DURATION at which each paint spot is created, one per index
        /// of the two lists above. The first loop in OnChannelStart runs over this list's count.
        /// Example: index 4 is 13/20 × 7/20 = 91/400, a delay of 0.2275.
        /// </summary>
        private readonly List<Fix> HARLEY_DELAYED_TIME_RATIOS = new List<Fix>
        {
            Fix.Ratio(0, 20),
            Fix.Ratio(0, 20),
            Fix.Ratio(3, 20),
            Fix.Ratio(6, 20),
            Fix.Ratio(13, 20),
            Fix.Ratio(16, 20),
            Fix.Ratio(19, 20)
        };

        /// <summary>
        /// Fractions of HERLAY_ATTACK_DURATION for the two projectile waves: 3/10 × 7/20 = 0.105
        /// and 9/10 × 7/20 = 0.315. Each entry schedules a paint, a projectile and a sound at the
        /// same delay.
        /// </summary>
        private readonly List<Fix> HARLEY_DELAYED_PROJECTILE_RATIOS = new List<Fix>
        {
            Fix.Ratio(3, 10),
            Fix.Ratio(9, 10)
        };

        /// <summary>
        /// Time span of 7/20 = 0.35 that every delay ratio above is multiplied by, so changing it
        /// stretches or shrinks the whole attack timeline together.
        /// </summary>
        private readonly Fix HERLAY_ATTACK_DURATION = Fix.Ratio(7, 20); 

        /// <summary>
        /// The ToString names of these members are the string keys passed to
        /// CreateAbilityConfigByName, so renaming a member changes the key it looks up.
        /// </summary>
        public enum AbilityNames
        {
            hero_harley_attack,
            hero_harley_trick_attack,
            hero_harley_trick,
        }

        public enum ModifierNames
        {
            harley_trick_buff, 
        }

        /// <summary>
        /// Passed as strings to the effect apply and clear actions. An apply and its clear pair up
        /// only when they use the same member.
        /// </summary>
        public enum EffectNames
        {
            harley_attack, 
            harley_trick,
        }
        /// <summary>
        /// Passed as strings to the sound play and clear actions, so a play and its clear must name
        /// the same member.
        /// </summary>
        public enum AudioNames
        {
            harley_move, 
            harley_attack, 
            harley_trick,
        }
        /// <summary>
        /// Passes "harley" to the base configuration as this hero's name.
        /// </summary>
        public BattleHeroConfig_Harley() : base("harley")
        {
        }

        /// <summary>
        /// Registers the hero's tuning numbers as named values keyed by ValueNames strings. The
        /// ability builders below read them back by the same keys.
        /// </summary>
        protected override void onDefineNamedValues()
        {
            base.onDefineNamedValues();
            CreateNamedValue(ValueNames.hero_hp_max.ToString(), 100);
            CreateNamedValue(ValueNames.hero_power_max.ToString(), 300);
            CreateNamedValue(ValueNames.hero_attack_projectile_damage.ToString(), 45);
            // The growth data comes from role-growth entry 2. lvCount is taken from
            // LifeGrowMaxLevel and sizes all three arrays, including the power and attack ones.
            DRoleGrow info = DRoleGrow.GetRoleGrow(2);
            int lvCount = info.LifeGrowMaxLevel;
            float defLife = info.GetLifeGrow(1);
            float defPower = info.GetPowerGrow(1);
            float defAttack = info.GetAttackGrow(1);
            float[] gLife = new float[lvCount];
            float[] gPow = new float[lvCount];
            float[] gAttach = new float[lvCount];
            // Levels run from 1 to lvCount and land at index lv - 1. Each entry is the bonus over
            // level 1, so index 0 is always 0. For example, a life growth of 120 at level 1 and
            // 150 at level 3 stores 30 in gLife[2].
            for (int lv = 1; lv <= lvCount; lv++)
            {
                gLife[lv - 1] = info.GetLifeGrow(lv) - defLife;
                gPow[lv - 1] = info.GetPowerGrow(lv) - defPower;
                gAttach[lv - 1] = info.GetAttackGrow(lv) - defAttack;
            }
            CreateNamedValue(ValueNames.hero_hp_grow.ToString(), gLife);
            CreateNamedValue(ValueNames.hero_power_grow.ToString(), gPow);
            CreateNamedValue(ValueNames.hero_attack_projectile_damage_grow.ToString(), gAttach);
            // Attack tuning read by the attack handlers: mana cost 13 per use, projectile speed
            // 30, range 2, collider radius 1.8 and movement speed factor 0.7.
            CreateNamedValue(ValueNames.hero_attack_cooldown.ToString(), 0.5f);
            CreateNamedValue(ValueNames.hero_attack_spell_time.ToString(), 0.6f);
            CreateNamedValue(ValueNames.hero_attack_mana_cost.ToString(), 13);
            CreateNamedValue(ValueNames.hero_attack_projectile_speed.ToString(), 30);
            CreateNamedValue(ValueNames.hero_attack_projectile_range.ToString(), 2);
            CreateNamedValue(ValueNames.hero_attack_projectile_collier_radius.ToString(), 1.8f);
            CreateNamedValue(ValueNames.hero_attack_projectile_paint_level.ToString(), 4);
            CreateNamedValue(ValueNames.hero_attack_speed_drop.ToString(), 0.7f);
            // These four are set through Content.Set instead of the two-argument form. The kill
            // regen of 50 is also reused by the trick's hurt action.
            CreateNamedValue(ValueNames.hero_power_regen_tile_factor_scale.ToString()).Content.Set(2);
            CreateNamedValue(ValueNames.hero_power_regen_by_attack_hurt.ToString()).Content.Set(1f); 
            CreateNamedValue(ValueNames.hero_power_regen_by_trick_hurt.ToString()).Content.Set(1); 
            CreateNamedValue(ValueNames.hero_attack_power_regen_by_kill.ToString()).Content.Set(50f);
            CreateNamedValue(ValueNames.hero_trick_cooldown.ToString(), 0.5f);
            CreateNamedValue(ValueNames.hero_trick_channel_time.ToString(), 1.2f);
            CreateNamedValue(ValueNames.hero_trick_spell_time.ToString(), 0.1f);
            // The trick cost of 300 equals hero_power_max above.
            CreateNamedValue(ValueNames.hero_trick_power_cost.ToString(), 300);
            CreateNamedValue(ValueNames.hero_trick_projectile_speed.ToString(), 0);
            CreateNamedValue(ValueNames.hero_trick_projectile_range.ToString(), 0); 
            // The radius of 5 decides which enemies the trick hits. The paint size of 3 is a
            // separate value and sets the size of the painted circle.
            CreateNamedValue(ValueNames.hero_trick_projectile_collier_radius.ToString(), 5); 
            CreateNamedValue(ValueNames.hero_trick_projectile_paint_level.ToString(), 4); 
            CreateNamedValue(ValueNames.hero_trick_projectile_paint_size.ToString(), 3); 
            CreateNamedValue(ValueNames.hero_trick_projectile_damage.ToString(), 100); 
        }
         
        /// <summary>
        /// Turns a table index into a local offset. The index is clamped into the angle list's
        /// range, so -1 becomes 0 and 9 becomes 6; then (cos, sin) of the angle is scaled by the
        /// matching length. Example: index 4 gives a vector of length 2.2 at angle 35, and index 0
        /// gives the zero vector because its length is zero.
        /// </summary>
        private FixVec2 getAttackLocationOffset(int locationIndex) 
        {
            locationIndex = Math.Max(0, locationIndex); 
            locationIndex = Math.Min(locationIndex, HARLEY_ATTACK_ANGLES.Count - 1);
            Fix angle = HARLEY_ATTACK_ANGLES[locationIndex];
            FixVec2 val = new FixVec2();
            val.x = FixMath.Cos(angle);
            val.y = FixMath.Sin(angle);
            Fix length = HARLEY_ATTACK_ANGLE_LENGTHS[locationIndex];
            val *= length;
            return val; 
        }

        /// <summary>
        /// Builds the basic attack. The cost is paid in Mana; the handlers schedule timed paints
        /// and projectiles on channel start, deal damage on projectile hit and undo the caster-side
        /// changes on finish.
        /// </summary>
        protected override AbilityCfg onDefineAttackAbility()
        {
            AbilityCfg cfg = CreateAbilityConfigByName(AbilityNames.hero_harley_attack.ToString());
            cfg.Cooldown.Set(GetNamedValues(ValueNames.hero_attack_cooldown.ToString()));
            cfg.SpellTime.Set(GetNamedValues(ValueNames.hero_attack_spell_time.ToString()));
            cfg.Cost.Set(GetNamedValues(ValueNames.hero_attack_mana_cost.ToString()));
            cfg.CostTargetPropery = PropertyKey.Mana;
            cfg.Behavior = AbilityBehavior.NoTarget | AbilityBehavior.AOE;
            // All of these actions are queued on the caster's action system when channelling
            // starts. The creator delegates read the caster's position, facing and ability level
            // when they are invoked, not when they are scheduled.
            cfg.EventHandlers.OnChannelStart = delegate (Ability ability)
            { 
                for (int i = 0; i < HARLEY_DELAYED_TIME_RATIOS.Count; i++)
                {
                    // locationTimeRatio, paintDelayTime and locationOffset are declared inside the
                    // loop body, so each paint creator captures its own values. Capturing the loop
                    // variable i inside the delegate would share one variable across all
                    // iterations.
                    Fix locationTimeRatio = HARLEY_DELAYED_TIME_RATIOS[i];
                    // Example: index 6 gives 19/20 × 7/20 = 0.3325.
                    Fix paintDelayTime = locationTimeRatio * HERLAY_ATTACK_DURATION;
                    FixVec2 locationOffset = getAttackLocationOffset(i); 
                    AbilityAction.ActionCreator paintCreator = delegate()
                    {
                        PaintGroundAction groundAction = new PaintGroundAction(
                            (int)GetNamedValueByLevel(ValueNames.hero_attack_projectile_paint_level.ToString(), ability.Level), 
                            GetNamedValueByLevel(ValueNames.hero_power_regen_tile_factor_scale.ToString(), ability.Level));
                        // The table offset is rotated by the angle derived from the caster's
                        // FaceForward, then rescaled to its original length before being added to
                        // the caster's position.
                        Fix angle = FixHelper.CalcForwardAngle(ability.Caster.FaceForward);
                        FixVec2 val = FixHelper.RotateForwardWithAngle(locationOffset.Normalize(), angle); 
                        val *= locationOffset.GetMagnitude();
                        groundAction.Target.Location = ability.Caster.Position + val;
                        groundAction.Target.Type = RuntimeTargetType.Location;
                        return groundAction; 
                    };
                    // DelayCreateAction receives the creator rather than a built action, so the
                    // paint action object is constructed only when the creator runs.
                    DelayCreateAction delayPaint = new DelayCreateAction(paintDelayTime, paintCreator);
                    ability.Caster.AbilitySystem.Actions.RunAction(delayPaint);
                } 
                    
                // Two waves, each scheduling a paint, a projectile and a sound with the same
                // delay.
                for (int i = 0; i < HARLEY_DELAYED_PROJECTILE_RATIOS.Count; i++)
                {  
                    Fix projectileTimeRatio = HARLEY_DELAYED_PROJECTILE_RATIOS[i];
                    Fix projectileDelayTime = projectileTimeRatio * HERLAY_ATTACK_DURATION;
                    AbilityAction.ActionCreator paintCreator = delegate()
                    {
                        PaintGroundAction groundAction = new PaintGroundAction(
                            (int)GetNamedValueByLevel(ValueNames.hero_attack_projectile_paint_level.ToString(), ability.Level),
                            GetNamedValueByLevel(ValueNames.hero_power_regen_tile_factor_scale.ToString(), ability.Level));
                        // Paints half the collider radius in front of the caster: 1/2 × 1.8 = 0.9
                        // along FaceForward.
                        Fix offset = Fix.Half * GetNamedValueByLevel(ValueNames.hero_attack_projectile_collier_radius.ToString(), ability.Level);  
                        groundAction.Target.Location = ability.Caster.Position + offset * ability.Caster.FaceForward;
                        groundAction.Target.Type = RuntimeTargetType.Location;
                        return groundAction; 
                    };
                    DelayCreateAction paintDelayAction = new DelayCreateAction(projectileDelayTime, paintCreator);
                    ability.Caster.AbilitySystem.Actions.RunAction(paintDelayAction);

                    AbilityAction.ActionCreator projectileCreator = delegate()
                    {  
                        // The projectile starts at the caster's position at creation time and
                        // travels along FaceForward with the attack's speed and range; it is given
                        // an empty name string.
                        LinearProjectileAction projectile = new LinearProjectileAction(ability, string.Empty,
                                                                                        GetNamedValueByLevel(ValueNames.hero_attack_projectile_speed.ToString(), ability.Level),
                                                                                        ability.Caster.Position,
                                                                                        GetNamedValueByLevel(ValueNames.hero_attack_projectile_range.ToString(), ability.Level),
                                                                                        ability.Caster.FaceForward);
                        // There is no fixed target; DontDismissWhenHitTarget is set, and Radius
                        // reuses the same 1.8 collider value as the paint offset above.
                        projectile.Target.Type = RuntimeTargetType.None;
                        projectile.DontDismissWhenHitTarget = true;
                        projectile.Radius = GetNamedValueByLevel(ValueNames.hero_attack_projectile_collier_radius.ToString(), ability.Level);
                        return projectile;
                    };
                    DelayCreateAction delayProjectileAction = new DelayCreateAction(projectileDelayTime, projectileCreator);
                    ability.Caster.AbilitySystem.Actions.RunAction(delayProjectileAction);

                    // The sound action is built right away and wrapped in a DelayAction, so it
                    // plays at the wave's delay. Unlike the creators above, its target unit is
                    // fixed here.
                    PlaySoundAction attackSoundAction = new PlaySoundAction( AudioNames.harley_attack.ToString());
                    attackSoundAction.Target.Type = RuntimeTargetType.Unit; 
                    attackSoundAction.Target.Unit = ability.Caster;
                       
                    DelayAction delayAttackSoundAction = new DelayAction(projectileDelayTime , attackSoundAction);
                    delayAttackSoundAction.Target.Type = RuntimeTargetType.Unit; 
                    delayAttackSoundAction.Target.Unit = ability.Caster;
                    ability.Caster.AbilitySystem.Actions.RunAction(delayAttackSoundAction);
                        
                } 
                    
              
                // Applied once at channel start with factor 0.7. It is removed by the Clear with
                // the same modifier name in OnAbilityFinish.
                ApplyPropertyModifierAction speedDropAction = new ApplyPropertyModifierAction(BattleHeroConfigDefault.ModifierNames.movespeed_sub_scale_autohold.ToString(), 
                                                                                              GetNamedValueByLevel(ValueNames.hero_attack_speed_drop.ToString(), ability.Level)); 
                speedDropAction.Target.Type = RuntimeTargetType.Unit;
                speedDropAction.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(speedDropAction);  
                
                // Switches the caster's animation to Fire until OnAbilityFinish clears the same
                // state.
                ApplyAnimOverrideAction animOverrideAction = new ApplyAnimOverrideAction(RoleAnimState.Fire);
                animOverrideAction.Target.Type = RuntimeTargetType.Unit;
                animOverrideAction.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(animOverrideAction);

                ApplyEffectAction attackEffectAction = new ApplyEffectAction(EffectNames.harley_attack.ToString());
                attackEffectAction.Target.Type = RuntimeTargetType.Unit; 
                attackEffectAction.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(attackEffectAction);   
            };

            // Hits without a target unit are ignored.
            cfg.EventHandlers.OnProjectileHit = delegate (Ability ability, LogicRole target, FixVec2 location)
            {
                if(target != null){  
                    // Base damage is read at level 1, not at ability.Level, and the caster's
                    // ArmorAttackBonus is added to it. For example, 45 + 10 = 55 is subtracted
                    // from the target through ConstantSub, with regen values of 1 for the hit and
                    // 50 for a kill.
                    Fix baseDamage = GetNamedValueByLevel(ValueNames.hero_attack_projectile_damage.ToString(), 1);
                    Fix attachDamge = ability.Caster.AbilitySystem.Properties[PropertyKey.ArmorAttackBonus].Value;
                    Fix finalDamage = baseDamage + attachDamge;
                    ApplyAbilityHurtAction action = new ApplyAbilityHurtAction(ability, Property.ModifiyOperation.ConstantSub, finalDamage
                                                                               , GetNamedValueByLevel(ValueNames.hero_power_regen_by_attack_hurt.ToString(), ability.Level),  
                                                                               GetNamedValueByLevel(ValueNames.hero_attack_power_regen_by_kill.ToString(), ability.Level)); 
                    action.Target.Type = RuntimeTargetType.Unit;
                    action.Target.Unit = target;
                    // Runs on the target's action system, while the trick's hit handler runs its
                    // hurt action on the caster's.
                    target.AbilitySystem.Actions.RunAction(action);   
                } 
            };

            // interrupted is not checked, so this runs the same way for both outcomes. It clears
            // each of the four things applied or played at channel start, using the same names and
            // animation state.
            cfg.EventHandlers.OnAbilityFinish = delegate (Ability ability, bool interrupted)
            { 
                ClearPropertyModifierAction speedClearAction = new ClearPropertyModifierAction(BattleHeroConfigDefault.ModifierNames.movespeed_sub_scale_autohold.ToString()); 
                speedClearAction.Target.Type = RuntimeTargetType.Unit;
                speedClearAction.Target.Unit = ability.Caster; 
                ability.Caster.AbilitySystem.Actions.RunAction(speedClearAction);

                ClearAnimOverrideAction animOverrideClearAction = new ClearAnimOverrideAction(RoleAnimState.Fire);
                animOverrideClearAction.Target.Type = RuntimeTargetType.Unit;
                animOverrideClearAction.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(animOverrideClearAction);

                ClearEffectAction attackEffectClearAction = new ClearEffectAction(EffectNames.harley_attack.ToString());
                attackEffectClearAction.Target.Type = RuntimeTargetType.Unit;
                attackEffectClearAction.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(attackEffectClearAction); 
                 
                ClearSoundAction attackSoundClearAction = new ClearSoundAction(AudioNames.harley_attack.ToString()); 
                attackSoundClearAction.Target.Type = RuntimeTargetType.Unit;
                attackSoundClearAction.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(attackSoundClearAction);
            };
            return cfg;  
        }
        
        /// <summary>
        /// Builds the trick: a channelled ability paid in Power that locks the caster while
        /// channelling and hits nearby enemies once the channel completes.
        /// </summary>
        protected override AbilityCfg onDefineTrickAbility()
        {
            AbilityCfg cfg = CreateAbilityConfigByName(AbilityNames.hero_harley_trick.ToString());
            cfg.Cooldown.Set(GetNamedValues(ValueNames.hero_trick_cooldown.ToString()));
            cfg.ChannelTime.Set(GetNamedValues(ValueNames.hero_trick_channel_time.ToString()));
            cfg.SpellTime.Set(GetNamedValues(ValueNames.hero_trick_spell_time.ToString()));
            cfg.Cost.Set(GetNamedValues(ValueNames.hero_trick_power_cost.ToString()));
            cfg.CostTargetPropery = PropertyKey.Power;
            cfg.Behavior = AbilityBehavior.NoTarget | AbilityBehavior.AOE;

            // Sets only caster-side state; the damage and the paint wait for OnChannelFinish.
            cfg.EventHandlers.OnChannelStart = delegate (Ability ability)
            {  
                ApplyStateModifierAction channelLockAction = new ApplyStateModifierAction(BattleHeroConfigDefault.ModifierNames.channellock_autohold.ToString()); 
                channelLockAction.Target.Type = RuntimeTargetType.Unit;
                channelLockAction.Target.Unit = ability.Caster; 
                ability.Caster.AbilitySystem.Actions.RunAction(channelLockAction);

                ApplyAnimOverrideAction animOverrideAction = new ApplyAnimOverrideAction(RoleAnimState.Trick);
                animOverrideAction.Target.Type = RuntimeTargetType.Unit;
                animOverrideAction.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(animOverrideAction);

                ApplyEffectAction trickEffectAction = new ApplyEffectAction(EffectNames.harley_trick.ToString());
                trickEffectAction.Target.Type = RuntimeTargetType.Unit; 
                trickEffectAction.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(trickEffectAction);

                PlaySoundAction trickSoundAction = new PlaySoundAction( AudioNames.harley_trick.ToString());
                trickSoundAction.Target.Type = RuntimeTargetType.Unit; 
                trickSoundAction.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(trickSoundAction); 

            };

            // This does nothing when interrupted is true.
            cfg.EventHandlers.OnChannelFinish = delegate (Ability ability, bool interrupted)
            {
                if (interrupted)
                {
                    return;
                }
                // The radius is read once per cast and captured by the predicate below.
                Fix trickAttackRadius = GetNamedValueByLevel(ValueNames.hero_trick_projectile_collier_radius.ToString(), ability.Level);
                 
                // Creates one immediate projectile aimed at each role that the dispatch selects.
                AbilityAction.ActionCreatorWithTarget creator = delegate(LogicRole target)
                {
                    ImmediateProjectileAction projectile = new ImmediateProjectileAction(ability);
                    projectile.Target.Type = RuntimeTargetType.Unit;
                    projectile.Target.Unit = target;
                    return projectile;
                };

                // A role qualifies only if it passes the Dead exclusion, is an enemy of the caster
                // and lies strictly inside the radius. With a radius of 5, a role exactly 5 away
                // is left out.
                Predicate<LogicRole> predicate = delegate (LogicRole target)
                {
                    if (!TargetSelectHelper.IsMatch(ExcludeType.Dead, ability.Caster, target)) {
                        return false;
                    }
                    if (!TargetSelectHelper.IsMatch(TeamType.Enemy, ability.Caster, target)) {
                        return false;
                    }
                   
                    Fix distance = FixHelper.Distance(ability.Caster.Position, target.Position);
                    if (distance < trickAttackRadius)
                    {
                        return true;
                    }
                     
                    return false;
                };

                DispatchActionToTargetAction dispatch = new DispatchActionToTargetAction(predicate, creator);
                dispatch.Target.Type = RuntimeTargetType.Unit;
                dispatch.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(dispatch);

                // Paints a circle of size 3 at the caster's position with paint level 4. The regen
                // factor argument here is Fix.Zero, unlike in the attack's paints.
                PaintGroundAction groundAction = new PaintGroundAction(
                    (int)GetNamedValueByLevel(ValueNames.hero_trick_projectile_paint_level.ToString(), ability.Level), Fix.Zero, PaintGroundAction.PaintBehavior.Circle, GetNamedValueByLevel(ValueNames.hero_trick_projectile_paint_size.ToString(), ability.Level));
                groundAction.Target.Location = ability.Caster.Position; 
                groundAction.Target.Type = RuntimeTargetType.Location; 
                ability.Caster.AbilitySystem.Actions.RunAction(groundAction);
            };

            // Subtracts 100 from the target through ConstantSub, with the trick-hurt regen of 1
            // and the attack's kill regen of 50.
            cfg.EventHandlers.OnProjectileHit = delegate (Ability ability, LogicRole target, FixVec2 location)
            {
                ApplyAbilityHurtAction action = new ApplyAbilityHurtAction(ability, Property.ModifiyOperation.ConstantSub, GetNamedValueByLevel(ValueNames.hero_trick_projectile_damage.ToString(), ability.Level)
                                                                               , GetNamedValueByLevel(ValueNames.hero_power_regen_by_trick_hurt.ToString(), ability.Level),  
                                                                   GetNamedValueByLevel(ValueNames.hero_attack_power_regen_by_kill.ToString(), ability.Level)); 
                action.Target.Type = RuntimeTargetType.Unit;
                action.Target.Unit = target;
                ability.Caster.AbilitySystem.Actions.RunAction(action);      
            }; 

            // interrupted is not checked, so the lock, effect, animation override and sound set in
            // OnChannelStart are cleared even when OnChannelFinish returned early.
            cfg.EventHandlers.OnAbilityFinish = delegate (Ability ability, bool interrupted)
            {
                ClearStateModifierAction channelLockClearAction = new ClearStateModifierAction(BattleHeroConfigDefault.ModifierNames.channellock_autohold.ToString()); 
                channelLockClearAction.Target.Type = RuntimeTargetType.Unit;
                channelLockClearAction.Target.Unit = ability.Caster; 
                ability.Caster.AbilitySystem.Actions.RunAction(channelLockClearAction);

                ClearEffectAction trickEffecttClearAction = new ClearEffectAction(EffectNames.harley_trick.ToString());
                trickEffecttClearAction.Target.Type = RuntimeTargetType.Unit;
                trickEffecttClearAction.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(trickEffecttClearAction); 

                ClearAnimOverrideAction animOverrideClearAction = new ClearAnimOverrideAction(RoleAnimState.Trick);
                animOverrideClearAction.Target.Type = RuntimeTargetType.Unit;
                animOverrideClearAction.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(animOverrideClearAction);

                ClearSoundAction trickSoundAction = new ClearSoundAction(AudioNames.harley_trick.ToString()); 
                trickSoundAction.Target.Type = RuntimeTargetType.Unit;
                trickSoundAction.Target.Unit = ability.Caster;
                ability.Caster.AbilitySystem.Actions.RunAction(trickSoundAction);
            };
            return cfg;  
        }
    }
}
