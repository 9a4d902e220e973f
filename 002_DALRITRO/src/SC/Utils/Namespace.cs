// Imported by BattleControllerModule; it holds no types.
namespace SC.Utils
{
}
