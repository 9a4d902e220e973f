/*
 * Runs one ability through a timed life cycle for its caster. A cast request passes castCheck,
 * sets Target and enters Cast. Each Tick then moves it from Cast to Phase, Channel, Spell and back
 * to None as the per-level times from Config run out. Every state change runs the exit hook, the
 * entry hook and, by default, a zero-delta tick, so zero-length stages chain within one call. The
 * hooks call the handlers in Config.EventHandlers, take the cost on entering Channel and start the
 * cooldown on entering Phase. Caster and Config must be set before a cast.
 */
using DALRITRO.AbilitySystem.Configs;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.AbilitySystem.Targets;
using DALRITRO.Basic.FixNum;
using System;
using chameleon.sync.controllers.game.actors.role;

namespace DALRITRO.AbilitySystem.Abilities
{
    public class Ability
    {
        public AbilityCfg Config
        { get; set; }

        public LogicRole Caster
        { get; set; }

        /// <summary>
        /// Level starts at 1 and keys every per-level lookup on Config; the setter takes any value.
        /// </summary>
        public int Level
        {
            get { return mLevel; }
            set { mLevel = value; }
        }
        private int mLevel = 1;

        private Fix mCurStateTime;
        /// <summary>
        /// Logic time of the last entry into Phase. The cooldown counts from here, but only once
        /// mHasCast is set, so a fresh ability skips the cooldown check.
        /// </summary>
        private Fix mLastCastTime;
        private bool mHasCast;
        private State mState;

        /// <summary>
        /// Kept as one object and rewritten by each Cast overload, so a holder of Target sees the
        /// latest cast's target.
        /// </summary>
        private RuntimeTarget mTarget = new RuntimeTarget();
        public RuntimeTarget Target
        { get { return mTarget; } }

        public Ability()
        {
        }

        /// <summary>
        /// Looks up the per-level cost and adds the caster's ArmorTrickPowerCostBonus only when the
        /// cost is paid from Power. For example, a cost of 20 with a bonus of 5 gives 25; other
        /// cost properties get no bonus.
        /// </summary>
        public Fix GetCost()
        {
            var cost = Config.GetCost(Level);
            var bonus = Fix.Zero;

            if (Config.CostTargetPropery == PropertyKey.Power)
            {
                bonus = Caster.AbilitySystem.Properties[PropertyKey.ArmorTrickPowerCostBonus].Value;
            }

            return cost + bonus;
        }

        /// <summary>
        /// Does nothing when newState equals the current state. Exit hooks run while mState still
        /// holds the old state, then the entry hooks, then a zero-delta tick so a zero-length state
        /// moves on in the same call. This recursion is what lets an ability whose times are all
        /// zero go from Cast to None inside one Cast call.
        /// </summary>
        private void changeState(State newState, bool withTick = true)
        {
            if (mState != newState)
            {
                onExitState(mState, newState);

                mState = newState;

                onEnterState(mState);

                if (withTick)
                {
                    tickState(Fix.Zero);
                }
            }
        }

        private void onEnterState(State state)
        {
            mCurStateTime = Fix.Zero;

            switch (state)
            {
                case State.None:
                    break;
                case State.Cast:
                    break;
                case State.Phase:
                    // The cooldown starts on entering Phase, so a phase that is later interrupted
                    // still counts as a cast. A Cast refused by OnAbilityPhaseStart never gets
                    // here and starts no cooldown.
                    mLastCastTime = Caster.context.LogicTime;
                    mHasCast = true;
                    break;
                case State.Channel:
                    OnChannelStart();
                    break;
                case State.Spell:
                    OnSpellStart();
                    break;
                case State.PhaseInterrupted:
                    break;
                case State.ChannelInterrupted:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The next state tells a normal end from an interrupt. Leaving Phase reports only when
        /// going to PhaseInterrupted; leaving Channel or Spell always reports, with the flag set by
        /// ChannelInterrupted or ComboInterrupted.
        /// </summary>
        private void onExitState(State state, State newState)
        {
            switch (state)
            {
                case State.Phase:
                    if (newState == State.PhaseInterrupted)
                    {
                        OnAbilityPhaseInterrupted();
                    }
                    break;
                case State.Channel:
                    if (newState == State.ChannelInterrupted)
                    {
                        OnChannelFinish(true);
                    }
                    else
                    {
                        OnChannelFinish(false);
                    }
                    break;
                case State.Spell:
                    if (newState == State.ComboInterrupted)
                    {
                        OnSpellFinish(true);
                    }
                    else
                    {
                        OnSpellFinish(false);
                    }
                    break;
                default:
                    break;
            }
        }

        public void Tick(Fix delta)
        {
            tickState(delta);
        }

        /// <summary>
        /// Adds delta first, then compares the timer with the state's per-level time; a time of
        /// zero or a timer that reaches it moves on. For example, a phase time of 0.5 ticked by 0.2
        /// reads 0.2, 0.4, 0.6, so Channel starts on the third tick and the overshoot is dropped as
        /// the new timer restarts at zero.
        /// </summary>
        private void tickState(Fix delta)
        {
            mCurStateTime += delta;

            switch (mState)
            {
                case State.None:
                    break;
                case State.Cast:
                    // Cast takes no time: the phase-start handler decides at once between Phase
                    // and PhaseInterrupted.
                    if (OnAbilityPhaseStart())
                    {
                        changeState(State.Phase);
                    }
                    else
                    {
                        changeState(State.PhaseInterrupted);
                    }
                    break;
                case State.Phase:
                    var phaseTime = Config.GetPhaseTime(Level);
                    if (phaseTime == Fix.Zero || mCurStateTime >= phaseTime)
                    {
                        changeState(State.Channel);
                    }
                    break;
                case State.Channel:
                    var channelTime = Config.GetChannelTime(Level);
                    if (channelTime == Fix.Zero || mCurStateTime >= channelTime)
                    {
                        changeState(State.Spell);
                    }
                    break;
                case State.Spell:
                    var spellTime = Config.GetSpellTime(Level);
                    if (spellTime == Fix.Zero || mCurStateTime >= spellTime)
                    {
                        changeState(State.None);
                    }
                    break;
                case State.PhaseInterrupted:
                    // The interrupted states are passed through without a further tick, and
                    // leaving them fires no hooks.
                    changeState(State.None, false);
                    break;
                case State.ChannelInterrupted:
                    changeState(State.None, false);
                    break;
                case State.ComboInterrupted:
                    // A combo re-enters Cast without ticking, so the new phase-start check happens
                    // on the next Tick, not inside the Cast call.
                    changeState(State.Cast, false);
                    break;
                default:
                    break;
            }
        }

        public AbilityCastResult Cast(LogicRole target)
        {
            var result = castCheck();
            if (result != AbilityCastResult.OK)
            {
                return result;
            }

            Target.Type = RuntimeTargetType.Unit;
            Target.Location = null;
            Target.Unit = target;

            // Only a cast at a location checks the range, so none is done against the unit.
            return processCast();
        }

        public AbilityCastResult Cast(FixVec2 targetLocation)
        {
            var result = castCheck();
            if (result != AbilityCastResult.OK)
            {
                return result;
            }

            // Checked before the target is set, so a combo out of range leaves the running spell's
            // target alone. A distance equal to the cast range counts as out of range.
            if (FixHelper.Distance(targetLocation, Caster.Position) >= Config.GetCastRange(Level))
            {
                return AbilityCastResult.OutOfRange;
            }

            Target.Type = RuntimeTargetType.Location;
            Target.Location = targetLocation;
            Target.Unit = null;

            return processCast();
        }

        /// <summary>
        /// With checkOnly, the castCheck result is returned and nothing changes; otherwise the
        /// target is cleared to None before starting.
        /// </summary>
        public AbilityCastResult Cast(bool checkOnly = false)
        {
            var result = castCheck();

            if (checkOnly)
            {
                return result;
            }

            if (result != AbilityCastResult.OK)
            {
                return result;
            }

            Target.Type = RuntimeTargetType.None;
            Target.Location = null;
            Target.Unit = null;

            return processCast();
        }

        /// <summary>
        /// Returns the first failure in this order: caster dead, cooldown, state, cost. The
        /// cooldown test is inclusive: a last cast at logic time 10 with cooldown 3 still fails at
        /// 13 and passes after it. Only None and Spell accept a cast, and the cost is compared here
        /// but not taken.
        /// </summary>
        private AbilityCastResult castCheck()
        {
            if (Caster.AbilitySystem.IsOwnerDead)
            {
                return AbilityCastResult.CasterDied;
            }

            Fix deltaTime = Caster.context.LogicTime - mLastCastTime;
            if (mHasCast && deltaTime <= Config.GetCooldown(Level))
            {
                return AbilityCastResult.NotCooldown;
            }

            switch (mState)
            {
                case State.None:
                case State.Spell:
                    break;
                default:
                    return AbilityCastResult.StateError;
            }

            Fix cost = GetCost();
            if (Caster.AbilitySystem.Properties[Config.CostTargetPropery].Value < cost)
            {
                return AbilityCastResult.NoEnoughPoint;
            }

            return AbilityCastResult.OK;
        }

        /// <summary>
        /// From None, casting starts at Cast. From Spell it goes through ComboInterrupted, which
        /// finishes the running spell with the combo flag before the ability returns to Cast.
        /// </summary>
        private AbilityCastResult processCast()
        {
            switch (mState)
            {
                case State.None:
                    changeState(State.Cast);
                    break;
                case State.Spell:
                    changeState(State.ComboInterrupted);
                    break;
                default:
                    return AbilityCastResult.StateError;
            }
            return AbilityCastResult.OK;
        }

        /// <summary>
        /// Only Phase, and Channel when the config has ChannelStopable, can be stopped. Both pass
        /// through their interrupted state and reach None before this returns, and the result is
        /// true only when the state changed.
        /// </summary>
        public bool Stop()
        {
            var prevState = mState;
            switch (mState)
            {
                case State.Phase:
                    changeState(State.PhaseInterrupted);
                    break;
                case State.Channel:
                    if (Config.Behavior.HasFlag(AbilityBehavior.ChannelStopable))
                    {
                        changeState(State.ChannelInterrupted);
                    }
                    break;
                default:
                    break;
            }
            return prevState != mState;
        }

        public void NotifyProjectileThink(FixVec2 location)
        {
            OnProjectileThink(location);
        }

        public void NotifyProjectileHit(LogicRole target, FixVec2 location)
        {
            OnProjectileHit(target, location);
        }

        protected virtual bool OnAbilityPhaseStart()
        {
            return Config.EventHandlers.OnAbilityPhaseStart == null || Config.EventHandlers.OnAbilityPhaseStart(this);
        }

        protected virtual void OnAbilityPhaseInterrupted()
        {
            if (Config.EventHandlers.OnAbilityPhaseInterrupted != null)
            {
                Config.EventHandlers.OnAbilityPhaseInterrupted(this);
            }

            OnAbilityFinish(true);
        }

        /// <summary>
        /// The cost is taken when the channel starts, not at cast time, so a cast refused at phase
        /// start or stopped in Phase pays nothing.
        /// </summary>
        protected virtual void OnChannelStart()
        {
            var cost = GetCost();
            Caster.AbilitySystem.Properties.ApplyModification(Config.CostTargetPropery, Property.ModifiyOperation.ConstantSub, cost);

            if (Config.EventHandlers.OnChannelStart != null)
            {
                Config.EventHandlers.OnChannelStart(this);
            }
        }

        /// <summary>
        /// Only an interrupted channel ends the ability here; a normal end leads on to Spell, whose
        /// finish reports it.
        /// </summary>
        protected virtual void OnChannelFinish(bool interrupted)
        {
            if (Config.EventHandlers.OnChannelFinish != null)
            {
                Config.EventHandlers.OnChannelFinish(this, interrupted);
            }

            if (interrupted)
            {
                OnAbilityFinish(true);
            }
        }

        protected virtual void OnSpellStart()
        {
            if (Config.EventHandlers.OnSpellStart != null)
            {
                Config.EventHandlers.OnSpellStart(this);
            }
        }

        /// <summary>
        /// The ability always ends as not interrupted, even when a combo cut the spell short; that
        /// shows only in isComboInterrupted.
        /// </summary>
        protected virtual void OnSpellFinish(bool isComboInterrupted)
        {
            if (Config.EventHandlers.OnSpellFinish != null)
            {
                Config.EventHandlers.OnSpellFinish(this, isComboInterrupted);
            }

            OnAbilityFinish(false);
        }

        protected virtual void OnAbilityFinish(bool interrupted)
        {
            if (Config.EventHandlers.OnAbilityFinish != null)
            {
                Config.EventHandlers.OnAbilityFinish(this, interrupted);
            }
        }

        protected virtual void OnProjectileThink(FixVec2 location)
        {
            if (Config.EventHandlers.OnProjectileThink != null)
            {
                Config.EventHandlers.OnProjectileThink(this, location);
            }
        }

        /// <summary>
        /// Records this ability as the target's last hitter before the handler runs; a null target
        /// still reaches the handler.
        /// </summary>
        protected virtual void OnProjectileHit(LogicRole target, FixVec2 location)
        {
            if (target != null)
            {
                target.AbilitySystem.LastHitterAbility = this;
            }
            if (Config.EventHandlers.OnProjectileHit != null)
            {
                Config.EventHandlers.OnProjectileHit(this, target, location);
            }
        }

        /// <summary>
        /// The interrupted states last only one step: PhaseInterrupted and ChannelInterrupted lead
        /// to None, ComboInterrupted back to Cast.
        /// </summary>
        private enum State
        {
            None,
            Cast,
            Phase,
            Channel,
            Spell,

            PhaseInterrupted,
            ChannelInterrupted,
            ComboInterrupted,
        }
    }
}
