/*
 * SFSObject used as the keyed entity writer: each write puts one typed value under its key. The
 * two create methods put a new nested object writer or array writer under a name and hand it back
 * for further writes. SFSMessage.encode fills one of these and returns it as the encoded message.
 */
using Assets.Target.App.Game.Network.com.chameleon.moba.data;
using Sfs2X.Entities.Data;
using UT_Core;

namespace com.chameleon.moba.data
{
    // 类SFSEntity2ObjectWriter    
    public class SFSEntity2ObjectWriter : SFSObject, IEntityDataWriter, IEntityDataConvertorConfig
    {
        public SFSEntity2ObjectWriter()
            : base()
        {
        }

        public bool useShortKey()
        {
            return Singleton<ProtocolSpec>.singleton.UseShortKey;
        
        }

        public void writebool(string key, bool value)
        {
            // Bools are stored as byte 1 or 0 rather than as a boolean type.
            PutByte(key, value ? (byte)1 : (byte)0);
        }

        public void writebyte(string key, byte value)
        {
            PutByte(key, value);
        }

        public void writeshort(string key, short value)
        {
            PutShort(key, value);
        }

        public void writeint(string key, int value)
        {
            PutInt(key, value);
        }

        public void writelong(string key, long value)
        {
            PutLong(key, value);
        }

        public void writefloat(string key, float value)
        {
            PutFloat(key, value);
        }

        public void writedouble(string key, double value)
        {
            PutDouble(key, value);
        }

        public void writestring(string key, string value)
        {
            PutUtfString(key, value);
        }

        /// <summary>
        /// The child writer is attached under name first, and the caller then fills it through the
        /// returned reference.
        /// </summary>
        public IEntityDataWriter createSubWriterByName(string name)
        {
            SFSEntity2ObjectWriter writer = new SFSEntity2ObjectWriter();
            base.PutSFSObject(name, writer);
            return writer;
        }

        public IEntityArrayDataWriter createArrayWriterByName(string name)
        {
            SFSEntity2ObjectArrayWriter writer = new SFSEntity2ObjectArrayWriter();
            base.PutSFSArray(name, writer);
            return writer;
        }
    }
               
}
