/*
 * Rotates by a fixed total angle over the limit. Begin turns the angle into a rate so TRotateBy's
 * begin, which multiplies rate by limit, gets the same angle back.
 */
using UnityEngine;
using UT_Core;
using UT_Utility;

namespace UT_Action
{
    public class TRotateTo : TRotateBy
    {
        public TRotateTo()
        {
        }

        public static TRotateTo Create(float limitTime, Vector3 axis, float angle)
        {
            TRotateTo xRotateTo = new TRotateTo();
            xRotateTo.m_v3Axis = axis;
            xRotateTo.m_fAngle = angle;
            xRotateTo.OnCreate(limitTime);

            return xRotateTo;
        }

        public override void OnBegin()
        {
            // Example: angle 90 and limit 2 give a rate of 45, and TRotateBy's begin then computes
            // 45 times 2, which is 90 again.
            m_fDelta = m_fAngle / m_limitTime;

            base.OnBegin();
        }

        public override TAction Reverse()
        {
            // The reverse turns by the negated total angle over the same limit.
            TAction action = Create(m_limitTime, m_v3Axis, -m_fAngle).SetBegin(m_beginCall, m_beginArgs).SetEnd(m_endCall, m_endArgs);
            action.Reset(m_runTime, m_isPause);
            action.CloneEvent(this);

            return action;
        }

        public override TAction Clone()
        {
            TAction action = Create(m_limitTime, m_v3Axis, m_fAngle).SetBegin(m_beginCall, m_beginArgs).SetEnd(m_endCall, m_endArgs);
            action.Reset(m_runTime, m_isPause);
            action.CloneEvent(this);

            return action;
        }
    }
}
