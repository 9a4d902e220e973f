namespace DALRITRO.Sync.Controllers
{
    /// <summary>
    /// Steps with the render frames, by the real time in seconds since the last frame.
    /// </summary>
    public interface ISyncRenderProcessor
    {
        void TickRenderFrame(float deltaTime);
    }
}
