// Stands in for behaviac's AgentMeta: the registry that the exported BehaviorLoaderImplement
// fills. Metas hold an agent type's properties and methods under the ids the designer gave them;
// type names are registered so trees can name a type ("Self.AIPlayer::Random()").
using System;
using System.Collections.Generic;
using System.Reflection;

namespace behaviac
{
    public class AgentMeta
    {
        /// <summary>
        /// The designer's signature of the exported metadata. It is checked against exported tree
        /// files; trees exported as code have none, so it is only kept.
        /// </summary>
        public static uint TotalSignature;

        public static Dictionary<uint, AgentMeta> _AgentMetas_ = new Dictionary<uint, AgentMeta>();

        private static readonly Dictionary<string, Type> ms_types = new Dictionary<string, Type>();

        private readonly Dictionary<uint, IProperty> m_properties = new Dictionary<uint, IProperty>();
        private readonly Dictionary<uint, IMethod> m_methods = new Dictionary<uint, IMethod>();

        /// <summary>
        /// The signature ties the meta to exported tree files, which code-exported trees lack.
        /// </summary>
        public AgentMeta(uint signature)
        {
        }

        public void RegisterMemberProperty(uint propertyId, IProperty property)
        {
            m_properties[propertyId] = property;
        }

        public void RegisterMethod(uint methodId, IMethod method)
        {
            m_methods[methodId] = method;
        }

        /// <summary>
        /// Registers an agent type or an enum under the name trees use for it.
        /// </summary>
        public static void Register<T>(string typeName)
        {
            ms_types[typeName] = typeof(T);
        }

        public static void UnRegister<T>(string typeName)
        {
            ms_types.Remove(typeName);
        }

        /// <summary>
        /// The property registered under the id in any meta, else the one with the name.
        /// </summary>
        internal static IProperty FindProperty(uint propertyId, string propertyName)
        {
            foreach (AgentMeta meta in _AgentMetas_.Values)
            {
                IProperty property;
                if (meta.m_properties.TryGetValue(propertyId, out property))
                {
                    return property;
                }
            }
            return FindProperty(propertyName);
        }

        internal static IProperty FindProperty(string propertyName)
        {
            foreach (AgentMeta meta in _AgentMetas_.Values)
            {
                foreach (IProperty property in meta.m_properties.Values)
                {
                    if (property.Name == propertyName)
                    {
                        return property;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A method argument: a registered property ("Self.AIPlayer::SearchEnemyRange" or
        /// "SearchEnemyRange") or a constant of type T ("5", "Fire").
        /// </summary>
        public static IInstanceMember ParseProperty<T>(string value)
        {
            return ParseProperty(value, typeof(T));
        }

        internal static IInstanceMember ParseProperty(string value, Type type)
        {
            string text = value.Trim();
            int separator = text.LastIndexOf("::", StringComparison.Ordinal);
            IProperty property = FindProperty(separator < 0 ? text : text.Substring(separator + 2));
            if (property != null)
            {
                return property;
            }
            return new ConstMember(ConstMember.Convert(text, type));
        }

        /// <summary>
        /// A call such as "Self.AIPlayer::Random()" or "Self.AIPlayer::RandomRangeInt(0, 3)": the
        /// method of that name on the type registered as "AIPlayer", called on the ticking agent
        /// with the constant arguments. Null when the type or method is unknown.
        /// </summary>
        public static IMethod ParseMethod(string value)
        {
            int open = value.IndexOf('(');
            string head = value.Substring(0, open);
            int dot = head.IndexOf('.');
            int separator = head.LastIndexOf("::", StringComparison.Ordinal);
            string typeName = head.Substring(dot + 1, separator - dot - 1);
            string methodName = head.Substring(separator + 2);

            Type type;
            if (!ms_types.TryGetValue(typeName, out type))
            {
                return null;
            }

            string argText = value.Substring(open + 1, value.LastIndexOf(')') - open - 1).Trim();
            string[] argStrs = argText.Length == 0 ? new string[0] : argText.Split(',');
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            foreach (MethodInfo method in type.GetMethods(flags))
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (method.Name != methodName || parameters.Length != argStrs.Length)
                {
                    continue;
                }
                object[] args = new object[argStrs.Length];
                for (int i = 0; i < args.Length; i++)
                {
                    args[i] = ConstMember.Convert(argStrs[i].Trim(), parameters[i].ParameterType);
                }
                return new ReflectedMethod(method, args);
            }
            return null;
        }
    }
}
