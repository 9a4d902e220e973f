namespace com.chameleon.moba.data
{
    /// <summary>
    /// Keyed source an entity reads its fields from; a missing key reads as the type's default.
    /// </summary>
    public interface IEntityDataReader : IEntityDataConvertorConfig
    {
        bool readbool(string key);
        byte readbyte(string key);
        short readshort(string key);
        int readint(string key);
        long readlong(string key);
        float readfloat(string key);
        double readdouble(string key);
        string readstring(string key);
        IEntityDataReader getSubReaderByName(string key);
        IEntityArrayDataReader getSubArrayReaderByName(string key);
    }
}
