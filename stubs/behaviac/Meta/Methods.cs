// Part of the behaviac stand-in: the method wrappers the exported metadata registers. Each one
// calls the agent through an exported delegate; Load binds the arguments a tree gives it.
using System;
using System.Reflection;

namespace behaviac
{
    public interface IMethod : IInstanceMember
    {
        IMethod Clone();

        void Load(string instance, string[] paramStrs);

        void Run(Agent self);
    }

    /// <summary>
    /// What the wrappers share: _instance names whom a tree calls the method on ("Self": the
    /// agent), and Load binds one argument (a property or a constant) to each parameter type.
    /// </summary>
    public abstract class CAgentMethodWrapper : IMethod
    {
        /// <summary>
        /// Load stores the instance name here, but no Run in this stub reads it: each one calls the
        /// agent it is handed. Real behaviac instead resolves the agent that the instance name
        /// refers to before it calls the method.
        /// </summary>
        protected string _instance = "Self";
        private readonly Type[] m_paramTypes;
        private IInstanceMember[] m_params;

        protected CAgentMethodWrapper(Type[] paramTypes)
        {
            m_paramTypes = paramTypes;
        }

        protected CAgentMethodWrapper(CAgentMethodWrapper rhs)
        {
            _instance = rhs._instance;
            m_paramTypes = rhs.m_paramTypes;
        }

        public virtual IMethod Clone()
        {
            return (IMethod)MemberwiseClone();
        }

        public virtual void Load(string instance, string[] paramStrs)
        {
            _instance = instance;
            m_params = new IInstanceMember[m_paramTypes.Length];
            for (int i = 0; i < m_params.Length; i++)
            {
                m_params[i] = AgentMeta.ParseProperty(paramStrs[i], m_paramTypes[i]);
            }
        }

        public virtual void Run(Agent self)
        {
        }

        public abstract object GetValueObject(Agent self);

        /// <summary>
        /// The bound argument's value, or the default before Load.
        /// </summary>
        protected P Arg<P>(int index, Agent self)
        {
            return m_params == null ? default(P) : (P)m_params[index].GetValueObject(self);
        }
    }

    /// <summary>
    /// A method without a result.
    /// </summary>
    public class CAgentMethodVoidBase : CAgentMethodWrapper
    {
        public CAgentMethodVoidBase() : base(Type.EmptyTypes)
        {
        }

        public CAgentMethodVoidBase(CAgentMethodVoidBase rhs) : base(rhs)
        {
        }

        protected CAgentMethodVoidBase(Type[] paramTypes) : base(paramTypes)
        {
        }

        public override object GetValueObject(Agent self)
        {
            Run(self);
            return null;
        }
    }

    /// <summary>
    /// A method with a result of type T, kept in _returnValue after Run.
    /// </summary>
    public class CAgentMethodBase<T> : CAgentMethodWrapper
    {
        protected TValue<T> _returnValue = new TValue<T>();

        public CAgentMethodBase() : base(Type.EmptyTypes)
        {
        }

        public CAgentMethodBase(CAgentMethodBase<T> rhs) : base(rhs)
        {
        }

        protected CAgentMethodBase(Type[] paramTypes) : base(paramTypes)
        {
        }

        public override IMethod Clone()
        {
            CAgentMethodBase<T> copy = (CAgentMethodBase<T>)MemberwiseClone();
            copy._returnValue = new TValue<T>();
            return copy;
        }

        public override object GetValueObject(Agent self)
        {
            Run(self);
            return _returnValue.value;
        }
    }

    public class CAgentMethod<R> : CAgentMethodBase<R>
    {
        public delegate R FunctionPointer(Agent self);

        private readonly FunctionPointer m_function;

        public CAgentMethod(FunctionPointer function)
        {
            m_function = function;
        }

        public override void Run(Agent self)
        {
            _returnValue.value = m_function(self);
        }
    }

    public class CAgentMethod<R, P1> : CAgentMethodBase<R>
    {
        public delegate R FunctionPointer(Agent self, P1 p1);

        private readonly FunctionPointer m_function;

        public CAgentMethod(FunctionPointer function) : base(new[] { typeof(P1) })
        {
            m_function = function;
        }

        public override void Run(Agent self)
        {
            _returnValue.value = m_function(self, Arg<P1>(0, self));
        }
    }

    public class CAgentMethod<R, P1, P2> : CAgentMethodBase<R>
    {
        public delegate R FunctionPointer(Agent self, P1 p1, P2 p2);

        private readonly FunctionPointer m_function;

        public CAgentMethod(FunctionPointer function) : base(new[] { typeof(P1), typeof(P2) })
        {
            m_function = function;
        }

        public override void Run(Agent self)
        {
            _returnValue.value = m_function(self, Arg<P1>(0, self), Arg<P2>(1, self));
        }
    }

    public class CAgentMethod<R, P1, P2, P3, P4> : CAgentMethodBase<R>
    {
        public delegate R FunctionPointer(Agent self, P1 p1, P2 p2, P3 p3, P4 p4);

        private readonly FunctionPointer m_function;

        public CAgentMethod(FunctionPointer function) : base(new[] { typeof(P1), typeof(P2), typeof(P3), typeof(P4) })
        {
            m_function = function;
        }

        public override void Run(Agent self)
        {
            _returnValue.value = m_function(self, Arg<P1>(0, self), Arg<P2>(1, self), Arg<P3>(2, self), Arg<P4>(3, self));
        }
    }

    public class CAgentMethodVoid : CAgentMethodVoidBase
    {
        public delegate void FunctionPointer(Agent self);

        private readonly FunctionPointer m_function;

        public CAgentMethodVoid(FunctionPointer function)
        {
            m_function = function;
        }

        public override void Run(Agent self)
        {
            m_function(self);
        }
    }

    public class CAgentMethodVoid<P1, P2> : CAgentMethodVoidBase
    {
        public delegate void FunctionPointer(Agent self, P1 p1, P2 p2);

        private readonly FunctionPointer m_function;

        public CAgentMethodVoid(FunctionPointer function) : base(new[] { typeof(P1), typeof(P2) })
        {
            m_function = function;
        }

        public override void Run(Agent self)
        {
            m_function(self, Arg<P1>(0, self), Arg<P2>(1, self));
        }
    }

    /// <summary>
    /// A static method: called without an agent.
    /// </summary>
    public class CAgentStaticMethodVoid<P1> : CAgentMethodVoidBase
    {
        public delegate void FunctionPointer(P1 p1);

        private readonly FunctionPointer m_function;

        public CAgentStaticMethodVoid(FunctionPointer function) : base(new[] { typeof(P1) })
        {
            m_function = function;
        }

        public override void Run(Agent self)
        {
            m_function(Arg<P1>(0, self));
        }
    }

    /// <summary>
    /// A method found by name on a registered agent type, with its constant arguments, as
    /// ParseMethod gives it: "Self.AIPlayer::Random()".
    /// </summary>
    internal class ReflectedMethod : CAgentMethodWrapper
    {
        private readonly MethodInfo m_method;
        private readonly object[] m_args;

        public ReflectedMethod(MethodInfo method, object[] args) : base(Type.EmptyTypes)
        {
            m_method = method;
            m_args = args;
        }

        public override void Run(Agent self)
        {
            GetValueObject(self);
        }

        public override object GetValueObject(Agent self)
        {
            return m_method.Invoke(m_method.IsStatic ? null : self, m_args);
        }
    }
}
