using System;
using System.Text;
using DALRITRO.Basic.FixNum;
using chameleon.sync.controllers.game.actors.role;

namespace DALRITRO.AbilitySystem.Properties
{
    /// <summary>
    /// Every property of one role, one per key, all zero at first.
    /// </summary>
    public class PropertyManager
    {
        private static readonly PropertyKey[] sKeys = (PropertyKey[])Enum.GetValues(typeof(PropertyKey));

        private Property[] mProperties;

        public PropertyManager(LogicRole owner)
        {
            Owner = owner;
            mProperties = new Property[sKeys.Length];
            for (int i = 0; i < mProperties.Length; i++)
            {
                mProperties[i] = new Property();
            }
        }

        public LogicRole Owner { get; private set; }

        public Property this[PropertyKey key]
        {
            get { return mProperties[(int)key]; }
        }

        public void ApplyModification(PropertyKey key, Property.ModifiyOperation operation, Fix param)
        {
            Property property = this[key];
            property.Value = property.Calculate(operation, param);
        }

        /// <summary>
        /// Applies the operation and keeps the result between the current values of the min and
        /// max keys. Returns the change actually made: a hurt of 40 on 30 health with min 0
        /// returns -30.
        /// </summary>
        public Fix ApplyModificationWithRangeProtectors(PropertyKey key, Property.ModifiyOperation operation, Fix param, PropertyKey? minKey, PropertyKey? maxKey)
        {
            Property property = this[key];
            Fix oldValue = property.Value;
            Fix newValue = property.Calculate(operation, param);
            if (maxKey != null && newValue > this[maxKey.Value].Value)
            {
                newValue = this[maxKey.Value].Value;
            }
            if (minKey != null && newValue < this[minKey.Value].Value)
            {
                newValue = this[minKey.Value].Value;
            }
            property.Value = newValue;
            return newValue - oldValue;
        }

        /// <summary>
        /// Hash of every current value in key order, for the sync checks.
        /// </summary>
        public int GetContentHashCode()
        {
            int hash = 17;
            unchecked
            {
                for (int i = 0; i < mProperties.Length; i++)
                {
                    hash = hash * 31 + mProperties[i].Value.Raw;
                }
            }
            return hash;
        }

        public void Foreach(Action<PropertyKey, Property> action)
        {
            for (int i = 0; i < sKeys.Length; i++)
            {
                action(sKeys[i], mProperties[(int)sKeys[i]]);
            }
        }

        /// <summary>
        /// "Key=value" pairs for logs.
        /// </summary>
        public string Dump()
        {
            StringBuilder builder = new StringBuilder();
            Foreach((key, property) => builder.AppendFormat("{0}={1};", key, property.Value));
            return builder.ToString();
        }
    }
}
