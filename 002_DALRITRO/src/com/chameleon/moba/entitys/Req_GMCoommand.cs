/*
 * Holds a game-master command request with an id, a player id, a command, a reason and a token,
 * and copies them to and from keyed fields. write and read use the same key for each field, and
 * useShortKey picks between the short and long forms. A message therefore reads back correctly
 * only when the writer and the reader agree on that mode.
 */
using com.chameleon.moba.data;

namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// Client request: a game-master command such as ending the battle; token is id times playerid.
    /// </summary>
    public class Req_GMCoommand : SFSMessage
    {
        private int mId;
        private int mPlayerid;
        private GMCommand mCommand;
        private string mReason;
        private string mToken;

        public int getId() { return mId; }
        public void setId(int value) { mId = value; }
        public int getPlayerid() { return mPlayerid; }
        public void setPlayerid(int value) { mPlayerid = value; }
        public GMCommand getCommand() { return mCommand; }
        public void setCommand(GMCommand value) { mCommand = value; }
        public string getReason() { return mReason; }
        public void setReason(string value) { mReason = value; }
        public string getToken() { return mToken; }
        public void setToken(string value) { mToken = value; }

        public override void write(IEntityDataWriter writer)
        {
            bool s = writer.useShortKey();
            writer.writeint(s ? "i" : "id", mId);
            writer.writeint(s ? "p" : "playerid", mPlayerid);
            // The command is cast to one byte for the wire and cast back on read, so only
            // GMCommand values from 0 to 255 round-trip unchanged.
            writer.writebyte(s ? "c" : "command", (byte)mCommand);
            writer.writestring(s ? "r" : "reason", mReason);
            writer.writestring(s ? "t" : "token", mToken);
        }

        public override void read(IEntityDataReader reader)
        {
            bool s = reader.useShortKey();
            mId = reader.readint(s ? "i" : "id");
            mPlayerid = reader.readint(s ? "p" : "playerid");
            mCommand = (GMCommand)reader.readbyte(s ? "c" : "command");
            mReason = reader.readstring(s ? "r" : "reason");
            mToken = reader.readstring(s ? "t" : "token");
        }
    }
}
