namespace com.chameleon.moba.data
{
    /// <summary>
    /// Ordered sink for a list: values are appended, each entity item gets its own writer.
    /// </summary>
    public interface IEntityArrayDataWriter : IEntityDataConvertorConfig
    {
        void writebool(bool value);
        void writebyte(byte value);
        void writeshort(short value);
        void writeint(int value);
        void writelong(long value);
        void writefloat(float value);
        void writedouble(double value);
        void writestring(string value);
        IEntityDataWriter newItemWriter();
    }
}
