// Stands in for the SmartFoxServer 2X client API: one typed value of an SFSObject or SFSArray.
using System;

namespace Sfs2X.Entities.Data
{
    public class SFSDataWrapper
    {
        public SFSDataWrapper(SFSDataType type, object data)
        {
            Type = type;
            Data = data;
        }

        public SFSDataType Type { get; private set; }
        public object Data { get; private set; }

        // Numbers convert between kinds, so a reader may ask for a wider or narrower type.
        internal T As<T>()
        {
            if (Data == null)
                return default(T);
            if (Data is T)
                return (T)Data;
            if (Data is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)))
                return (T)Convert.ChangeType(Data, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            return default(T);
        }
    }
}
