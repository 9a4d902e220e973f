using Assets.Target.App.Game.Network.com.chameleon.moba.data;
using Sfs2X.Entities.Data;
using UT_Core;

namespace com.chameleon.moba.data
{
    /// <summary>
    /// Reads an entity back from the SFSObject its writer filled. A missing key gives the type's
    /// default (an empty string for strings), and a missing nested object or list gives null.
    /// </summary>
    public class SFSObject2EntityReader : IEntityDataReader, IEntityDataConvertorConfig
    {
        private ISFSObject mObject;

        public SFSObject2EntityReader(ISFSObject val)
        {
            mObject = val;
        }

        public bool useShortKey()
        {
            return Singleton<ProtocolSpec>.singleton.UseShortKey;
        }

        private bool Has(string key)
        {
            return mObject != null && mObject.ContainsKey(key);
        }

        // Bools travel as a byte 1 or 0.
        public bool readbool(string key) { return Has(key) && mObject.GetInt(key) != 0; }
        public byte readbyte(string key) { return Has(key) ? mObject.GetByte(key) : (byte)0; }
        public short readshort(string key) { return Has(key) ? mObject.GetShort(key) : (short)0; }
        public int readint(string key) { return Has(key) ? mObject.GetInt(key) : 0; }
        public long readlong(string key) { return Has(key) ? mObject.GetLong(key) : 0L; }
        public float readfloat(string key) { return Has(key) ? mObject.GetFloat(key) : 0f; }
        public double readdouble(string key) { return Has(key) ? mObject.GetDouble(key) : 0d; }
        public string readstring(string key) { return Has(key) ? mObject.GetUtfString(key) : string.Empty; }

        public IEntityDataReader getSubReaderByName(string key)
        {
            ISFSObject sub = Has(key) ? mObject.GetSFSObject(key) : null;
            return sub != null ? new SFSObject2EntityReader(sub) : null;
        }

        public IEntityArrayDataReader getSubArrayReaderByName(string key)
        {
            ISFSArray sub = Has(key) ? mObject.GetSFSArray(key) : null;
            return sub != null ? new SFSArray2EntityReader(sub) : null;
        }
    }
}
