// Imported by BattleLogicHelper and RenderRole; it holds no types.
namespace UT_View
{
}
