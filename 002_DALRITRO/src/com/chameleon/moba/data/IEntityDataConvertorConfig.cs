namespace com.chameleon.moba.data
{
    /// <summary>
    /// Tells an entity which key style its fields travel under: short keys or full field names.
    /// </summary>
    public interface IEntityDataConvertorConfig
    {
        bool useShortKey();
    }
}
