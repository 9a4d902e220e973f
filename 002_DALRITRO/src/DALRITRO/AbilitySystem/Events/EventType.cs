/*
 * Declares an empty class with no members or behavior.
 */
namespace DALRITRO.AbilitySystem.Events
{
    class EventType
    {
    }
}
