// Stands in for the SmartFoxServer 2X client API: an MMO item variable holding one typed value.
using System;
using System.Globalization;
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Variables
{
    public class MMOItemVariable : IMMOItemVariable
    {
        private readonly SFSDataWrapper mValue;

        public MMOItemVariable(string name, SFSDataWrapper value)
        {
            Name = name;
            mValue = value;
        }

        public string Name { get; private set; }

        // Any number reads as int or double, so bytes, shorts and longs all come through.
        public int GetIntValue()
        {
            return mValue.Data is IConvertible ? Convert.ToInt32(mValue.Data, CultureInfo.InvariantCulture) : 0;
        }

        public double GetDoubleValue()
        {
            return mValue.Data is IConvertible ? Convert.ToDouble(mValue.Data, CultureInfo.InvariantCulture) : 0;
        }

        public string GetStringValue()
        {
            return mValue.Data as string;
        }
    }
}
