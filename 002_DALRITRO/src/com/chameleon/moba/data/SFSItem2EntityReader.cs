/*
 * Reads entity fields by key from the variables of an Sfs2X MMO item. Each read returns a default
 * (false, 0 or an empty string) when the item is null or has no variable under that key. Byte,
 * short, int and bool come from the variable's int value, while long, float and double come from
 * its double value. The nested object and array readers are not provided.
 */
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using Assets.Target.App.Game.Network.com.chameleon.moba.data;
using UT_Core;

namespace com.chameleon.moba.data
{
    // 类SFSItem2EntityReader    
    public class SFSItem2EntityReader : IEntityDataReader, IEntityDataConvertorConfig
    {
        /// <summary>
        /// May be null; every read checks it first.
        /// </summary>
        private Sfs2X.Entities.IMMOItem mItem;

        public SFSItem2EntityReader(Sfs2X.Entities.IMMOItem val)
        {
            mItem = val;
        }

        public bool useShortKey()
        {
            return Singleton<ProtocolSpec>.singleton.UseShortKey;
        }

        public bool readbool(string key)
        {
            if (mItem != null)
            {
                IMMOItemVariable iv = mItem.GetVariable(key);
                if (iv != null)
                {
                    // Any nonzero int reads as true, so 2 gives true.
                    return iv.GetIntValue() != 0;
                }
            }
            return false;
        }

        public byte readbyte(string key)
        {
            if (mItem != null)
            {
                IMMOItemVariable iv = mItem.GetVariable(key);
                if (iv != null)
                {
                    // The cast keeps only the low 8 bits, so an int of 300 reads as 44.
                    return (byte)iv.GetIntValue();
                }
            }
            return 0;
        }

        public short readshort(string key)
        {
            if (mItem != null)
            {
                IMMOItemVariable iv = mItem.GetVariable(key);
                if (iv != null)
                {
                    // The cast keeps only the low 16 bits, so 70000 reads as 4464.
                    return (short)iv.GetIntValue();
                }
            }
            return 0;
        }

        public int readint(string key)
        {
            if (mItem != null)
            {
                IMMOItemVariable iv = mItem.GetVariable(key);
                if (iv != null)
                {
                    return iv.GetIntValue();
                }
            }
            return 0;
        }

        public long readlong(string key)
        {
            if (mItem != null)
            {
                IMMOItemVariable iv = mItem.GetVariable(key);
                if (iv != null)
                {
                    // Reads through the double value, and the cast drops any fraction, so 12.9
                    // becomes 12.
                    return (long)iv.GetDoubleValue();
                }
            }
            return 0;
        }

        public float readfloat(string key)
        {
            if (mItem != null)
            {
                IMMOItemVariable iv = mItem.GetVariable(key);
                if (iv != null)
                {
                    return (float)iv.GetDoubleValue();
                }
            }
            return 0;
        }

        public double readdouble(string key)
        {
            if (mItem != null)
            {
                IMMOItemVariable iv = mItem.GetVariable(key);
                if (iv != null)
                {
                    return iv.GetDoubleValue();
                }
            }
            return 0;
        }

        public string readstring(string key)
        {
            if (mItem != null)
            {
                IMMOItemVariable iv = mItem.GetVariable(key);
                if (iv != null)
                {
                    return iv.GetStringValue();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns null for every key, so callers asking an item for a nested array or object get
        /// null.
        /// </summary>
        public IEntityArrayDataReader getSubArrayReaderByName(string key)
        {
            // nothing now
            return null;
        }


        /// <summary>
        /// Returns null for every key, like the array reader above.
        /// </summary>
        public IEntityDataReader getSubReaderByName(string key)
        {
            // nothing now
            return null;
        }

    }

    }
