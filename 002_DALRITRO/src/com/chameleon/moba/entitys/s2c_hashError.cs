/*
 * Reports a hash mismatch for one turn as a turn id and a player id. It uses the same keys,
 * "i"/"p" or "id"/"playerid", as the first two fields of Req_TurnSyncVarify.
 */
using com.chameleon.moba.data;

namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// Server message: the hashes of a turn differ between clients.
    /// </summary>
    public class s2c_hashError : SFSMessage
    {
        private int mId;
        private int mPlayerid;

        public int getId() { return mId; }
        public void setId(int value) { mId = value; }
        public int getPlayerid() { return mPlayerid; }
        public void setPlayerid(int value) { mPlayerid = value; }

        public override void write(IEntityDataWriter writer)
        {
            bool s = writer.useShortKey();
            writer.writeint(s ? "i" : "id", mId);
            writer.writeint(s ? "p" : "playerid", mPlayerid);
        }

        public override void read(IEntityDataReader reader)
        {
            bool s = reader.useShortKey();
            mId = reader.readint(s ? "i" : "id");
            mPlayerid = reader.readint(s ? "p" : "playerid");
        }
    }
}
