// Stands in for the SmartFoxServer 2X client API: the value kinds an SFSObject or SFSArray holds.
namespace Sfs2X.Entities.Data
{
    public enum SFSDataType : byte
    {
        BOOL = 1,
        BYTE = 2,
        SHORT = 3,
        INT = 4,
        LONG = 5,
        FLOAT = 6,
        DOUBLE = 7,
        UTF_STRING = 8,
        SFS_OBJECT = 9,
        SFS_ARRAY = 10,
    }
}
