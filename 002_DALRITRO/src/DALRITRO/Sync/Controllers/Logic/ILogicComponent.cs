namespace DALRITRO.Sync.Controllers.Logic
{
    /// <summary>
    /// Marks a part of a logic object (abilities, mover, statistics) that its owner ticks and
    /// hashes.
    /// </summary>
    public interface ILogicComponent
    {
    }
}
