/*
 * Holds a rotation axis and a rate per unit of time, and at begin multiplies the rate by the limit
 * to get the total angle. Reverse builds the same action with the rate negated; Clone copies it
 * with callbacks, run time and events.
 */
using UnityEngine;
using UT_Core;
using UT_Utility;

namespace UT_Action
{
    public class TRotateBy : TAction
    {
        protected Vector3 m_v3Axis;
        /// <summary>
        /// Rate per unit of time; the total angle is this times the limit.
        /// </summary>
        protected float m_fDelta;
        protected float m_fAngle;

        public TRotateBy()
        {
        }

        public static TRotateBy Create(float limitTime, Vector3 axis, float delta)
        {
            TRotateBy xRotateBy = new TRotateBy();
            xRotateBy.m_v3Axis = axis;
            xRotateBy.m_fDelta = delta;
            xRotateBy.OnCreate(limitTime);

            return xRotateBy;
        }

        public override void OnBegin()
        {
            base.OnBegin();
            // Example: a rate of 45 over a limit of 2 gives a total angle of 90.
            m_fAngle = m_fDelta * m_limitTime;
        }

        public override void OnUpdate(float deltaTime)
        {
            float angle = Mathf.Lerp(0, m_fAngle, progress);
        }

        public override TAction Reverse()
        {
            TAction action = Create(m_limitTime, m_v3Axis, -m_fDelta).SetBegin(m_beginCall, m_beginArgs).SetEnd(m_endCall, m_endArgs);
            action.Reset(m_runTime, m_isPause);
            action.CloneEvent(this);

            return action;
        }

        public override TAction Clone()
        {
            TAction action = Create(m_limitTime, m_v3Axis, m_fDelta).SetBegin(m_beginCall, m_beginArgs).SetEnd(m_endCall, m_endArgs);
            action.Reset(m_runTime, m_isPause);
            action.CloneEvent(this);

            return action;
        }
    }
}
