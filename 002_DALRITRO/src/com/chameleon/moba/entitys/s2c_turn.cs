/*
 * Holds the server's per-turn message: the turn id, a logic frame and the list of UserAction
 * inputs, written as two ints followed by a nested array. Reading builds a new list with one
 * UserAction per array item, in index order.
 */
using System.Collections.Generic;
using com.chameleon.moba.data;

namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// Server message: turn id with everybody's latest inputs; frame is the logic frame at which turn id+1 applies.
    /// </summary>
    public class s2c_turn : SFSMessage
    {
        private int mId;
        /// <summary>
        /// Example: with id 7 and frame 140, the inputs for turn 8 take effect at logic frame 140.
        /// </summary>
        private int mFrame;
        private List<UserAction> mAct;

        public int getId() { return mId; }
        public void setId(int value) { mId = value; }
        public int getFrame() { return mFrame; }
        public void setFrame(int value) { mFrame = value; }
        public List<UserAction> getAct() { return mAct; }
        public void setAct(List<UserAction> value) { mAct = value; }

        public override void write(IEntityDataWriter writer)
        {
            bool s = writer.useShortKey();
            writer.writeint(s ? "i" : "id", mId);
            writer.writeint(s ? "f" : "frame", mFrame);
            // A null list omits the "a"/"act" key entirely, and the reader then returns an empty
            // list rather than null.
            if (mAct != null)
            {
                IEntityArrayDataWriter items = writer.createArrayWriterByName(s ? "a" : "act");
                foreach (var item in mAct)
                    item.write(items.newItemWriter());
            }
        }

        public override void read(IEntityDataReader reader)
        {
            bool s = reader.useShortKey();
            mId = reader.readint(s ? "i" : "id");
            mFrame = reader.readint(s ? "f" : "frame");
            // Replaced on every read, so earlier contents never carry over into the next turn.
            mAct = new List<UserAction>();
            IEntityArrayDataReader actItems = reader.getSubArrayReaderByName(s ? "a" : "act");
            for (int i = 0; actItems != null && i < actItems.size(); i++)
            {
                UserAction item = new UserAction();
                item.read(actItems.getItemReader(i));
                mAct.Add(item);
            }
        }
    }
}
