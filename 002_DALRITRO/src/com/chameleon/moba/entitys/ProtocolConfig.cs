/*
 * Carries the short-key setting itself in the keyed entity format, as one int under "u" or
 * "useshortkey".
 */
using com.chameleon.moba.data;

namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// Protocol settings; useshortkey above zero makes every entity use its short keys.
    /// </summary>
    public class ProtocolConfig : SFSMessage
    {
        private int mUseshortkey;

        public int getUseshortkey() { return mUseshortkey; }
        public void setUseshortkey(int value) { mUseshortkey = value; }

        public override void write(IEntityDataWriter writer)
        {
            bool s = writer.useShortKey();
            writer.writeint(s ? "u" : "useshortkey", mUseshortkey);
        }

        public override void read(IEntityDataReader reader)
        {
            // This message's own key follows the current style too, so both ends must already
            // agree. A missing key reads as 0, which means off.
            bool s = reader.useShortKey();
            mUseshortkey = reader.readint(s ? "u" : "useshortkey");
        }
    }
}
