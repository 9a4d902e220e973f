using System;
using chameleon.sync.controllers.game.actors.role;

namespace DALRITRO.AbilitySystem.States
{
    /// <summary>
    /// The states of one role. Several modifiers may enable one state; it holds while any of them
    /// does and none disables it.
    /// </summary>
    public class StateManager
    {
        private static readonly int sStateCount = Enum.GetValues(typeof(StateType)).Length;

        private int[] mEnableCounts = new int[sStateCount];
        private int[] mDisableCounts = new int[sStateCount];

        public StateManager(LogicRole owner)
        {
            Owner = owner;
        }

        public LogicRole Owner { get; private set; }

        public bool HasState(StateType state)
        {
            return mEnableCounts[(int)state] > 0 && mDisableCounts[(int)state] == 0;
        }

        public void EnableState(StateType state, bool reverse)
        {
            mEnableCounts[(int)state] += reverse ? -1 : 1;
        }

        public void DisableState(StateType state, bool reverse)
        {
            mDisableCounts[(int)state] += reverse ? -1 : 1;
        }

        /// <summary>
        /// One bit per state that holds.
        /// </summary>
        public int GetContentHashCode()
        {
            int hash = 0;
            for (int i = 0; i < sStateCount; i++)
            {
                if (HasState((StateType)i))
                {
                    hash |= 1 << i;
                }
            }
            return hash;
        }
    }
}
