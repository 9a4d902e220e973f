/*
 * Holds the end-of-battle result: the red and blue shares as two ints, plus a list of
 * UserBattleStat entries written as a nested array. On read, each array item becomes a new
 * UserBattleStat, added in index order.
 */
using System.Collections.Generic;
using com.chameleon.moba.data;

namespace com.chameleon.moba.entitys
{
    /// <summary>
    /// Server message: painted shares of red and blue in hundredths of a percent, and each player's points.
    /// </summary>
    public class s2c_BattleResult : SFSMessage
    {
        /// <summary>
        /// Hundredths of a percent: 5234 stands for 52.34%, and 10000 for the whole.
        /// </summary>
        private int mRed;
        private int mBlue;
        private List<UserBattleStat> mResult;

        public int getRed() { return mRed; }
        public void setRed(int value) { mRed = value; }
        public int getBlue() { return mBlue; }
        public void setBlue(int value) { mBlue = value; }
        public List<UserBattleStat> getResult() { return mResult; }
        public void setResult(List<UserBattleStat> value) { mResult = value; }

        public override void write(IEntityDataWriter writer)
        {
            bool s = writer.useShortKey();
            writer.writeint(s ? "r" : "red", mRed);
            writer.writeint(s ? "b" : "blue", mBlue);
            // A null list writes no "s"/"result" key, and reading that back gives an empty list,
            // the same as sending an empty one.
            if (mResult != null)
            {
                IEntityArrayDataWriter items = writer.createArrayWriterByName(s ? "s" : "result");
                foreach (var item in mResult)
                    item.write(items.newItemWriter());
            }
        }

        public override void read(IEntityDataReader reader)
        {
            bool s = reader.useShortKey();
            mRed = reader.readint(s ? "r" : "red");
            mBlue = reader.readint(s ? "b" : "blue");
            // A new list on every read, so it is non-null even when the array is absent.
            mResult = new List<UserBattleStat>();
            IEntityArrayDataReader resultItems = reader.getSubArrayReaderByName(s ? "s" : "result");
            for (int i = 0; resultItems != null && i < resultItems.size(); i++)
            {
                UserBattleStat item = new UserBattleStat();
                item.read(resultItems.getItemReader(i));
                mResult.Add(item);
            }
        }
    }
}
