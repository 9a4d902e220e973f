using System;
using UT_Utility;

namespace UT_Core
{
    /// <summary>
    /// Called when an action begins or ends; with isPlay false it only reports how long it needs.
    /// </summary>
    public delegate float PlayAction(TAction action, bool isPlay, params object[] args);

    /// <summary>
    /// A timed action run on an Agent through its TPipeLine. The timing comes from FiniteTime; an
    /// action is created paused and starts running at OnBegin.
    /// </summary>
    public class TAction : FiniteTime
    {
        protected Agent m_Target;
        protected bool m_isActive;
        protected float m_beginTime;
        protected float m_endTime;
        protected PlayAction m_beginCall;
        protected PlayAction m_endCall;
        protected object[] m_beginArgs;
        protected object[] m_endArgs;

        public bool isActive
        {
            get { return m_isActive; }
        }

        protected void OnCreate(float limitTime)
        {
            Start(limitTime, 0, true);
        }

        public TAction SetBegin(PlayAction call, params object[] args)
        {
            m_beginCall = call;
            m_beginArgs = args;
            return this;
        }

        public TAction SetEnd(PlayAction call, params object[] args)
        {
            m_endCall = call;
            m_endArgs = args;
            return this;
        }

        public virtual void ReplaceEnd(PlayAction call, params object[] args)
        {
            SetEnd(call, args);
        }

        public void CloneEvent(TAction action)
        {
            m_beginCall = action.m_beginCall;
            m_beginArgs = action.m_beginArgs;
            m_endCall = action.m_endCall;
            m_endArgs = action.m_endArgs;
            m_Target = action.m_Target;
        }

        /// <summary>
        /// Binds the target and asks the begin and end calls how long they need, which the action
        /// lasts at least.
        /// </summary>
        public virtual void RunWithTarget(Agent target)
        {
            m_Target = target;
            if (m_beginCall != null)
                m_beginTime = m_beginCall(this, false, m_beginArgs);
            if (m_endCall != null)
                m_endTime = m_endCall(this, false, m_endArgs);
            if (m_limitTime >= 0)
                m_limitTime = Math.Max(m_limitTime, m_beginTime + m_endTime);
        }

        public virtual void OnBegin()
        {
            m_isActive = true;
            Resume();
            if (m_beginCall != null)
                m_beginCall(this, true, m_beginArgs);
        }

        public virtual void OnUpdate(float deltaTime)
        {
        }

        public virtual void OnEnd()
        {
            m_isActive = false;
            if (m_endCall != null)
                m_endCall(this, true, m_endArgs);
        }

        /// <summary>
        /// Called by the pipeline on the last action once its queue has run empty.
        /// </summary>
        public virtual void Complete()
        {
        }

        /// <summary>
        /// Whether the action now running is a T.
        /// </summary>
        public virtual bool IsTarget<T>() where T : class
        {
            return this is T;
        }

        public virtual Type GetRunType()
        {
            return GetType();
        }

        public virtual T GetRunObject<T>() where T : class
        {
            return this as T;
        }

        public virtual TAction Clone()
        {
            TAction action = (TAction)MemberwiseClone();
            action.CloneEvent(this);
            return action;
        }

        public virtual TAction Reverse()
        {
            return Clone();
        }

        public virtual bool RemoveInChild(TAction action)
        {
            return false;
        }
    }
}
