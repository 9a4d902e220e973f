/*
 * Holds one player's input for a turn as four ints: the player id, a button bitmask and two packed
 * direction values. They are written and read under matching short or long keys. s2c_turn carries
 * a list of these, one per player.
 */
using com.chameleon.moba.data;

namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// One player's input for a turn: button bits (Move=1, Fire=2, Skill1=4, Skill2=8) and the packed face and move directions.
    /// </summary>
    public class UserAction : SFSMessage
    {
        private int mPlayerid;
        /// <summary>
        /// Buttons combine by OR: Move and Fire held together give 1 | 2 = 3, and all four together
        /// give 15.
        /// </summary>
        private int mButtonclickstate;
        private int mFaceforward;
        private int mMoveforward;

        public int getPlayerid() { return mPlayerid; }
        public void setPlayerid(int value) { mPlayerid = value; }
        public int getButtonclickstate() { return mButtonclickstate; }
        public void setButtonclickstate(int value) { mButtonclickstate = value; }
        public int getFaceforward() { return mFaceforward; }
        public void setFaceforward(int value) { mFaceforward = value; }
        public int getMoveforward() { return mMoveforward; }
        public void setMoveforward(int value) { mMoveforward = value; }

        public override void write(IEntityDataWriter writer)
        {
            bool s = writer.useShortKey();
            writer.writeint(s ? "p" : "playerid", mPlayerid);
            // The mask travels as a plain int, so any combination of the four bits survives a
            // round trip unchanged.
            writer.writeint(s ? "b" : "buttonclickstate", mButtonclickstate);
            writer.writeint(s ? "f" : "faceforward", mFaceforward);
            writer.writeint(s ? "m" : "moveforward", mMoveforward);
        }

        public override void read(IEntityDataReader reader)
        {
            bool s = reader.useShortKey();
            mPlayerid = reader.readint(s ? "p" : "playerid");
            mButtonclickstate = reader.readint(s ? "b" : "buttonclickstate");
            mFaceforward = reader.readint(s ? "f" : "faceforward");
            mMoveforward = reader.readint(s ? "m" : "moveforward");
        }
    }
}
