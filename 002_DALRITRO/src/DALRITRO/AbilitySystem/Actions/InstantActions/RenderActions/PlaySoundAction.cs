namespace DALRITRO.AbilitySystem.Actions.InstantActions.RenderActions
{
    /// <summary>
    /// Queues the named sounds to be played on the target unit.
    /// The role's render side drains the queue.
    /// </summary>
    public class PlaySoundAction : InstantAbilityAction
    {
        public string[] AudioNames { get; set; }

        public PlaySoundAction(params string[] names)
        {
            AudioNames = names;
        }

        protected override void onPerform()
        {
            base.onPerform();

            if (Target.HasUnitTarget)
            {
                foreach (var name in AudioNames)
                {
                    Target.Unit.AbilitySystem.PendingPlaySoundNames.Enqueue(name);
                }
            }
        }
    }
}
