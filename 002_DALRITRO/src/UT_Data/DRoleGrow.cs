/*
 * Per-level growth values and costs of a role, read by id through Data.Find. Every getter goes
 * through Get, so a missing or empty table answers 0 instead of throwing.
 */
using UT_Config;

namespace UT_Data
{
    /// <summary>
    /// Growth of a role by level: the value of life, attack and power at each level, and the
    /// rainbow cost of reaching it. Index 0 is level 1; levels past either end are clamped.
    /// </summary>
    [DataAttribute("rolegrow")]
    public class DRoleGrow : Data
    {
        /// <summary>
        /// Each cost array is read with the same level as its value array, but the two lengths are
        /// clamped separately.
        /// </summary>
        [Field]
        public float[] lifeGrow;
        [Field]
        public float[] lifeGrowCost;
        [Field]
        public float[] attackGrow;
        [Field]
        public float[] attackGrowCost;
        [Field]
        public float[] powerGrow;
        [Field]
        public float[] powerGrowCost;
        public DRoleGrow()
        {
        }

        public static DRoleGrow GetRoleGrow(int id)
        {
            return Data.Find<DRoleGrow>(id);
        }

        /// <summary>
        /// The maximum level is the value array's length, or 0 when the array is missing; the
        /// matching cost array is not counted.
        /// </summary>
        public int LifeGrowMaxLevel
        {
            get { return Count(lifeGrow); }
        }
        public int AttackGrowMaxLevel
        {
            get { return Count(attackGrow); }
        }
        public int PowerGrowMaxLevel
        {
            get { return Count(powerGrow); }
        }

        public float GetLifeGrow(int level)
        {
            return Get(lifeGrow, level);
        }
        public float GetAttackGrow(int level)
        {
            return Get(attackGrow, level);
        }
        public float GetPowerGrow(int level)
        {
            return Get(powerGrow, level);
        }

        public float GetLifeGrowCost(int level)
        {
            return Get(lifeGrowCost, level);
        }
        public float GetAttackGrowCost(int level)
        {
            return Get(attackGrowCost, level);
        }
        public float GetPowerGrowCost(int level)
        {
            return Get(powerGrowCost, level);
        }

        /// <summary>
        /// A null table counts as having no levels.
        /// </summary>
        private static int Count(float[] values)
        {
            return values == null ? 0 : values.Length;
        }

        /// <summary>
        /// Levels are one-based: with three entries, level 0 or 1 reads values[0], level 2 reads
        /// values[1], and level 5 reads values[2].
        /// </summary>
        private static float Get(float[] values, int level)
        {
            if (values == null || values.Length == 0)
                return 0f;
            if (level < 1)
                level = 1;
            if (level > values.Length)
                level = values.Length;
            return values[level - 1];
        }
    }
}
