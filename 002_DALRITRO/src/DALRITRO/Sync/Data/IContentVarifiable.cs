namespace DALRITRO.Sync.Data
{
    /// <summary>
    /// A piece of lockstep state whose content hash is compared across clients to detect desync;
    /// equal content must give the same hash on every machine.
    /// </summary>
    public interface IContentVarifiable
    {
        int GetContentHashCode();
    }
}
