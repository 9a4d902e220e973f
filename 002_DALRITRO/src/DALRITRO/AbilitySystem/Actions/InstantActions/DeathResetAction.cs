/*
 * Puts the unit target back to its starting state after death: initial position, initial forward
 * for both movement and facing, full health and mana, a third of its current Power, no last hitter
 * and no input.
 */
using Assets.Target.App.Game.Battle.Actors.Component;
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.AbilitySystem.Abilities;
using DALRITRO.AbilitySystem.Actions.InstantActions;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.AbilitySystem.Properties.Configs;
using DALRITRO.AbilitySystem.Targets;
using DALRITRO.Basic.FixNum;

namespace DALRITRO.AbilitySystem.Actions.InstantActions
{
	public class DeathResetAction : InstantAbilityAction
    {
        public DeathResetAction()
        {
        }

        protected override void onPerform()
        {
            base.onPerform();

            if (Target.HasUnitTarget)
            {
                Target.Unit.Position = Target.Unit.AbilitySystem.InitPosition;
                Target.Unit.MoveForward = Target.Unit.AbilitySystem.InitForward;
                Target.Unit.FaceForward = Target.Unit.AbilitySystem.InitForward;
                var asc = Target.Unit.AbilitySystem;
                asc.Properties[PropertyKey.Health].Value = asc.Properties[PropertyKey.MaxHealth].Value;
                // Power is scaled, not refilled: 90 becomes 30.
                asc.Properties[PropertyKey.Power].Value = asc.Properties[PropertyKey.Power].Value * Fix.Ratio(1, 3);
                asc.Properties[PropertyKey.Mana].Value = asc.Properties[PropertyKey.MaxMana].Value;
                asc.LastHitterAbility = null;

                Target.Unit.SetInput(false, FixVec2.Zero, FixVec2.Zero);

                // The render object bound to this unit, if found, gets ForceTickMove at once
                // instead of waiting for its own tick; a unit without one is reset in logic only.
                var renderObj = Target.Unit.context.RenderObjectMgr.Find<RenderRole>(role => role.LogicBinding == Target.Unit);
                if (renderObj != null)
                {
                    renderObj.ForceTickMove();
                }
            }
        }
	}
}
