/*
 * Holds the non-instant actions running for one owner and ticks them; instant actions run to
 * completion inside RunAction and are never stored. While Tick walks the set, new actions are
 * queued and joined at the start of the next Tick. Actions that have stopped are detached and
 * removed once the walk ends.
 */
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.Basic.FixNum;
using System;
using System.Collections.Generic;

namespace DALRITRO.AbilitySystem.Actions
{
    public class ActionManager
    {
        public LogicRole Owner { get; private set; }

        /// <summary>
        /// Counts stored actions only, not queued or instant ones.
        /// </summary>
        public int Count { get { return mActions.Count; } }

        private HashSet<AbilityAction> mActions = new HashSet<AbilityAction>();

        private bool mIsAddLocked = false;
        private Queue<AbilityAction> mDelayAddQueue = new Queue<AbilityAction>();

        public ActionManager(LogicRole owner)
        {
            Owner = owner;
        }

        protected void onActionRemoved(AbilityAction action)
        {
            action.Dettach();
            action.Owner = Owner;
        }

        protected void onActionAdded(AbilityAction action)
        {
            action.Owner = Owner;
            action.Attach();
        }

        internal void RunAction(AbilityAction action)
        {
            if (action is InstantAbilityAction)
            {
                action.Owner = Owner;
                action.Attach();
                action.Dettach();
                action.Owner = null;
                return;
            }

            // Adding to mActions while Tick enumerates it would break the foreach, so additions
            // during a tick wait in the queue; instant actions skip this and run at once. The set
            // check makes a second add of the same action a no-op.
            if (mIsAddLocked)
            {
                mDelayAddQueue.Enqueue(action);
            }
            else
            {
                if (!mActions.Contains(action))
                {
                    mActions.Add(action);
                    onActionAdded(action);
                }
            }
        }

        internal void Tick(Fix delta)
        {
            // Queued actions are added before the walk, so they get this tick's delta too.
            while (mDelayAddQueue.Count > 0)
            {
                var action = mDelayAddQueue.Dequeue();
                RunAction(action);
            }

            mIsAddLocked = true;

            var deleteSet = new HashSet<AbilityAction>();
            foreach (var action in mActions)
            {
                if (action.IsRunning)
                {
                    action.Tick(delta);
                }

                if (!action.IsRunning)
                {
                    deleteSet.Add(action);
                }
            }

            foreach (var action in deleteSet)
            {
                onActionRemoved(action);
                mActions.Remove(action);
            }
            deleteSet.Clear();

            mIsAddLocked = false;
        }
    }
}
