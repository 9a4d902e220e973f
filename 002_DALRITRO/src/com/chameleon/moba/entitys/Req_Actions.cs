/*
 * Sends one player id with a list of UserAction entries. The list goes as an array under "a" or
 * "acts", with each entry as its own nested object, in list order.
 */
using System.Collections.Generic;
using com.chameleon.moba.data;

namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// Client request, once a turn frame: the inputs of the player and of the robots it drives.
    /// </summary>
    public class Req_Actions : SFSMessage
    {
        private int mPlayerid;
        private List<UserAction> mActs;

        public int getPlayerid() { return mPlayerid; }
        public void setPlayerid(int value) { mPlayerid = value; }
        public List<UserAction> getActs() { return mActs; }
        public void setActs(List<UserAction> value) { mActs = value; }

        public override void write(IEntityDataWriter writer)
        {
            bool s = writer.useShortKey();
            writer.writeint(s ? "p" : "playerid", mPlayerid);
            // A null list writes no array at all, while an empty list writes an empty one. Both
            // read back as an empty list.
            if (mActs != null)
            {
                IEntityArrayDataWriter items = writer.createArrayWriterByName(s ? "a" : "acts");
                foreach (var item in mActs)
                    item.write(items.newItemWriter());
            }
        }

        public override void read(IEntityDataReader reader)
        {
            bool s = reader.useShortKey();
            mPlayerid = reader.readint(s ? "p" : "playerid");
            // read always leaves a non-null list, so callers can loop over getActs after a read
            // without a null check.
            mActs = new List<UserAction>();
            IEntityArrayDataReader actsItems = reader.getSubArrayReaderByName(s ? "a" : "acts");
            for (int i = 0; actsItems != null && i < actsItems.size(); i++)
            {
                UserAction item = new UserAction();
                item.read(actsItems.getItemReader(i));
                mActs.Add(item);
            }
        }
    }
}
