/*
 * Announces the start of a battle with two millisecond values, the duration and the lowest lag
 * limit, under "d"/"l" or the full names. A three-minute battle, for example, is sent as 180000.
 */
using com.chameleon.moba.data;

namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// Server message: everyone has loaded; duration and the lowest lag limit are in milliseconds.
    /// </summary>
    public class s2c_BattleStart : SFSMessage
    {
        private int mDuration;
        private int mDelayminlimit;

        public int getDuration() { return mDuration; }
        public void setDuration(int value) { mDuration = value; }
        public int getDelayminlimit() { return mDelayminlimit; }
        public void setDelayminlimit(int value) { mDelayminlimit = value; }

        public override void write(IEntityDataWriter writer)
        {
            bool s = writer.useShortKey();
            writer.writeint(s ? "d" : "duration", mDuration);
            writer.writeint(s ? "l" : "delayminlimit", mDelayminlimit);
        }

        public override void read(IEntityDataReader reader)
        {
            bool s = reader.useShortKey();
            mDuration = reader.readint(s ? "d" : "duration");
            mDelayminlimit = reader.readint(s ? "l" : "delayminlimit");
        }
    }
}
