/*
 * Base for runnable actions owned by a role. Attach marks the action running and calls onAttach,
 * Dettach clears that and calls onDettach, and Tick forwards to onTick only while running.
 * Subclasses override the hooks, and a hook may clear IsRunning to end the action.
 */
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.AbilitySystem.Base;
using DALRITRO.AbilitySystem.Targets;
using DALRITRO.Basic.FixNum;

namespace DALRITRO.AbilitySystem.Actions
{
	public class AbilityAction : IAbilityRunnable 
	{
		public delegate AbilityAction ActionCreator();
		public delegate AbilityAction ActionCreatorWithTarget(LogicRole target);

		public LogicRole Owner
		{ get; set; }
        
		public RuntimeTarget Target
		{ get { return mTarget; } }
        private RuntimeTarget mTarget = new RuntimeTarget();
        
        public bool IsRunning
		{ get; protected set; }
        
        public Fix RunningTime
        { get { return mRunningTime; } }
 		private Fix mRunningTime;
        
        public void Tick(Fix delta)
        {
            // Running time grows on every Tick, even when not running, and Attach does not reset
            // it.
            mRunningTime += delta;
            if(IsRunning)
                onTick(delta);
        }

        public void Attach()
        {
            IsRunning = true;
            onAttach();
        }

        public void Dettach()
        {
            IsRunning = false;
            onDettach();
        }

        protected virtual void onAttach()
        {
        }

        protected virtual void onDettach()
        {
        }

        protected virtual void onTick(Fix delta)
        {
        }
	}
}
