namespace DALRITRO.Basic.Cache
{
    /// <summary>
    /// An entity that is sent as a named message: encoded to the wire object and decoded back.
    /// </summary>
    public interface ISerializableEntity
    {
        string getName();

        void decode(object val);

        object encode();

        string dump();
    }
}
