namespace DALRITRO.AbilitySystem.Actions.InstantActions.RenderActions
{
    /// <summary>
    /// Queues the named effects to be shown on the target unit.
    /// The role's render side drains the queue.
    /// </summary>
    public class ApplyEffectAction : InstantAbilityAction
    {
        public string[] EffectNames { get; set; }

        public ApplyEffectAction(params string[] names)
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
                    Target.Unit.AbilitySystem.PendingShowEffectNames.Enqueue(name);
                }
            }
        }
    }
}
