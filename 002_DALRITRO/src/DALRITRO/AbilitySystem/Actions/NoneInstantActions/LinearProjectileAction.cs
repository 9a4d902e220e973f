using System.Collections.Generic;
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.AbilitySystem.Abilities;
using DALRITRO.AbilitySystem.Targets;
using DALRITRO.Basic.FixNum;

namespace DALRITRO.AbilitySystem.Actions.NoneInstantActions
{
    /// <summary>
    /// A projectile of the ability that flies from the start along the forward direction at its
    /// speed until it has covered its range. Every ThinkIterval it tells the ability where it is
    /// (a zero interval thinks once per frame). An enemy that is alive and nearer than Radius is
    /// hit once; the projectile then ends unless DontDismissWhenHitTarget. A blocked map cell
    /// ends it with a hit on no unit.
    /// </summary>
    public class LinearProjectileAction : AbilityAction
    {
        private Ability mAbility;
        private string mBundleName;
        private Fix mSpeed;
        private FixVec2 mStart;
        private Fix mRange;
        private FixVec2 mForward;
        private FixVec2 mLocation;
        private Fix mTravelled;
        private Fix mThinkTime;
        private HashSet<LogicRole> mHitTargets = new HashSet<LogicRole>();

        /// <summary>
        /// Flies along the caster's facing at the time of creation.
        /// </summary>
        public LinearProjectileAction(Ability ability, string bundleName, Fix speed, FixVec2 start, Fix range)
            : this(ability, bundleName, speed, start, range, ability.Caster.FaceForward)
        {
        }

        public LinearProjectileAction(Ability ability, string bundleName, Fix speed, FixVec2 start, Fix range, FixVec2 forward)
        {
            mAbility = ability;
            mBundleName = bundleName;
            mSpeed = speed;
            mStart = start;
            mRange = range;
            mForward = forward.Normalize();
        }

        public Fix ThinkIterval { get; set; }

        public Fix Radius { get; set; }

        public bool DontDismissWhenHitTarget { get; set; }

        protected override void onAttach()
        {
            base.onAttach();
            mLocation = mStart;
            mTravelled = Fix.Zero;
            mThinkTime = Fix.Zero;
            mHitTargets.Clear();
        }

        protected override void onTick(Fix delta)
        {
            base.onTick(delta);

            Fix step = mSpeed * delta;
            if (mTravelled + step > mRange)
            {
                step = mRange - mTravelled;
            }
            FixVec2 from = mLocation;
            mLocation = mLocation + mForward * step;
            mTravelled += step;

            think(from, delta);

            if (hitUnits() && !DontDismissWhenHitTarget)
            {
                IsRunning = false;
                return;
            }

            if (UT_Core.Map.Instance.IsBlocked(mLocation))
            {
                mAbility.NotifyProjectileHit(null, mLocation);
                IsRunning = false;
                return;
            }

            if (mTravelled >= mRange || step <= Fix.Zero)
            {
                IsRunning = false;
            }
        }

        /// <summary>
        /// Each think that falls in this frame is placed where the projectile was at its moment.
        /// </summary>
        private void think(FixVec2 from, Fix delta)
        {
            if (ThinkIterval <= Fix.Zero || delta <= Fix.Zero)
            {
                mAbility.NotifyProjectileThink(mLocation);
                return;
            }
            Fix frameStart = mThinkTime;
            mThinkTime += delta;
            Fix nextThink = ThinkIterval;
            while (mThinkTime >= nextThink)
            {
                Fix ratio = (nextThink - frameStart) / delta;
                mAbility.NotifyProjectileThink(from + (mLocation - from) * ratio);
                nextThink += ThinkIterval;
            }
            mThinkTime -= nextThink - ThinkIterval;
        }

        /// <summary>
        /// True when a unit was hit this frame.
        /// </summary>
        private bool hitUnits()
        {
            LogicRole caster = mAbility.Caster;
            List<LogicRole> targets = new List<LogicRole>();
            bool found = Owner.context.LogicObjectMgr.Filter<LogicRole>(role =>
                role != caster
                && !mHitTargets.Contains(role)
                && TargetSelectHelper.IsMatch(ExcludeType.Dead, caster, role)
                && TargetSelectHelper.IsMatch(TeamType.Enemy, caster, role)
                && FixHelper.Distance(role.Position, mLocation) < Radius, targets);
            if (!found || targets.Count == 0)
            {
                return false;
            }
            foreach (LogicRole target in targets)
            {
                mHitTargets.Add(target);
                mAbility.NotifyProjectileHit(target, mLocation);
                if (!DontDismissWhenHitTarget)
                {
                    break;
                }
            }
            return true;
        }
    }
}
