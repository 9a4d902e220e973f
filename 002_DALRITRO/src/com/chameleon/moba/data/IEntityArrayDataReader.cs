namespace com.chameleon.moba.data
{
    /// <summary>
    /// Ordered source for a list, read back in the order the array writer appended.
    /// </summary>
    public interface IEntityArrayDataReader : IEntityDataConvertorConfig
    {
        int size();
        bool readbool(int index);
        byte readbyte(int index);
        short readshort(int index);
        int readint(int index);
        long readlong(int index);
        float readfloat(int index);
        double readdouble(int index);
        string readstring(int index);
        IEntityDataReader getItemReader(int index);
    }
}
