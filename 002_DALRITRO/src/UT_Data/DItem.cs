using System;
using UT_Config;

namespace UT_Data
{
    /// <summary>
    /// Reward that a box can hold.
    /// </summary>
    [DataAttribute("item")]
    public class DItem : Data
    {
        public enum ItemType
        {
            role,
            point,
            score,
            rainbow,
        }

        [Field]
        public string type;     // one of the ItemType names
        [Field]
        public int value;       // hero id for a role, else the amount
        public DItem()
        {
        }

        public ItemType Type
        {
            get { return String2ItemType(type); }
        }

        public static DItem GetItem(int id)
        {
            return Data.Find<DItem>(id);
        }

        public static ItemType String2ItemType(string text)
        {
            ItemType itemType;
            if (!Enum.TryParse(text, true, out itemType))
                UT_Utility.TDebug.LogError("未知物品类型: {0}", text);
            return itemType;
        }
    }
}
