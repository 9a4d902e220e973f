/*
 * Queues each given audio name, in order, onto the unit target's PendingStopSoundNames when
 * performed; the sounds are not stopped here. Called with no names, it queues nothing.
 */
namespace DALRITRO.AbilitySystem.Actions.InstantActions
{
    public class ClearSoundAction : InstantAbilityAction
    {
        public string[] AudioNames
        { get; set; }

        public ClearSoundAction(params string[] audioNames)
        {
            AudioNames = audioNames;
        }

        protected override void onPerform()
        {
            base.onPerform();

            if (Target.HasUnitTarget)
            {
                foreach (var name in AudioNames)
                {
                    Target.Unit.AbilitySystem.PendingStopSoundNames.Enqueue(name);
                }
            }
        }
    }
}
