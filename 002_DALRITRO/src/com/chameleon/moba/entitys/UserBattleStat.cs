/*
 * Holds a player id and the signed points change for one battle, under the keys "i"/"p" or
 * "id"/"points". s2c_BattleResult carries a list of these.
 */
using com.chameleon.moba.data;

namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// One player's result: the points (trophies) won or lost.
    /// </summary>
    public class UserBattleStat : SFSMessage
    {
        private int mId;
        /// <summary>
        /// Plain signed int: a loss is stored as a negative value such as -20.
        /// </summary>
        private int mPoints;

        public int getId() { return mId; }
        public void setId(int value) { mId = value; }
        public int getPoints() { return mPoints; }
        public void setPoints(int value) { mPoints = value; }

        public override void write(IEntityDataWriter writer)
        {
            bool s = writer.useShortKey();
            writer.writeint(s ? "i" : "id", mId);
            writer.writeint(s ? "p" : "points", mPoints);
        }

        public override void read(IEntityDataReader reader)
        {
            bool s = reader.useShortKey();
            mId = reader.readint(s ? "i" : "id");
            mPoints = reader.readint(s ? "p" : "points");
        }
    }
}
