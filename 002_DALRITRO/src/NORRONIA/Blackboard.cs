/*
 * Holds an ordered list of Variable objects, each found by its key, and keeps keys unique as
 * variables are added. Add is where keys are made unique: an empty or clashing key becomes var_N,
 * driven by the m_number counter. Load builds each variable from a child element through
 * Variable.Create and passes it through Add. Save writes the list back as one child element per
 * variable, named by its typename and carrying a "key" attribute.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace NORRONIA
{
    /// <summary>
    /// 黑板
    /// </summary>
    public sealed class Blackboard : ISerialize
    {
        private string m_name;
        private List<Variable> m_variables = new List<Variable>();
        /// <summary>
        /// Counter for generated var_N names; it only grows, so removing variables never makes a
        /// later Add reuse a lower number.
        /// </summary>
        private int m_number = 0;
        /// <summary>
        /// 
        /// </summary>
        public Blackboard()
        {

        }
        /// <summary>
        /// 
        /// </summary>
        public string name
        {
            get { return m_name; }
        }
        /// <summary>
        /// 
        /// </summary>
        public int Count
        {
            get { return m_variables.Count; }
        }
        /// <summary>
        /// 获取变量
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public Variable this[string key]
        {
            // Assigning goes through Set<Variable>, so it replaces an entry only when a variable
            // with that key exists and has the same runtime type; otherwise nothing changes.
            get { return Get<Variable>(key); }
            set { Set<Variable>(key, value); }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Blackboard Create(string name)
        {
            Blackboard blackboard = new Blackboard();
            blackboard.m_name = name;
            return blackboard;
        }
        /// <summary>
        /// 重命名
        /// </summary>
        /// <param name="name"></param>
        public void Rename(string name)
        {
            this.m_name = name;
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="variable"></param>
        public void Add(Variable variable)
        {
            string name = variable.key;
            if (string.IsNullOrEmpty(name))
            {
                // Example: on an empty blackboard the first unnamed variable gets max(0, 0) = 0,
                // giving var_0; the next gets max(0, 1) = 1, giving var_1.
                m_number = Mathf.Max(m_number, m_variables.Count);
                name = string.Format("var_{0}", m_number);
                variable.Rename(name);
            }
            Variable var;
            // A key already taken, whether given or generated, bumps the counter and retries, so
            // adding a second "hp" after var_1 renames it var_2 and its own key is lost; the
            // passed object itself is renamed.
            while ((var = m_variables.Find(delegate(Variable target) { return target.key == name; })) != null)
            {
                m_number++;
                name = string.Format("var_{0}", m_number);
                variable.Rename(name);
            }
            m_variables.Add(variable);
        }
        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="variable"></param>
        /// <returns></returns>
        public bool Remove(Variable variable)
        {
            // Removes by reference, not by key; returns false when the object is not in the list.
            return m_variables.Remove(variable);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public T Get<T>(string key) where T : Variable
        {
            // Returns the first variable with an equal key, or null when none matches or the match
            // is not a T.
            Variable variable = m_variables.Find(delegate(Variable target) { return target.key == key; });
            return variable as T;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public List<Variable> Get<T>() where T : Variable
        {
            List<Variable> variables = m_variables.FindAll(delegate(Variable target) { return target is T; });
            return variables;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Set<T>(string key, T value) where T : Variable
        {
            T variable = Get<T>(key);
            // Both conditions must hold or the call does nothing; the replacement keeps its own
            // key, which is not compared with the old one or checked for clashes.
            if (variable != null && variable.GetType() == value.GetType())
            {
                int index = m_variables.IndexOf(variable);
                m_variables[index] = value;
            }
        }
        /// <summary>
        /// 渲染
        /// </summary>
        public void Render()
        {
        }
        private void OnVariable(object args)
        {
            string v = args as string;
            this.Add(Variable.Create(v, string.Empty));
        }
        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="current"></param>
        public void Load(XmlElement current)
        {
            for (XmlNode child = current.FirstChild; child != null; child = child.NextSibling)
            {
                // The element name selects the Variable type and the "key" attribute gives its
                // name; children whose type is not registered are skipped.
                XmlAttributeCollection attributes = child.Attributes;
                string typename = child.Name;
                string varname = attributes["key"].Value;
                Variable variable = Variable.Create(typename, varname);
                if (variable != null)
                {
                    // The value is loaded before Add, and Add may still rename it: a file with two
                    // "hp" entries yields "hp" and a var_N.
                    variable.Load(child as XmlElement);
                    this.Add(variable);
                }
            }
        }
        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="current"></param>
        public void Save(XmlElement current)
        {
            XmlDocument document = current.OwnerDocument;
            // Written in list order, which Load reads back in the same order; the blackboard's own
            // name is not written here.
            for (int i = 0, count = m_variables.Count; i < count; i++)
            {
                Variable variable = m_variables[i];
                XmlElement element = document.CreateElement(variable.typename);
                element.SetAttribute("key", variable.key);
                variable.Save(element);
                current.AppendChild(element);
            }
        }
    }
}
