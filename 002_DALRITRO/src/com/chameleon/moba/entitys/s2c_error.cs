/*
 * Tells a client the battle failed, with a single int code under "e" or "errorCode". Unlike the
 * other messages' long keys, this one is camel-cased, so the reader must match that spelling
 * exactly.
 */
using com.chameleon.moba.data;

namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// Server message: the battle failed on the server.
    /// </summary>
    public class s2c_error : SFSMessage
    {
        private int mErrorCode;

        public int getErrorCode() { return mErrorCode; }
        public void setErrorCode(int value) { mErrorCode = value; }

        public override void write(IEntityDataWriter writer)
        {
            bool s = writer.useShortKey();
            writer.writeint(s ? "e" : "errorCode", mErrorCode);
        }

        public override void read(IEntityDataReader reader)
        {
            bool s = reader.useShortKey();
            mErrorCode = reader.readint(s ? "e" : "errorCode");
        }
    }
}
