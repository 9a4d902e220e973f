// Stands in for the SmartFoxServer 2X client API: SFSObject, a keyed tree of typed values.
using System.Collections.Generic;
using System.Text;

namespace Sfs2X.Entities.Data
{
    public class SFSObject : ISFSObject
    {
        // Insertion order is kept, so dumps and the binary form list keys as they were put.
        private readonly Dictionary<string, SFSDataWrapper> mData = new Dictionary<string, SFSDataWrapper>();

        public SFSObject()
        {
        }

        public static SFSObject NewInstance()
        {
            return new SFSObject();
        }

        public static ISFSObject NewFromBinaryData(byte[] data)
        {
            return SFSDataSerializer.ObjectFromBinary(data);
        }

        public bool ContainsKey(string key) { return mData.ContainsKey(key); }
        public string[] GetKeys() { return new List<string>(mData.Keys).ToArray(); }
        public int Size() { return mData.Count; }

        public SFSDataWrapper GetData(string key)
        {
            SFSDataWrapper data;
            mData.TryGetValue(key, out data);
            return data;
        }

        internal void Put(string key, SFSDataWrapper data) { mData[key] = data; }

        public void PutBool(string key, bool val) { Put(key, new SFSDataWrapper(SFSDataType.BOOL, val)); }
        public void PutByte(string key, byte val) { Put(key, new SFSDataWrapper(SFSDataType.BYTE, val)); }
        public void PutShort(string key, short val) { Put(key, new SFSDataWrapper(SFSDataType.SHORT, val)); }
        public void PutInt(string key, int val) { Put(key, new SFSDataWrapper(SFSDataType.INT, val)); }
        public void PutLong(string key, long val) { Put(key, new SFSDataWrapper(SFSDataType.LONG, val)); }
        public void PutFloat(string key, float val) { Put(key, new SFSDataWrapper(SFSDataType.FLOAT, val)); }
        public void PutDouble(string key, double val) { Put(key, new SFSDataWrapper(SFSDataType.DOUBLE, val)); }
        public void PutUtfString(string key, string val) { Put(key, new SFSDataWrapper(SFSDataType.UTF_STRING, val ?? string.Empty)); }
        // Nested objects and arrays are kept by reference, so filling them later still shows here.
        public void PutSFSObject(string key, ISFSObject val) { Put(key, new SFSDataWrapper(SFSDataType.SFS_OBJECT, val)); }
        public void PutSFSArray(string key, ISFSArray val) { Put(key, new SFSDataWrapper(SFSDataType.SFS_ARRAY, val)); }

        private T Get<T>(string key)
        {
            SFSDataWrapper data = GetData(key);
            return data == null ? default(T) : data.As<T>();
        }

        public bool GetBool(string key) { return Get<bool>(key); }
        public byte GetByte(string key) { return Get<byte>(key); }
        public short GetShort(string key) { return Get<short>(key); }
        public int GetInt(string key) { return Get<int>(key); }
        public long GetLong(string key) { return Get<long>(key); }
        public float GetFloat(string key) { return Get<float>(key); }
        public double GetDouble(string key) { return Get<double>(key); }
        public string GetUtfString(string key) { return Get<string>(key); }
        public ISFSObject GetSFSObject(string key) { return Get<ISFSObject>(key); }
        public ISFSArray GetSFSArray(string key) { return Get<ISFSArray>(key); }

        public byte[] ToBinary()
        {
            return SFSDataSerializer.ObjectToBinary(this);
        }

        public string GetDump()
        {
            StringBuilder sb = new StringBuilder();
            SFSDataSerializer.Dump(sb, new SFSDataWrapper(SFSDataType.SFS_OBJECT, this), 0);
            return sb.ToString();
        }

    }
}
