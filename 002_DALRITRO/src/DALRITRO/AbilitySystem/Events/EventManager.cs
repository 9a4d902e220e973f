/*
 * Relays unit-death notifications for one owning LogicRole: handlers subscribe to OnUnitDead, and
 * NotifyUnitDead passes the dead unit to them.
 */
namespace DALRITRO.AbilitySystem.Events
{
    public class EventManager
    {
        public delegate void UnitDeadEventHandler(chameleon.sync.controllers.game.actors.role.LogicRole unit);
        public event UnitDeadEventHandler OnUnitDead;

        public EventManager(chameleon.sync.controllers.game.actors.role.LogicRole owner)
        {
            this.Owner = owner;
        }

        public chameleon.sync.controllers.game.actors.role.LogicRole Owner { get; private set; }

        public void NotifyUnitDead(chameleon.sync.controllers.game.actors.role.LogicRole unit)
        {
            // With no subscribers the event is null, so the call is skipped instead of throwing.
            if (OnUnitDead != null)
            {
                OnUnitDead(unit);
            }
        }
    }
}
