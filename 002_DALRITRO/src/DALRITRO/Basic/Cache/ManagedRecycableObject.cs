namespace DALRITRO.Basic.Cache
{
    /// <summary>
    /// A recycable object that a CacheableObjectManager keeps under an ID.
    /// </summary>
    public abstract class ManagedRecycableObject : RecycableObject
    {
        public int ObjectID { get; set; }
    }
}
