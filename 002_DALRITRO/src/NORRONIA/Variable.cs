/*
 * Base class for blackboard variables and the registry that creates them by type name. The static
 * constructor scans the game assembly once for ATypeAttribute classes, so Create can build an
 * instance from a name such as "int" read out of XML. Subclasses supply the value by overriding
 * OnLoad, OnSave and OnRender, which the public Load, Save and Render call.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.Reflection;

namespace NORRONIA
{
    /// <summary>
    /// 变量
    /// </summary>
    public class Variable : ISerialize
    {
        /// <summary>
        /// Type name to class; m_types below keeps the same names as a list in scan order.
        /// </summary>
        private static Dictionary<string, System.Type> m_registerTypes;
        private static List<string> m_types;
        private string m_name = string.Empty;    //名称 
        private string m_type = string.Empty;
        
        //静态构造函数
        static Variable()
        {
            // Runs once, before the first use of Variable, so Create and types always see a filled
            // registry.
            m_registerTypes = new Dictionary<string, System.Type>();
            m_types = new List<string>();
            Register();
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public Variable()
        {


        }
        /// <summary>
        /// 
        /// </summary>
        public string key
        {
            get { return m_name; }
        }
        /// <summary>
        /// 
        /// </summary>
        public static List<string> types
        {
            get { return m_types; }
        }
        /// <summary>
        /// 
        /// </summary>
        public string typename
        {
            get
            {
                // Looked up lazily and cached; a class without the attribute keeps an empty name
                // and repeats the lookup on every read.
                if (string.IsNullOrEmpty(m_type))
                {
                    ATypeAttribute classAttribute = UT_Utility.Helper.GetAttribute<ATypeAttribute>(this.GetType(), false);
                    if (classAttribute != null)
                    {
                        m_type = classAttribute.typename;
                    }
                }
                return m_type;
            }
        }
        /// <summary>
        /// 注册
        /// </summary>
        public static void Register()
        {
            //获取程序集DLL基本信息
            Assembly assembly = Assembly.Load("Assembly-CSharp");
            //获取程序集中所有类型的数据类型集合
            System.Type[] types = assembly.GetTypes();
            foreach (System.Type type in types)
            {
                //获取类型的自定义属性  这代表着这个类型里面含有自定义属性
                ATypeAttribute attribute = UT_Utility.Helper.GetAttribute<ATypeAttribute>(type, false);
                if (attribute != null)
                {
                    // Both collections are filled together, so the list and the map hold the same
                    // names.
                    m_types.Add(attribute.typename);
                    m_registerTypes.Add(attribute.typename, type);
                }
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="typename"></param>
        /// <param name="varname"></param>
        /// <returns></returns>
        public static Variable Create(string typename, string varname)
        {
            Variable variable = null;
            System.Type type;
            // Unknown type names return null, and the class needs a public parameterless
            // constructor for CreateInstance.
            if (m_registerTypes.TryGetValue(typename, out type))
            {
                variable = System.Activator.CreateInstance(type) as Variable;
                variable.m_name = varname;
            }
            return variable;
        }
        /// <summary>
        /// 编辑器界面 绘制自定义窗口
        /// </summary>
        public void Render()
        {
            GUILayout.Label(this.typename, GUILayout.Width(50f));
            // The key edited here, like Rename, is not checked for clashes; only Blackboard.Add
            // makes keys unique.
            this.m_name = GUILayout.TextField(this.m_name, GUILayout.Width(64f));
            this.OnRender();
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        public void Rename(string name)
        {
            this.m_name = name;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="current"></param>
        public void Load(XmlElement current)
        {
            // Load and Save only forward to the hooks; the key is written and read by Blackboard,
            // not here.
            this.OnLoad(current);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="current"></param>
        public void Save(XmlElement current)
        {
            this.OnSave(current);
        }
        protected virtual void OnRender()
        {
        }
        protected virtual void OnLoad(XmlElement current)
        {
        }
        protected virtual void OnSave(XmlElement current)
        {
        }
    }
}
