/*
 * SFSArray used as an ordered entity writer: each write call appends one element in call order,
 * and bools are stored as byte 1 or 0. newItemWriter appends a nested object writer and returns
 * it, so an item can be filled field by field. Short-key mode comes from the ProtocolSpec
 * singleton.
 */
using Assets.Target.App.Game.Network.com.chameleon.moba.data;
using Sfs2X.Entities.Data;
using UT_Core;

namespace com.chameleon.moba.data
{
    public class SFSEntity2ObjectArrayWriter : SFSArray, IEntityArrayDataWriter, IEntityDataConvertorConfig
    {
        public SFSEntity2ObjectArrayWriter()
            : base()
        {
        }

        public bool useShortKey()
        {
            return Singleton<ProtocolSpec>.singleton.UseShortKey;
        }

        public void writebool(bool value)
        {
            AddByte(value ? (byte)1 : (byte)0);
        }

        public void writebyte(byte value)
        {
            AddByte(value);
        }

        public void writeshort(short value)
        {
            AddShort(value);
        }

        public void writeint(int value)
        {
            AddInt(value);
        }

        public void writelong(long value)
        {
            AddLong(value);
        }

        public void writefloat(float value)
        {
            AddFloat(value);
        }

        public void writedouble(double value)
        {
            AddDouble(value);
        }

        public void writestring(string value)
        {
            AddUtfString(value);
        }

        /// <summary>
        /// The nested writer is added to the array before it is returned, so items appear in the
        /// order newItemWriter is called.
        /// </summary>
        public IEntityDataWriter newItemWriter()
        {
            SFSEntity2ObjectWriter writer = new SFSEntity2ObjectWriter();
            base.AddSFSObject(writer);
            return writer;
        }
    }
};
