// Imported by RenderRole; it holds no types.
namespace DALRITRO.AbilitySystem.FrameEvent
{
}
