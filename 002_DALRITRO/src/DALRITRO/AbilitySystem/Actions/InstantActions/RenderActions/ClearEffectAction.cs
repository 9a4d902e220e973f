namespace DALRITRO.AbilitySystem.Actions.InstantActions.RenderActions
{
    /// <summary>
    /// Queues the named effects to be hidden on the target unit.
    /// The role's render side drains the queue.
    /// </summary>
    public class ClearEffectAction : InstantAbilityAction
    {
        public string[] EffectNames { get; set; }

        public ClearEffectAction(params string[] names)
        {
            EffectNames = names;
        }

        protected override void onPerform()
        {
            base.onPerform();

            if (Target.HasUnitTarget)
            {
                foreach (var name in EffectNames)
                {
                    Target.Unit.AbilitySystem.PendingHideEffectNames.Enqueue(name);
                }
            }
        }
    }
}
