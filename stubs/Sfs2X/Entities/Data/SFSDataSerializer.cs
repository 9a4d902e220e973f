// Stands in for the SmartFoxServer 2X client API: the binary form of SFSObject and SFSArray and their dump.
// Layout (little-endian): a type byte, then the value; strings are UTF-8 with an int32 length;
// objects are an int16 count of (key, value) pairs; arrays are an int16 count of values.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// Numbers go through BinaryWriter and BinaryReader in little-endian order, so these bytes
    /// don't match the library's serializer, which writes big-endian.
    /// </summary>
    public static class SFSDataSerializer
    {
        public static byte[] ObjectToBinary(ISFSObject obj)
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter w = new BinaryWriter(ms, Encoding.UTF8))
            {
                Write(w, new SFSDataWrapper(SFSDataType.SFS_OBJECT, obj));
                w.Flush();
                return ms.ToArray();
            }
        }

        public static ISFSObject ObjectFromBinary(byte[] data)
        {
            using (BinaryReader r = new BinaryReader(new MemoryStream(data), Encoding.UTF8))
            {
                SFSDataWrapper root = Read(r);
                if (root.Type != SFSDataType.SFS_OBJECT)
                    throw new InvalidDataException("binary data is not an SFSObject");
                return (ISFSObject)root.Data;
            }
        }

        private static void Write(BinaryWriter w, SFSDataWrapper item)
        {
            w.Write((byte)item.Type);
            switch (item.Type)
            {
                case SFSDataType.BOOL: w.Write((bool)item.Data); break;
                case SFSDataType.BYTE: w.Write((byte)item.Data); break;
                case SFSDataType.SHORT: w.Write((short)item.Data); break;
                case SFSDataType.INT: w.Write((int)item.Data); break;
                case SFSDataType.LONG: w.Write((long)item.Data); break;
                case SFSDataType.FLOAT: w.Write((float)item.Data); break;
                case SFSDataType.DOUBLE: w.Write((double)item.Data); break;
                case SFSDataType.UTF_STRING:
                    byte[] bytes = Encoding.UTF8.GetBytes((string)item.Data);
                    // Strings here carry a 32-bit length, while the library gives UTF_STRING a
                    // 16-bit one.
                    w.Write(bytes.Length);
                    w.Write(bytes);
                    break;
                case SFSDataType.SFS_OBJECT:
                    ISFSObject obj = (ISFSObject)item.Data;
                    string[] keys = obj.GetKeys();
                    w.Write((short)keys.Length);
                    foreach (string key in keys)
                    {
                        // BinaryWriter.Write(string) puts a 7-bit-encoded length before the key,
                        // where the library uses a 16-bit one; Read pairs it with ReadString.
                        w.Write(key);
                        Write(w, obj.GetData(key));
                    }
                    break;
                case SFSDataType.SFS_ARRAY:
                    ISFSArray arr = (ISFSArray)item.Data;
                    w.Write((short)arr.Size());
                    for (int i = 0; i < arr.Size(); i++)
                        Write(w, arr.GetWrappedElementAt(i));
                    break;
            }
        }

        private static SFSDataWrapper Read(BinaryReader r)
        {
            SFSDataType type = (SFSDataType)r.ReadByte();
            // Only these ten types are read, and Write encodes no others; the library's serializer
            // also has NULL, TEXT and typed-array values.
            switch (type)
            {
                case SFSDataType.BOOL: return new SFSDataWrapper(type, r.ReadBoolean());
                case SFSDataType.BYTE: return new SFSDataWrapper(type, r.ReadByte());
                case SFSDataType.SHORT: return new SFSDataWrapper(type, r.ReadInt16());
                case SFSDataType.INT: return new SFSDataWrapper(type, r.ReadInt32());
                case SFSDataType.LONG: return new SFSDataWrapper(type, r.ReadInt64());
                case SFSDataType.FLOAT: return new SFSDataWrapper(type, r.ReadSingle());
                case SFSDataType.DOUBLE: return new SFSDataWrapper(type, r.ReadDouble());
                case SFSDataType.UTF_STRING:
                    int len = r.ReadInt32();
                    return new SFSDataWrapper(type, Encoding.UTF8.GetString(r.ReadBytes(len)));
                case SFSDataType.SFS_OBJECT:
                    SFSObject obj = new SFSObject();
                    int count = r.ReadInt16();
                    for (int i = 0; i < count; i++)
                    {
                        string key = r.ReadString();
                        obj.Put(key, Read(r));
                    }
                    return new SFSDataWrapper(type, obj);
                case SFSDataType.SFS_ARRAY:
                    SFSArray arr = new SFSArray();
                    int size = r.ReadInt16();
                    for (int i = 0; i < size; i++)
                        arr.Add(Read(r));
                    return new SFSDataWrapper(type, arr);
                default:
                    throw new InvalidDataException("unknown SFS data type " + (byte)type);
            }
        }

        // One line a value: "(type) key: value", nested values indented by two spaces a level.
        internal static void Dump(StringBuilder sb, SFSDataWrapper item, int depth)
        {
            string indent = new string(' ', depth * 2);
            if (item.Type == SFSDataType.SFS_OBJECT)
            {
                ISFSObject obj = (ISFSObject)item.Data;
                foreach (string key in obj.GetKeys())
                    DumpEntry(sb, indent, key, obj.GetData(key), depth);
            }
            else if (item.Type == SFSDataType.SFS_ARRAY)
            {
                ISFSArray arr = (ISFSArray)item.Data;
                for (int i = 0; i < arr.Size(); i++)
                    DumpEntry(sb, indent, i.ToString(), arr.GetWrappedElementAt(i), depth);
            }
        }

        private static void DumpEntry(StringBuilder sb, string indent, string key, SFSDataWrapper item, int depth)
        {
            string typeName = item.Type.ToString().ToLowerInvariant();
            if (item.Type == SFSDataType.SFS_OBJECT || item.Type == SFSDataType.SFS_ARRAY)
            {
                sb.AppendFormat("{0}({1}) {2}:\n", indent, typeName, key);
                Dump(sb, item, depth + 1);
            }
            else
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}({1}) {2}: {3}\n", indent, typeName, key, item.Data);
            }
        }
    }
}
