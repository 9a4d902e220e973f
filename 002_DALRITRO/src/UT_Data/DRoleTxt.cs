using UT_Config;

namespace UT_Data
{
    /// <summary>
    /// Language keys of a role's upgrade window. Each tip array is indexed by stat: 0 health,
    /// 1 attack, 2 power.
    /// </summary>
    [DataAttribute("roletxt")]
    public class DRoleTxt : Data
    {
        [Field]
        public int roleUpgradeWindow_description;
        [Field]
        public int[] RoleUpgradeWindow_tip_0_array;     // current level, {0} = level
        [Field]
        public int[] RoleUpgradeWindow_tip_1_array;     // what the stat does
        [Field]
        public int[] RoleUpgradeWindow_tip_2_array;     // next level, {0} = level
        public DRoleTxt()
        {
        }

        public static DRoleTxt GetRoleTxt(int id)
        {
            return Data.Find<DRoleTxt>(id);
        }
    }
}
