/*
 * Holds one room member's state and moves it to and from the keyed entity format: its id and side,
 * its position and facing, its life, power, level values and score. write and read list the same
 * sixteen fields under the same keys, so a member that write produced reads back field for field.
 * The key style is asked of the writer or reader on each call.
 */
using com.chameleon.moba.data;

namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// A room member as the server describes it: a player, or a robot whose parentid is the player that drives it (0 for players).
    /// </summary>
    public class MMO_User : MMO_BaseUser
    {
        private int mId;
        private int mAvatar;
        private PlayerDisplay mDisplay;
        private Faction mFaction;
        private float mX;
        private float mZ;
        private float mFwdfacex;
        private float mFwdfacez;
        private int mLife;
        private int mPower;
        private int mLifeLv;
        private int mPowerLv;
        private int mAttackLv;
        private int mLifeframe;
        private int mScore;
        private int mParentid;

        public int getId() { return mId; }
        public void setId(int value) { mId = value; }
        public int getAvatar() { return mAvatar; }
        public void setAvatar(int value) { mAvatar = value; }
        public PlayerDisplay getDisplay() { return mDisplay; }
        public void setDisplay(PlayerDisplay value) { mDisplay = value; }
        public Faction getFaction() { return mFaction; }
        public void setFaction(Faction value) { mFaction = value; }
        public float getX() { return mX; }
        public void setX(float value) { mX = value; }
        public float getZ() { return mZ; }
        public void setZ(float value) { mZ = value; }
        public float getFwdfacex() { return mFwdfacex; }
        public void setFwdfacex(float value) { mFwdfacex = value; }
        public float getFwdfacez() { return mFwdfacez; }
        public void setFwdfacez(float value) { mFwdfacez = value; }
        public int getLife() { return mLife; }
        public void setLife(int value) { mLife = value; }
        public int getPower() { return mPower; }
        public void setPower(int value) { mPower = value; }
        public int getLifeLv() { return mLifeLv; }
        public void setLifeLv(int value) { mLifeLv = value; }
        public int getPowerLv() { return mPowerLv; }
        public void setPowerLv(int value) { mPowerLv = value; }
        public int getAttackLv() { return mAttackLv; }
        public void setAttackLv(int value) { mAttackLv = value; }
        public int getLifeframe() { return mLifeframe; }
        public void setLifeframe(int value) { mLifeframe = value; }
        public int getScore() { return mScore; }
        public void setScore(int value) { mScore = value; }
        public int getParentid() { return mParentid; }
        public void setParentid(int value) { mParentid = value; }

        public override void write(IEntityDataWriter writer)
        {
            bool s = writer.useShortKey();
            writer.writeint(s ? "i" : "id", mId);
            writer.writeint(s ? "av" : "avatar", mAvatar);
            // PlayerDisplay and Faction are byte-backed, so the cast to byte is exact and the
            // member's number is what travels, for example Blue as 2.
            writer.writebyte(s ? "d" : "display", (byte)mDisplay);
            writer.writebyte(s ? "f" : "faction", (byte)mFaction);
            // x and z keep their full names in short-key mode too.
            writer.writefloat(s ? "x" : "x", mX);
            writer.writefloat(s ? "z" : "z", mZ);
            writer.writefloat(s ? "fx" : "fwdfacex", mFwdfacex);
            writer.writefloat(s ? "fz" : "fwdfacez", mFwdfacez);
            // Short keys only need to be unique within this object, so p, s and l may also appear
            // in other messages, as p does for playerid in Req_Action.
            writer.writeint(s ? "l" : "life", mLife);
            writer.writeint(s ? "p" : "power", mPower);
            writer.writeint(s ? "ll" : "lifeLv", mLifeLv);
            writer.writeint(s ? "pl" : "powerLv", mPowerLv);
            writer.writeint(s ? "al" : "attackLv", mAttackLv);
            writer.writeint(s ? "lf" : "lifeframe", mLifeframe);
            writer.writeint(s ? "s" : "score", mScore);
            writer.writeint(s ? "pi" : "parentid", mParentid);
        }

        public override void read(IEntityDataReader reader)
        {
            // This reads in the same order as write, but the order is free because every value is
            // fetched by key.
            bool s = reader.useShortKey();
            // Every field is assigned from the reader, so with SFSObject2EntityReader a field
            // missing from the data comes back 0 rather than keeping a value from an earlier read
            // of a reused object.
            mId = reader.readint(s ? "i" : "id");
            mAvatar = reader.readint(s ? "av" : "avatar");
            // The byte is cast back without a check, so an unnamed number survives as is. A
            // missing key reads as 0, which names no PlayerDisplay member (Man is 1, Woman is 2)
            // and is None for Faction.
            mDisplay = (PlayerDisplay)reader.readbyte(s ? "d" : "display");
            mFaction = (Faction)reader.readbyte(s ? "f" : "faction");
            mX = reader.readfloat(s ? "x" : "x");
            mZ = reader.readfloat(s ? "z" : "z");
            mFwdfacex = reader.readfloat(s ? "fx" : "fwdfacex");
            mFwdfacez = reader.readfloat(s ? "fz" : "fwdfacez");
            mLife = reader.readint(s ? "l" : "life");
            mPower = reader.readint(s ? "p" : "power");
            mLifeLv = reader.readint(s ? "ll" : "lifeLv");
            mPowerLv = reader.readint(s ? "pl" : "powerLv");
            mAttackLv = reader.readint(s ? "al" : "attackLv");
            mLifeframe = reader.readint(s ? "lf" : "lifeframe");
            mScore = reader.readint(s ? "s" : "score");
            mParentid = reader.readint(s ? "pi" : "parentid");
        }
    }
}
