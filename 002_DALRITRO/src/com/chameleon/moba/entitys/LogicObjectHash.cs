/*
 * Carries one object's id and its three hash values in the keyed entity format. write and read use
 * the same key for each field, so a written object reads back to equal values.
 */
using com.chameleon.moba.data;

namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// The hashes of one logic object in a sync check.
    /// </summary>
    public class LogicObjectHash : SFSMessage
    {
        private int mObjectid;
        private int mBattlestate;
        private int mProperty;
        private int mTransform;

        public int getObjectid() { return mObjectid; }
        public void setObjectid(int value) { mObjectid = value; }
        public int getBattlestate() { return mBattlestate; }
        public void setBattlestate(int value) { mBattlestate = value; }
        public int getProperty() { return mProperty; }
        public void setProperty(int value) { mProperty = value; }
        public int getTransform() { return mTransform; }
        public void setTransform(int value) { mTransform = value; }

        public override void write(IEntityDataWriter writer)
        {
            // With short keys on, objectid goes under "i" and each other field under its first
            // letter; both ends must use the same key style.
            bool s = writer.useShortKey();
            writer.writeint(s ? "i" : "objectid", mObjectid);
            writer.writeint(s ? "b" : "battlestate", mBattlestate);
            writer.writeint(s ? "p" : "property", mProperty);
            writer.writeint(s ? "t" : "transform", mTransform);
        }

        public override void read(IEntityDataReader reader)
        {
            // A key the data lacks leaves that field 0 when read through SFSObject2EntityReader,
            // so a mismatch in key style gives an object of all zeros.
            bool s = reader.useShortKey();
            mObjectid = reader.readint(s ? "i" : "objectid");
            mBattlestate = reader.readint(s ? "b" : "battlestate");
            mProperty = reader.readint(s ? "p" : "property");
            mTransform = reader.readint(s ? "t" : "transform");
        }
    }
}
