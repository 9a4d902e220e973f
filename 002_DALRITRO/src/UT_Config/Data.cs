/*
 * Base class and static registry for config records read from and written to named tables.
 * Register scans the game assembly for DataAttribute classes, records each table name with the
 * [Field] members of its class, and refills the text decoders and encoders for the supported field
 * types. Load and Save depend on that registration: they look up a class's field list and hand it,
 * with the table name and a per-class record list, to a fresh object of type C. The Get and Find
 * methods read those record lists, and ToTable copies records into database tables through an
 * adapter.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using UnityEngine;

namespace UT_Config
{
    using UT_Utility;
    using UT_Database;

    /// <summary>
    /// 基类 示例
    /// </summary>
    /// <remarks>
    /// using UT_Config;
    /// [DataAttribute("example")]  //表名 必须继承这个类
    /// [ToTable(typeof(TExample))] //需要继承Framework/Database/Dto/Table下TExample的类
    /// public class DExample : Data
    /// {
    ///     [Field]
    ///     public int id;
    ///     [Field]
    ///     public string head;
    ///     
    ///     public DExample()
    ///     {
    ///     }
    /// }
    /// </remarks>
    public class Data
    {
        /// <summary>
        /// These flags decide which fields Register inspects and which fields FromTable writes to.
        /// </summary>
        public static BindingFlags bindingFlags = BindingFlags.Public |
                                          BindingFlags.NonPublic |
                                          BindingFlags.Instance;
        /// <summary>
        /// The attribute type Register looks for on each field.
        /// </summary>
        public static Type itemType = typeof(FieldAttribute);

        /// <summary>
        /// Table name to record class; the first class registered for a name keeps it and later
        /// ones are skipped.
        /// </summary>
        private static Dictionary<string, Type> m_resgiterConfigs = new Dictionary<string, Type>();      //注册的配置集合
        /// <summary>
        /// Record class to the FieldAttribute of each marked field, with name set to the field's
        /// name.
        /// </summary>
        private static Dictionary<Type, List<FieldAttribute>> m_configFields = new Dictionary<Type, List<FieldAttribute>>();     //配置字段
        /// <summary>
        /// Record class to its records; Load and Save create the list on first use, Save appends to
        /// it, and every lookup method reads from here.
        /// </summary>
        private static Dictionary<Type, List<Data>> m_dataList = new Dictionary<Type, List<Data>>();                  //数据列表
        /// <summary>
        /// Value type to parser from text, and below to formatter to text; both maps are cleared
        /// and refilled by each Register call.
        /// </summary>
        private static Dictionary<Type, decoder> m_decoders = new Dictionary<Type, decoder>();
        private static Dictionary<Type, encoder> m_encoders = new Dictionary<Type, encoder>();

        /// <summary>
        /// Each delegate is built on the first Register and reused by later calls, so
        /// re-registering adds the same instances.
        /// </summary>
        private static decoder m_boolDecoder;
        private static decoder m_byteDecoder;
        private static decoder m_sbyteDecoder;
        private static decoder m_shortDecoder;
        private static decoder m_ushortDecoder;
        private static decoder m_intDecoder;
        private static decoder m_uintDecoder;
        private static decoder m_longDecoder;
        private static decoder m_ulongDecoder;
        private static decoder m_floatDecoder;
        private static decoder m_doubleDecoder;
        private static decoder m_stringDecoder;
        private static decoder m_vector2Decoder;
        private static decoder m_vector3Decoder;
        private static decoder m_colorDecoder;
        private static encoder m_boolEncoder;
        private static encoder m_byteEncoder;
        private static encoder m_sbyteEncoder;
        private static encoder m_shortEncoder;
        private static encoder m_ushortEncoder;
        private static encoder m_intEncoder;
        private static encoder m_uintEncoder;
        private static encoder m_longEncoder;
        private static encoder m_ulongEncoder;
        private static encoder m_floatEncoder;
        private static encoder m_doubleEncoder;
        private static encoder m_stringEncoder;
        private static encoder m_vector2Encoder;
        private static encoder m_vector3Encoder;
        private static encoder m_colorEncoder;

        /// <summary>
        /// Shared by every record class; Find matches on it, and being public it is registered
        /// along with each subclass's own fields.
        /// </summary>
        [Field]
        public int id;

        public Data()
        {
        }
        /// <summary>
        /// 解码器
        /// </summary>
        public static Dictionary<Type, decoder> decoders
        {
            get { return Data.m_decoders; }
        }
        /// <summary>
        /// 编码器
        /// </summary>
        public static Dictionary<Type, encoder> encoders
        {
            get { return Data.m_encoders; }
        }

        public static void Register()
        {
            //获取程序集DLL基本信息
            Assembly assembly = Assembly.Load("Assembly-CSharp");
            //获取程序集中所有类型的数据类型集合
            Type[] types = assembly.GetTypes();
            // Only types in this assembly are scanned; classes without DataAttribute are ignored.
            foreach (Type type in types)
            {
                //获取类型的自定义属性  这代表着这个类型里面含有自定义属性
                DataAttribute attribute = UT_Utility.Helper.GetAttribute<DataAttribute>(type, false);
                if (attribute != null)
                {
                    //注册配置的类型
                    Register(attribute.name, type);
                }
            }

            { //解码器
                // Clearing first lets Register run more than once; without it the Add calls below
                // would throw on the second run, since each type key would already exist.
                m_decoders.Clear();
                //解码器 解码 ，text转换为类型
                if (m_boolDecoder == null)
                {
                    m_boolDecoder = ((target) =>
                    {
                        // bool.Parse accepts "true" or "false" in any letter case, with
                        // surrounding spaces; anything else throws FormatException.
                        return bool.Parse(target);
                    });
                }
                AddDecoder<bool>(m_boolDecoder);
                if (m_byteDecoder == null)
                {
                    m_byteDecoder = ((target) =>
                    {
                        // The integer parsers use the current culture and throw FormatException on
                        // empty or non-numeric text and OverflowException on out-of-range text,
                        // such as "300" for a byte.
                        return byte.Parse(target);
                    });
                }
                AddDecoder<byte>(m_byteDecoder);
                if (m_sbyteDecoder == null)
                {
                    m_sbyteDecoder = ((target) =>
                    {
                        return sbyte.Parse(target);
                    });
                }
                AddDecoder<sbyte>(m_sbyteDecoder);
                if (m_shortDecoder == null)
                {
                    m_shortDecoder = ((target) =>
                    {
                        return short.Parse(target);
                    });
                }
                AddDecoder<short>(m_shortDecoder);
                if (m_ushortDecoder == null)
                {
                    m_ushortDecoder = ((target) =>
                    {
                        return ushort.Parse(target);
                    });
                }
                AddDecoder<ushort>(m_ushortDecoder);
                if (m_intDecoder == null)
                {
                    m_intDecoder = ((target) =>
                    {
                        return int.Parse(target);
                    });
                }
                AddDecoder<int>(m_intDecoder);
                if (m_uintDecoder == null)
                {
                    m_uintDecoder = ((target) =>
                    {
                        return uint.Parse(target);
                    });
                }
                AddDecoder<uint>(m_uintDecoder);
                if (m_longDecoder == null)
                {
                    m_longDecoder = ((target) =>
                    {
                        return long.Parse(target);
                    });
                }
                AddDecoder<long>(m_longDecoder);
                if (m_ulongDecoder == null)
                {
                    m_ulongDecoder = ((target) =>
                    {
                        return ulong.Parse(target);
                    });
                }
                AddDecoder<ulong>(m_ulongDecoder);
                if (m_floatDecoder == null)
                {
                    m_floatDecoder = ((target) =>
                    {
                        // Invariant culture makes "1.5" parse the same whatever the machine's
                        // decimal separator.
                        return float.Parse(target, CultureInfo.InvariantCulture);
                    });
                }
                AddDecoder<float>(m_floatDecoder);
                if (m_doubleDecoder == null)
                {
                    m_doubleDecoder = ((target) =>
                    {
                        return double.Parse(target, CultureInfo.InvariantCulture);
                    });
                }
                AddDecoder<double>(m_doubleDecoder);
                if (m_stringDecoder == null)
                {
                    m_stringDecoder = ((target) =>
                    {
                        return target;
                    });
                }
                AddDecoder<string>(m_stringDecoder);
                if (m_vector2Decoder == null)
                {
                    m_vector2Decoder = ((target) =>
                    {
                        // GetValueList runs at decode time and uses the float decoder, which is
                        // already in m_decoders by then. Example: "1.5,2" gives (1.5, 2); "1,2,3"
                        // or "1" gives Vector2.zero, while a non-numeric part throws from
                        // float.Parse.
                        List<float> datas = GetValueList<float>(target, ',');
                        if (datas.Count == 2)
                        {
                            return new Vector2(datas[0], datas[1]);
                        }
                        return Vector2.zero;
                    });
                }
                AddDecoder<Vector2>(m_vector2Decoder);
                if (m_vector3Decoder == null)
                {
                    m_vector3Decoder = ((target) =>
                    {
                        List<float> datas = GetValueList<float>(target, ',');
                        // Needs exactly three parts; any other count gives Vector3.zero.
                        if (datas.Count == 3)
                        {
                            return new Vector3(datas[0], datas[1], datas[2]);
                        }
                        return Vector3.zero;
                    });
                }
                AddDecoder<Vector3>(m_vector3Decoder);
                if (m_colorDecoder == null)
                {
                    m_colorDecoder = ((target) =>
                    {
                        // Each part is divided by 255: "255,128,0" gives (1, about 0.502, 0) with
                        // alpha 1; parts outside 0 to 255 are not clamped, and any count other
                        // than three gives white.
                        List<int> datas = GetValueList<int>(target, ',');
                        if (datas.Count != 3)
                        {
                            return Color.white;
                        }
                        float factor = 1f / 255f;
                        return new Color(datas[0] * factor, datas[1] * factor, datas[2] * factor);
                    });
                }
                AddDecoder<Color>(m_colorDecoder);
            }
            { //编码器
                //编码器，把类型转换成字符串
                m_encoders.Clear();
                if (m_boolEncoder == null)
                {
                    m_boolEncoder = ((target) =>
                    {
                        // bool.ToString writes "True" or "False", which bool.Parse reads back.
                        return target.ToString();
                    });
                }
                AddEncoder<bool>(m_boolEncoder);
                if (m_byteEncoder == null)
                {
                    m_byteEncoder = ((target) =>
                    {
                        return target.ToString();
                    });
                }
                AddEncoder<byte>(m_byteEncoder);
                if (m_sbyteEncoder == null)
                {
                    m_sbyteEncoder = ((target) =>
                    {
                        return target.ToString();
                    });
                }
                AddEncoder<sbyte>(m_sbyteEncoder);
                if (m_shortEncoder == null)
                {
                    m_shortEncoder = ((target) =>
                    {
                        return target.ToString();
                    });
                }
                AddEncoder<short>(m_shortEncoder);
                if (m_ushortEncoder == null)
                {
                    m_ushortEncoder = ((target) =>
                    {
                        return target.ToString();
                    });
                }
                AddEncoder<ushort>(m_ushortEncoder);
                if (m_intEncoder == null)
                {
                    m_intEncoder = ((target) =>
                    {
                        return target.ToString();
                    });
                }
                AddEncoder<int>(m_intEncoder);
                if (m_uintEncoder == null)
                {
                    m_uintEncoder = ((target) =>
                    {
                        return target.ToString();
                    });
                }
                AddEncoder<uint>(m_uintEncoder);
                if (m_longEncoder == null)
                {
                    m_longEncoder = ((target) =>
                    {
                        return target.ToString();
                    });
                }
                AddEncoder<long>(m_longEncoder);
                if (m_ulongEncoder == null)
                {
                    m_ulongEncoder = ((target) =>
                    {
                        return target.ToString();
                    });
                }
                AddEncoder<ulong>(m_ulongEncoder);
                if (m_floatEncoder == null)
                {
                    m_floatEncoder = ((target) =>
                    {
                        // Invariant culture writes a dot as the decimal separator, matching the
                        // float decoder.
                        return Convert.ToString(target, CultureInfo.InvariantCulture);
                    });
                }
                AddEncoder<float>(m_floatEncoder);
                if (m_doubleEncoder == null)
                {
                    m_doubleEncoder = ((target) =>
                    {
                        return Convert.ToString(target, CultureInfo.InvariantCulture);
                    });
                }
                AddEncoder<double>(m_doubleEncoder);
                if (m_stringEncoder == null)
                {
                    m_stringEncoder = ((target) =>
                    {
                        return target.ToString();
                    });
                }
                AddEncoder<string>(m_stringEncoder);
                if (m_vector2Encoder == null)
                {
                    m_vector2Encoder = ((target) =>
                    {
                        Vector2 vec2 = (Vector2)target;
                        // Writes in the same comma form the decoder splits. The numbers use the
                        // invariant culture, so the round trip holds in any culture.
                        return string.Format(CultureInfo.InvariantCulture, "{0},{1}", vec2.x, vec2.y);
                    });
                }
                AddEncoder<Vector2>(m_vector2Encoder);
                if (m_vector3Encoder == null)
                {
                    m_vector3Encoder = ((target) =>
                    {
                        Vector3 vec3 = (Vector3)target;
                        return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", vec3.x, vec3.y, vec3.z);
                    });
                }
                AddEncoder<Vector3>(m_vector3Encoder);
                if (m_colorEncoder == null)
                {
                    m_colorEncoder = ((target) =>
                    {
                        Color vec3 = (Color)target;
                        // Channels are scaled by 255 and truncated, so a red of 0.5 is written as
                        // 127; alpha is dropped, and the decoder restores it as 1.
                        int r = (int)(vec3.r * 255);
                        int g = (int)(vec3.g * 255);
                        int b = (int)(vec3.b * 255);
                        return string.Format("{0},{1},{2}", r, g, b);
                    });
                }
                AddEncoder<Color>(m_colorEncoder);
            }
        }
        /// <summary>
        /// 添加解码器
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dc"></param>
        public static void AddDecoder<T>(decoder dc)
        {
            // Dictionary.Add throws ArgumentException when the type already has a decoder, and
            // Register clears the map, so decoders added before Register are lost.
            m_decoders.Add(typeof(T), dc);
        }
        /// <summary>
        /// 添加编码器
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ec"></param>
        public static void AddEncoder<T>(encoder ec)
        {
            // Same rules as AddDecoder: a duplicate type throws, and a later Register clears what
            // was added.
            m_encoders.Add(typeof(T), ec);
        }
        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="table"></param>
        /// <param name="type"></param>
        private static void Register(string table, Type type)
        {
            // A table name already taken is skipped silently, so the first class scanned for it
            // wins and the second gets no field list.
            if (!m_resgiterConfigs.ContainsKey(table))
            {
                m_resgiterConfigs.Add(table, type);
                FieldInfo[] infos = type.GetFields(Data.bindingFlags);
                List<FieldAttribute> values = new List<FieldAttribute>();
                for (int i = 0, count = infos.Length; i < count; i++)
                {
                    FieldInfo info = infos[i];
                    // Inherited public fields such as id are returned by GetFields too, so every
                    // record class lists id.
                    object[] attributes = info.GetCustomAttributes(Data.itemType, false);
                    if (attributes.Length > 0)
                    {
                        FieldAttribute attribute = attributes[0] as FieldAttribute;
                        // Overwrites the empty name the attribute is constructed with, so each
                        // entry names its own field.
                        attribute.name = info.Name;
                        values.Add(attribute);
                    }
                }
                // A class with no marked fields still gets an entry, with an empty list.
                m_configFields.Add(type, values);
            }
        }
        /// <summary>
        /// 去注册
        /// </summary>
        public static void UnRegister()
        {
            // The table map and the field lists are cleared, so Register can run again.
            m_resgiterConfigs.Clear();
            m_configFields.Clear();
        }
        /// <summary>
        /// 获取值列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="text"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static List<T> GetValueList<T>(string text, char separator)
        {
            List<T> values = new List<T>();
            // Example: "1,2,3" with ',' and int gives [1, 2, 3]. Empty text splits into one empty
            // part, which int.Parse rejects with FormatException; a type without a decoder, or any
            // call before Register, yields an empty list.
            string[] texts = text.Split(new char[] { separator });
            Type type = typeof(T);
            decoder dc;
            if (m_decoders.TryGetValue(type, out dc))
            {
                foreach (string v in texts)
                {
                    // The cast unboxes the decoder's result, so the decoder stored for T has to
                    // return a T.
                    values.Add((T)dc(v));
                }
            }
            return values;
        }
        /// <summary>
        /// 获取字段
        /// </summary>
        /// <returns></returns>
        public List<FieldAttribute> GetFields()
        {
            List<FieldAttribute> _itemAttributes;
            // Null when this class was not registered.
            m_configFields.TryGetValue(this.GetType(), out _itemAttributes);
            return _itemAttributes;
        }
        /// <summary>
        /// 加载
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="C"></typeparam>
        public static void Load<T, C>() where T : Data, new()
            where C : IConfig, new()
        {
            // Both the DataAttribute and a registered field list are required; missing either
            // makes Load return without doing anything.
            DataAttribute attribute = Helper.GetAttribute<DataAttribute>(typeof(T), false);
            if (attribute == null)
            {
                return;
            }
            List<FieldAttribute> infos;
            Type type = typeof(T);
            if (m_configFields.TryGetValue(type, out infos))
            {
                List<Data> values;
                // The record list for a class is created once and kept, so repeated loads hand the
                // same list to the config object.
                if (!m_dataList.TryGetValue(type, out values))
                {
                    values = new List<Data>();
                    m_dataList.Add(type, values);
                }
                C c = new C();
                // The table name comes from the DataAttribute, not from the class name.
                c.Load<T>(attribute.name, values, infos);
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        public void Save<C>() where C : IConfig, new()
        {
            DataAttribute attribute = Helper.GetAttribute<DataAttribute>(this.GetType(), false);
            if (attribute == null)
            {
                return;
            }
            List<FieldAttribute> values;
            Type type = this.GetType();
            // As in Load, nothing happens for an unregistered class.
            if (m_configFields.TryGetValue(type, out values))
            {
                List<Data> datas;
                if (!m_dataList.TryGetValue(type, out datas))
                {
                    datas = new List<Data>();
                    m_dataList.Add(type, datas);
                }
                C c = new C();
                c.Save(attribute.name, this, values);
                // Appended after the config object's Save returns; each call appends again, so
                // saving one object twice lists it twice.
                datas.Add(this);
            }
        }
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="match"></param>
        /// <returns></returns>
        public static T GetData<T>(Predicate<Data> match) where T : Data
        {
            List<Data> datas;
            if (m_dataList.TryGetValue(typeof(T), out datas))
            {
                // Returns the first match, or null when none matches, when no list exists for T,
                // or when the match is not a T.
                return datas.Find(match) as T;
            }
            return null;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static int GetCount<T>() where T : Data
        {
            List<Data> datas;
            if (m_dataList.TryGetValue(typeof(T), out datas))
            {
                return datas.Count;
            }
            return 0;
        }
        /// <summary>
        /// 获取所有
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static List<T> GetAll<T>() where T : Data
        {
            // Always a new list, empty when T has no records.
            List<T> values = new List<T>();
            List<Data> datas;
            if (m_dataList.TryGetValue(typeof(T), out datas))
            {
                foreach (Data value in datas)
                {
                    values.Add(value as T);
                }
            }
            return values;
        }
        /// <summary>
        /// 获取所有
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<Data> GetAll(Type type)
        {
            List<Data> datas;
            // Unlike GetAll<T>, this returns null rather than an empty list when the type has no
            // records, and hands back the stored list itself, so changes to it change the
            // registry.
            m_dataList.TryGetValue(type, out datas);
            return datas;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="match"></param>
        public static List<T> GetDataSet<T>(Predicate<T> match) where T : Data
        {
            List<T> values = new List<T>();
            List<Data> datas;
            if (m_dataList.TryGetValue(typeof(T), out datas))
            {
                foreach (Data data in datas)
                {
                    T t = data as T;
                    // Each record is cast to T before the predicate sees it.
                    if (match(t))
                    {
                        values.Add(t);
                    }
                }
            }
            return values;
        }
        /// <summary>
        /// 查找
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="id"></param>
        /// <returns></returns>
        public static T Find<T>(int id) where T : Data
        {
            // Linear search for the first record whose id equals the argument; later records with
            // the same id are never returned.
            return GetData<T>(data =>
            {
                T t = data as T;
                return t.id == id;
            });
        }
        public void FromTable(Table table)
        {
            // Update runs before the items are read, then each item's value is copied by name from
            // the table onto this record's field.
            table.Update();
            List<ItemAttribute> items = table.GetItems();
            foreach (ItemAttribute item in items)
            {
                object value = Helper.GetFieldValue(table, item.name, Table.bindingFlags);
                Helper.SetFiledValue(this, item.name, value, Data.bindingFlags);
            }
        }
        private void FlushTable(IAdapter dbAdapter)
        {
            // Records whose class has no ToTableAttribute, or one whose type was rejected as not a
            // Table, are skipped.
            ToTableAttribute attribute = Helper.GetAttribute<ToTableAttribute>(this.GetType(), false);
            if (attribute != null && attribute.type != null)
            {
                // A new table object per record: filled from this record, then committed.
                Table table = Table.CreateTable(dbAdapter, attribute.type);
                table.FromData(this);
                table.Commit();
            }
        }
        /// <summary>
        /// 转表
        /// </summary>
        /// <param name="dbAdapter"></param>
        public void ToTable(IAdapter dbAdapter)
        {
            // Nothing is written when Open fails; otherwise the adapter is closed after the one
            // record.
            if (dbAdapter.Open())
            {
                this.FlushTable(dbAdapter);
                dbAdapter.Close();
            }
        }
        /// <summary>
        /// 转表
        /// </summary>
        /// <param name="dbAdapter"></param>
        public static void ToTable<T>(IAdapter dbAdapter) where T : Data
        {
            if (dbAdapter.Open())
            {
                // One open and close covers all records of T, each flushed into its own table
                // object.
                List<T> values = Data.GetAll<T>();
                foreach (T value in values)
                {
                    value.FlushTable(dbAdapter);
                }
                dbAdapter.Close();
            }
        }
    }
}
