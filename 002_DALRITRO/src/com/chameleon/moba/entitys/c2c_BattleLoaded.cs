using com.chameleon.moba.data;

namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// Sent by a client when a player (or a robot it owns) has loaded the battle; the server relays it to the room.
    /// </summary>
    public class c2c_BattleLoaded : SFSMessage
    {
        private int mPlayerid;

        public int getPlayerid() { return mPlayerid; }
        public void setPlayerid(int value) { mPlayerid = value; }

        public override void write(IEntityDataWriter writer)
        {
            bool s = writer.useShortKey();
            writer.writeint(s ? "p" : "playerid", mPlayerid);
        }

        public override void read(IEntityDataReader reader)
        {
            bool s = reader.useShortKey();
            mPlayerid = reader.readint(s ? "p" : "playerid");
        }
    }
}
