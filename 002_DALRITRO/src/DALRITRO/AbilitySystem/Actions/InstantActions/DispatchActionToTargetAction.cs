/*
 * Picks roles through the owner's LogicObjectMgr using the filter. It then runs one freshly
 * created action per match through the owner's own action manager, not each target's.
 */
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.AbilitySystem.Targets;
using System;
using System.Collections.Generic;

namespace DALRITRO.AbilitySystem.Actions.InstantActions
{
    public class DispatchActionToTargetAction : InstantAbilityAction
    {
        private AbilityAction.ActionCreatorWithTarget mActionCreator;
        private Predicate<LogicRole> mFilter;
        public DispatchActionToTargetAction(Predicate<LogicRole> filter, AbilityAction.ActionCreatorWithTarget actionCreator)
        {
            mActionCreator = actionCreator;
            mFilter = filter;
        }

        protected override void onPerform()
        {
            base.onPerform();

            List<LogicRole> targets = new List<LogicRole>();
            // Nothing runs when Filter returns false. Owner must already be set, which RunAction
            // does before Attach.
            if (Owner.context.LogicObjectMgr.Filter(mFilter, targets))
            {
                foreach (var role in targets)
                {
                    Owner.AbilitySystem.Actions.RunAction(mActionCreator(role));
                }
            }
        }
    }
}
