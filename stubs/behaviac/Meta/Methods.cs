// Part of the behaviac stand-in: the method wrappers the exported metadata registers. Each one
// calls the agent through an exported delegate; Load binds the arguments a tree gives it.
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
    /// A method without a result. _instance names whom the tree calls it on ("Self": the agent).
    /// </summary>
    public class CAgentMethodVoidBase : IMethod
    {
        protected string _instance = "Self";

        public CAgentMethodVoidBase()
        {
        }

        public CAgentMethodVoidBase(CAgentMethodVoidBase rhs)
        {
            _instance = rhs._instance;
        }

        public virtual IMethod Clone()
        {
            return new CAgentMethodVoidBase(this);
        }

        public virtual void Load(string instance, string[] paramStrs)
        {
            _instance = instance;
        }

        public virtual void Run(Agent self)
        {
        }

        public object GetValueObject(Agent self)
        {
            Run(self);
            return null;
        }

        /// <summary>
        /// The value of a bound argument, or the type's default when none was bound.
        /// </summary>
        internal static P Arg<P>(IInstanceMember param, Agent self)
        {
            return param == null ? default(P) : (P)param.GetValueObject(self);
        }
    }

    /// <summary>
    /// A method with a result of type T, kept in _returnValue after Run.
    /// </summary>
    public class CAgentMethodBase<T> : IMethod
    {
        protected string _instance = "Self";
        protected TValue<T> _returnValue = new TValue<T>();

        public CAgentMethodBase()
        {
        }

        public CAgentMethodBase(CAgentMethodBase<T> rhs)
        {
            _instance = rhs._instance;
        }

        public virtual IMethod Clone()
        {
            return new CAgentMethodBase<T>(this);
        }

        public virtual void Load(string instance, string[] paramStrs)
        {
            _instance = instance;
        }

        public virtual void Run(Agent self)
        {
        }

        public object GetValueObject(Agent self)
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

        public CAgentMethod(CAgentMethod<R> rhs) : base(rhs)
        {
            m_function = rhs.m_function;
        }

        public override IMethod Clone()
        {
            return new CAgentMethod<R>(this);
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
        private IInstanceMember m_p1;

        public CAgentMethod(FunctionPointer function)
        {
            m_function = function;
        }

        public CAgentMethod(CAgentMethod<R, P1> rhs) : base(rhs)
        {
            m_function = rhs.m_function;
        }

        public override IMethod Clone()
        {
            return new CAgentMethod<R, P1>(this);
        }

        public override void Load(string instance, string[] paramStrs)
        {
            _instance = instance;
            m_p1 = AgentMeta.ParseProperty<P1>(paramStrs[0]);
        }

        public override void Run(Agent self)
        {
            _returnValue.value = m_function(self, CAgentMethodVoidBase.Arg<P1>(m_p1, self));
        }
    }

    public class CAgentMethod<R, P1, P2> : CAgentMethodBase<R>
    {
        public delegate R FunctionPointer(Agent self, P1 p1, P2 p2);

        private readonly FunctionPointer m_function;
        private IInstanceMember m_p1;
        private IInstanceMember m_p2;

        public CAgentMethod(FunctionPointer function)
        {
            m_function = function;
        }

        public CAgentMethod(CAgentMethod<R, P1, P2> rhs) : base(rhs)
        {
            m_function = rhs.m_function;
        }

        public override IMethod Clone()
        {
            return new CAgentMethod<R, P1, P2>(this);
        }

        public override void Load(string instance, string[] paramStrs)
        {
            _instance = instance;
            m_p1 = AgentMeta.ParseProperty<P1>(paramStrs[0]);
            m_p2 = AgentMeta.ParseProperty<P2>(paramStrs[1]);
        }

        public override void Run(Agent self)
        {
            _returnValue.value = m_function(self, CAgentMethodVoidBase.Arg<P1>(m_p1, self), CAgentMethodVoidBase.Arg<P2>(m_p2, self));
        }
    }

    public class CAgentMethod<R, P1, P2, P3, P4> : CAgentMethodBase<R>
    {
        public delegate R FunctionPointer(Agent self, P1 p1, P2 p2, P3 p3, P4 p4);

        private readonly FunctionPointer m_function;
        private IInstanceMember m_p1;
        private IInstanceMember m_p2;
        private IInstanceMember m_p3;
        private IInstanceMember m_p4;

        public CAgentMethod(FunctionPointer function)
        {
            m_function = function;
        }

        public CAgentMethod(CAgentMethod<R, P1, P2, P3, P4> rhs) : base(rhs)
        {
            m_function = rhs.m_function;
        }

        public override IMethod Clone()
        {
            return new CAgentMethod<R, P1, P2, P3, P4>(this);
        }

        public override void Load(string instance, string[] paramStrs)
        {
            _instance = instance;
            m_p1 = AgentMeta.ParseProperty<P1>(paramStrs[0]);
            m_p2 = AgentMeta.ParseProperty<P2>(paramStrs[1]);
            m_p3 = AgentMeta.ParseProperty<P3>(paramStrs[2]);
            m_p4 = AgentMeta.ParseProperty<P4>(paramStrs[3]);
        }

        public override void Run(Agent self)
        {
            _returnValue.value = m_function(self, CAgentMethodVoidBase.Arg<P1>(m_p1, self), CAgentMethodVoidBase.Arg<P2>(m_p2, self),
                CAgentMethodVoidBase.Arg<P3>(m_p3, self), CAgentMethodVoidBase.Arg<P4>(m_p4, self));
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

        public CAgentMethodVoid(CAgentMethodVoid rhs) : base(rhs)
        {
            m_function = rhs.m_function;
        }

        public override IMethod Clone()
        {
            return new CAgentMethodVoid(this);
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
        private IInstanceMember m_p1;
        private IInstanceMember m_p2;

        public CAgentMethodVoid(FunctionPointer function)
        {
            m_function = function;
        }

        public CAgentMethodVoid(CAgentMethodVoid<P1, P2> rhs) : base(rhs)
        {
            m_function = rhs.m_function;
        }

        public override IMethod Clone()
        {
            return new CAgentMethodVoid<P1, P2>(this);
        }

        public override void Load(string instance, string[] paramStrs)
        {
            _instance = instance;
            m_p1 = AgentMeta.ParseProperty<P1>(paramStrs[0]);
            m_p2 = AgentMeta.ParseProperty<P2>(paramStrs[1]);
        }

        public override void Run(Agent self)
        {
            m_function(self, Arg<P1>(m_p1, self), Arg<P2>(m_p2, self));
        }
    }

    /// <summary>
    /// A static method: called without an agent.
    /// </summary>
    public class CAgentStaticMethodVoid<P1> : CAgentMethodVoidBase
    {
        public delegate void FunctionPointer(P1 p1);

        private readonly FunctionPointer m_function;
        private IInstanceMember m_p1;

        public CAgentStaticMethodVoid(FunctionPointer function)
        {
            m_function = function;
        }

        public CAgentStaticMethodVoid(CAgentStaticMethodVoid<P1> rhs) : base(rhs)
        {
            m_function = rhs.m_function;
        }

        public override IMethod Clone()
        {
            return new CAgentStaticMethodVoid<P1>(this);
        }

        public override void Load(string instance, string[] paramStrs)
        {
            _instance = instance;
            m_p1 = AgentMeta.ParseProperty<P1>(paramStrs[0]);
        }

        public override void Run(Agent self)
        {
            m_function(Arg<P1>(m_p1, self));
        }
    }

    /// <summary>
    /// A method found by name on a registered agent type, as ParseMethod gives it:
    /// "Self.AIPlayer::Random()".
    /// </summary>
    internal class ReflectedMethod : IMethod
    {
        private readonly MethodInfo m_method;
        private readonly object[] m_args;

        public ReflectedMethod(MethodInfo method, object[] args)
        {
            m_method = method;
            m_args = args;
        }

        public IMethod Clone()
        {
            return new ReflectedMethod(m_method, m_args);
        }

        public void Load(string instance, string[] paramStrs)
        {
        }

        public void Run(Agent self)
        {
            GetValueObject(self);
        }

        public object GetValueObject(Agent self)
        {
            return m_method.Invoke(m_method.IsStatic ? null : self, m_args);
        }
    }
}
