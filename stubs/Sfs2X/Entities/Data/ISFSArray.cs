// Stands in for the SmartFoxServer 2X client API: an ordered list of typed values sent over the wire.
namespace Sfs2X.Entities.Data
{
    public interface ISFSArray
    {
        int Size();
        SFSDataWrapper GetWrappedElementAt(int index);

        void AddBool(bool val);
        void AddByte(byte val);
        void AddShort(short val);
        void AddInt(int val);
        void AddLong(long val);
        void AddFloat(float val);
        void AddDouble(double val);
        void AddUtfString(string val);
        void AddSFSObject(ISFSObject val);
        void AddSFSArray(ISFSArray val);

        bool GetBool(int index);
        byte GetByte(int index);
        short GetShort(int index);
        int GetInt(int index);
        long GetLong(int index);
        float GetFloat(int index);
        double GetDouble(int index);
        string GetUtfString(int index);
        ISFSObject GetSFSObject(int index);
        ISFSArray GetSFSArray(int index);

        string GetDump();
    }
}
