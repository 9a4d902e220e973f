/*
 * Carries a player id and two float shares as a message, under p, m and o in short-key style or
 * under their full names otherwise.
 */
using com.chameleon.moba.data;

namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// Client request after the battle: the painted shares, in percent, of the reporter's side and of the other side.
    /// </summary>
    public class Req_BattleReport : SFSMessage
    {
        private int mPlayerid;
        private float mMyside;
        private float mOtherside;

        public int getPlayerid() { return mPlayerid; }
        public void setPlayerid(int value) { mPlayerid = value; }
        public float getMyside() { return mMyside; }
        public void setMyside(float value) { mMyside = value; }
        public float getOtherside() { return mOtherside; }
        public void setOtherside(float value) { mOtherside = value; }

        public override void write(IEntityDataWriter writer)
        {
            // The two shares go out as given, with no range or total check; for example, 42.5 and
            // 37 are sent unchanged.
            bool s = writer.useShortKey();
            writer.writeint(s ? "p" : "playerid", mPlayerid);
            writer.writefloat(s ? "m" : "myside", mMyside);
            writer.writefloat(s ? "o" : "otherside", mOtherside);
        }

        public override void read(IEntityDataReader reader)
        {
            // With SFSObject2EntityReader, a missing share reads back as 0.
            bool s = reader.useShortKey();
            mPlayerid = reader.readint(s ? "p" : "playerid");
            mMyside = reader.readfloat(s ? "m" : "myside");
            mOtherside = reader.readfloat(s ? "o" : "otherside");
        }
    }
}
