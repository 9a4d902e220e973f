namespace DALRITRO.Sync.Controllers
{
    /// <summary>
    /// Steps with the lockstep logic, once per logic frame.
    /// </summary>
    public interface ISyncLogicProcessor
    {
        void TickLogicFrame(SyncLogicContext context);
    }
}
