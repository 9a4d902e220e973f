using System;
using DALRITRO.Basic.FixNum;

namespace DALRITRO.AbilitySystem.Base
{
    /// <summary>
    /// A value per level: the first value is level 1. A level past the last value reads the last
    /// one, and with no values every level reads zero.
    /// </summary>
    public class LevelBasedFix
    {
        private Fix[] mValues = new Fix[0];

        /// <summary>
        /// The floats are turned into Fix once here, so every client reads the same bits.
        /// </summary>
        public void Set(params float[] values)
        {
            mValues = new Fix[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                mValues[i] = FixHelper.Float2Fix(values[i]);
            }
        }

        /// <summary>
        /// Copies the other's values; later changes to the other do not reach this one.
        /// </summary>
        public void Set(LevelBasedFix other)
        {
            mValues = (Fix[])other.mValues.Clone();
        }

        public Fix GetByLevel(int level)
        {
            if (mValues.Length == 0)
            {
                return Fix.Zero;
            }
            int index = Math.Max(0, Math.Min(level - 1, mValues.Length - 1));
            return mValues[index];
        }
    }
}
