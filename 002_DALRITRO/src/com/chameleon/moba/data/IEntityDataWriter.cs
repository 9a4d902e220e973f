namespace com.chameleon.moba.data
{
    /// <summary>
    /// Keyed sink an entity writes its fields into; nested entities and lists get their own writers.
    /// </summary>
    public interface IEntityDataWriter : IEntityDataConvertorConfig
    {
        void writebool(string key, bool value);
        void writebyte(string key, byte value);
        void writeshort(string key, short value);
        void writeint(string key, int value);
        void writelong(string key, long value);
        void writefloat(string key, float value);
        void writedouble(string key, double value);
        void writestring(string key, string value);
        IEntityDataWriter createSubWriterByName(string name);
        IEntityArrayDataWriter createArrayWriterByName(string name);
    }
}
