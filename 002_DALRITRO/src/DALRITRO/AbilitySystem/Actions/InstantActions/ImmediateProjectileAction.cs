/*
 * Resolves a projectile hit with no flight. It needs a unit target, a map instance, and a passing
 * CanPass check from the owner's position to the target's; the ability is then told of a hit at
 * the target's current position. No think events are sent, and without an ability nothing is
 * reported.
 */
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.AbilitySystem.Abilities;
using DALRITRO.AbilitySystem.Actions.InstantActions;
using DALRITRO.AbilitySystem.Targets;
using DALRITRO.Basic.FixNum;

namespace DALRITRO.AbilitySystem.Actions.InstantActions
{
    internal class ImmediateProjectileAction : InstantAbilityAction
    {
        public delegate void ProjectileHitHandler(ImmediateProjectileAction action, DALRITRO.Sync.Controllers.LogicObject target);
        public delegate void ProjectileThinkHandler(ImmediateProjectileAction action);

        private Ability mAbility;

        public ImmediateProjectileAction(Ability ability)
        {
            mAbility = ability;
        }
        protected override void onPerform()
        {
            base.onPerform();

            if (Target.HasUnitTarget && UT_Core.Map.Instance != null && UT_Core.Map.Instance.CanPass(Owner.Position, Target.Unit.Position))
            { 
                notifyHit(Target.Unit, Target.Unit.Position);
            }
        }

        private void notifyHit(LogicRole target, FixVec2 position)
        {
            if (mAbility == null)
            {
                return;
            }
            mAbility.NotifyProjectileHit(target, position);
        }
    }
}
