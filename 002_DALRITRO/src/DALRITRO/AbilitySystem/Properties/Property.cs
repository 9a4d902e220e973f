using DALRITRO.Basic.FixNum;

namespace DALRITRO.AbilitySystem.Properties
{
    /// <summary>
    /// One numeric property: the original (base) value and the current value that modifiers
    /// change. Setting the original value sets the current value too.
    /// </summary>
    public class Property
    {
        /// <summary>
        /// How a parameter changes the current value. The scale operations take the parameter as
        /// a share of the original value: SubScale 0.6 on a base of 5 takes 3 off.
        /// </summary>
        public enum ModifiyOperation
        {
            ConstantAdd,
            ConstantSub,
            AddScale,
            SubScale,
        }

        private Fix mValue;
        private Fix mOriginalValue;

        public Fix Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        public Fix OriginalValue
        {
            get { return mOriginalValue; }
            set
            {
                mOriginalValue = value;
                mValue = value;
            }
        }

        /// <summary>
        /// The current value after the operation, without changing it.
        /// </summary>
        public Fix Calculate(ModifiyOperation operation, Fix param)
        {
            switch (operation)
            {
                case ModifiyOperation.ConstantAdd:
                    return mValue + param;
                case ModifiyOperation.ConstantSub:
                    return mValue - param;
                case ModifiyOperation.AddScale:
                    return mValue + mOriginalValue * param;
                case ModifiyOperation.SubScale:
                    return mValue - mOriginalValue * param;
            }
            return mValue;
        }
    }
}
