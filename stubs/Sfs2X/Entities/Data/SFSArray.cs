// Stands in for the SmartFoxServer 2X client API: SFSArray, an ordered list of typed values.
using System.Collections.Generic;
using System.Text;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// Fewer members than the library's SFSArray, which also has AddNull, IsNull, GetElementAt and
    /// typed-array values.
    /// </summary>
    public class SFSArray : ISFSArray
    {
        private readonly List<SFSDataWrapper> mData = new List<SFSDataWrapper>();

        public SFSArray()
        {
        }

        public static SFSArray NewInstance()
        {
            return new SFSArray();
        }

        public int Size() { return mData.Count; }
        public SFSDataWrapper GetWrappedElementAt(int index) { return mData[index]; }

        internal void Add(SFSDataWrapper data) { mData.Add(data); }

        public void AddBool(bool val) { Add(new SFSDataWrapper(SFSDataType.BOOL, val)); }
        public void AddByte(byte val) { Add(new SFSDataWrapper(SFSDataType.BYTE, val)); }
        public void AddShort(short val) { Add(new SFSDataWrapper(SFSDataType.SHORT, val)); }
        public void AddInt(int val) { Add(new SFSDataWrapper(SFSDataType.INT, val)); }
        public void AddLong(long val) { Add(new SFSDataWrapper(SFSDataType.LONG, val)); }
        public void AddFloat(float val) { Add(new SFSDataWrapper(SFSDataType.FLOAT, val)); }
        public void AddDouble(double val) { Add(new SFSDataWrapper(SFSDataType.DOUBLE, val)); }
        public void AddUtfString(string val) { Add(new SFSDataWrapper(SFSDataType.UTF_STRING, val ?? string.Empty)); }
        public void AddSFSObject(ISFSObject val) { Add(new SFSDataWrapper(SFSDataType.SFS_OBJECT, val)); }
        public void AddSFSArray(ISFSArray val) { Add(new SFSDataWrapper(SFSDataType.SFS_ARRAY, val)); }

        private T Get<T>(int index)
        {
            return mData[index].As<T>();
        }

        public bool GetBool(int index) { return Get<bool>(index); }
        public byte GetByte(int index) { return Get<byte>(index); }
        public short GetShort(int index) { return Get<short>(index); }
        public int GetInt(int index) { return Get<int>(index); }
        public long GetLong(int index) { return Get<long>(index); }
        public float GetFloat(int index) { return Get<float>(index); }
        public double GetDouble(int index) { return Get<double>(index); }
        public string GetUtfString(int index) { return Get<string>(index); }
        public ISFSObject GetSFSObject(int index) { return Get<ISFSObject>(index); }
        public ISFSArray GetSFSArray(int index) { return Get<ISFSArray>(index); }

        public string GetDump()
        {
            StringBuilder sb = new StringBuilder();
            SFSDataSerializer.Dump(sb, new SFSDataWrapper(SFSDataType.SFS_ARRAY, this), 0);
            return sb.ToString();
        }

    }
}
