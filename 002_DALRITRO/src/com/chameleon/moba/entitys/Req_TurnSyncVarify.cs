/*
 * Carries one client's hashes for a turn: the turn id, the player id, three int hashes and a list
 * of per-object hashes. The list goes into a nested array, and each LogicObjectHash serializes
 * itself into its own item writer or reader. read always builds a new list, so after reading the
 * list is never null, even when no array was sent.
 */
using System.Collections.Generic;
using com.chameleon.moba.data;

namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// Client request: the hashes of a processed turn, for the server to compare across clients.
    /// </summary>
    public class Req_TurnSyncVarify : SFSMessage
    {
        private int mId;
        private int mPlayerid;
        private int mTurndatahash;
        private int mLogichash;
        private int mGlobalhash;
        private List<LogicObjectHash> mLogicobjects;

        public int getId() { return mId; }
        public void setId(int value) { mId = value; }
        public int getPlayerid() { return mPlayerid; }
        public void setPlayerid(int value) { mPlayerid = value; }
        public int getTurndatahash() { return mTurndatahash; }
        public void setTurndatahash(int value) { mTurndatahash = value; }
        public int getLogichash() { return mLogichash; }
        public void setLogichash(int value) { mLogichash = value; }
        public int getGlobalhash() { return mGlobalhash; }
        public void setGlobalhash(int value) { mGlobalhash = value; }
        public List<LogicObjectHash> getLogicobjects() { return mLogicobjects; }
        public void setLogicobjects(List<LogicObjectHash> value) { mLogicobjects = value; }

        public override void write(IEntityDataWriter writer)
        {
            bool s = writer.useShortKey();
            writer.writeint(s ? "i" : "id", mId);
            writer.writeint(s ? "p" : "playerid", mPlayerid);
            writer.writeint(s ? "t" : "turndatahash", mTurndatahash);
            writer.writeint(s ? "l" : "logichash", mLogichash);
            writer.writeint(s ? "g" : "globalhash", mGlobalhash);
            // A null list writes no array key at all, while an empty list creates the array with
            // no items. Both read back as an empty list, so a round trip does not tell null from
            // empty.
            if (mLogicobjects != null)
            {
                IEntityArrayDataWriter items = writer.createArrayWriterByName(s ? "o" : "logicobjects");
                foreach (var item in mLogicobjects)
                    item.write(items.newItemWriter());
            }
        }

        public override void read(IEntityDataReader reader)
        {
            bool s = reader.useShortKey();
            mId = reader.readint(s ? "i" : "id");
            mPlayerid = reader.readint(s ? "p" : "playerid");
            mTurndatahash = reader.readint(s ? "t" : "turndatahash");
            mLogichash = reader.readint(s ? "l" : "logichash");
            mGlobalhash = reader.readint(s ? "g" : "globalhash");
            // The list is replaced rather than added to, so reading the same object twice does not
            // double its entries.
            mLogicobjects = new List<LogicObjectHash>();
            IEntityArrayDataReader logicobjectsItems = reader.getSubArrayReaderByName(s ? "o" : "logicobjects");
            // When no array reader comes back, the null check stops the loop before its first
            // pass, leaving the list empty. Otherwise items are read in index order, so three
            // items come back as 0, 1 and 2 in the order they were written.
            for (int i = 0; logicobjectsItems != null && i < logicobjectsItems.size(); i++)
            {
                LogicObjectHash item = new LogicObjectHash();
                item.read(logicobjectsItems.getItemReader(i));
                mLogicobjects.Add(item);
            }
        }
    }
}
