// Part of the behaviac stand-in: the member wrappers through which trees read and call an agent.
using System;
using System.Globalization;

namespace behaviac
{
    /// <summary>
    /// Something a tree can read from an agent: a property, a method's result or a constant.
    /// </summary>
    public interface IInstanceMember
    {
        object GetValueObject(Agent self);
    }

    public interface IProperty : IInstanceMember
    {
        string Name { get; }

        void SetValueObject(Agent self, object value);
    }

    /// <summary>
    /// A holder for a method's last result.
    /// </summary>
    public class TValue<T>
    {
        public T value;
    }

    /// <summary>
    /// An agent member of type T read and written through the exported getter and setter.
    /// </summary>
    public class CMemberProperty<T> : IProperty
    {
        public delegate void SetFunctionPointer(Agent self, T value);
        public delegate T GetFunctionPointer(Agent self);

        private readonly string m_name;
        private readonly SetFunctionPointer m_setter;
        private readonly GetFunctionPointer m_getter;

        public CMemberProperty(string propertyName, SetFunctionPointer setter, GetFunctionPointer getter)
        {
            m_name = propertyName;
            m_setter = setter;
            m_getter = getter;
        }

        public string Name
        {
            get { return m_name; }
        }

        public object GetValueObject(Agent self)
        {
            return m_getter(self);
        }

        public void SetValueObject(Agent self, object value)
        {
            m_setter(self, (T)value);
        }
    }

    /// <summary>
    /// A constant argument written in a tree, such as "5" or "Fire".
    /// </summary>
    internal class ConstMember : IInstanceMember
    {
        private readonly object m_value;

        public ConstMember(object value)
        {
            m_value = value;
        }

        public object GetValueObject(Agent self)
        {
            return m_value;
        }

        public static object Convert(string text, Type type)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type.IsAssignableFrom(typeof(string)))
            {
                return text;
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
