/*
 * Wraps one player id and one UserAction as a message, with the action as a nested object under
 * "a" or "act".
 */
using com.chameleon.moba.data;

namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// Client request: one input of one player.
    /// </summary>
    public class Req_Action : SFSMessage
    {
        private int mPlayerid;
        private UserAction mAct;

        public int getPlayerid() { return mPlayerid; }
        public void setPlayerid(int value) { mPlayerid = value; }
        public UserAction getAct() { return mAct; }
        public void setAct(UserAction value) { mAct = value; }

        public override void write(IEntityDataWriter writer)
        {
            bool s = writer.useShortKey();
            writer.writeint(s ? "p" : "playerid", mPlayerid);
            // A null action writes no nested object; read then gets a null sub reader and leaves
            // mAct null.
            if (mAct != null)
                mAct.write(writer.createSubWriterByName(s ? "a" : "act"));
        }

        public override void read(IEntityDataReader reader)
        {
            bool s = reader.useShortKey();
            mPlayerid = reader.readint(s ? "p" : "playerid");
            IEntityDataReader actReader = reader.getSubReaderByName(s ? "a" : "act");
            // Cleared first, so a reused message never keeps an action from an earlier read.
            mAct = null;
            if (actReader != null)
            {
                mAct = new UserAction();
                mAct.read(actReader);
            }
        }
    }
}
