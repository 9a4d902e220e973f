// Imported by BattleControllerModule; it holds no types.
namespace UT_CoreExtension
{
}
