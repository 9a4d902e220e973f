/*
 * Wraps an SFSArray so entity read methods can read a list. An object reader hands out this array
 * reader for a list field, each index is read with the matching typed getter, and entity items are
 * wrapped back into object readers.
 */
using Assets.Target.App.Game.Network.com.chameleon.moba.data;
using Sfs2X.Entities.Data;
using UT_Core;

namespace com.chameleon.moba.data
{
    /// <summary>
    /// Reads a list back from the SFSArray its array writer filled, item by item in order.
    /// </summary>
    public class SFSArray2EntityReader : IEntityArrayDataReader, IEntityDataConvertorConfig
    {
        private ISFSArray mArray;

        public SFSArray2EntityReader(ISFSArray val)
        {
            mArray = val;
        }

        /// <summary>
        /// The key style comes from the shared ProtocolSpec singleton at each call, not from
        /// anything stored in the array.
        /// </summary>
        public bool useShortKey()
        {
            return Singleton<ProtocolSpec>.singleton.UseShortKey;
        }

        public int size() { return mArray.Size(); }
        /// <summary>
        /// Any nonzero int at the index reads as true.
        /// </summary>
        public bool readbool(int index) { return mArray.GetInt(index) != 0; }
        public byte readbyte(int index) { return mArray.GetByte(index); }
        public short readshort(int index) { return mArray.GetShort(index); }
        public int readint(int index) { return mArray.GetInt(index); }
        public long readlong(int index) { return mArray.GetLong(index); }
        public float readfloat(int index) { return mArray.GetFloat(index); }
        public double readdouble(int index) { return mArray.GetDouble(index); }
        public string readstring(int index) { return mArray.GetUtfString(index); }

        public IEntityDataReader getItemReader(int index)
        {
            ISFSObject item = mArray.GetSFSObject(index);
            // A null item gives a null reader.
            return item != null ? new SFSObject2EntityReader(item) : null;
        }
    }
}
