/*
 * Moves a target in a straight ground line to a fixed point within the time limit. Begin turns the
 * destination into the per-second step TMoveBy uses, then runs TMoveBy's begin.
 */
using UnityEngine;
using UT_Core;
using UT_Utility;

namespace UT_Action
{
    public class TMoveTo : TMoveBy
    {
        public TMoveTo()
        {
        }

        public static TMoveTo Create(float limitTime, Vector2 v2To, bool isForward)
        {
            TMoveTo xMoveTo = new TMoveTo();
            xMoveTo.m_v2To = v2To;
            xMoveTo.m_isForward = isForward;
            xMoveTo.OnCreate(limitTime);

            return xMoveTo;
        }

        public Vector2 from
        {
            get
            {
                return m_v2From;
            }
        }

        public Vector2 to
        {
            get
            {
                return m_v2To;
            }
        }

        public override void OnBegin()
        {

            m_moveTime = Mathf.Max(0, m_limitTime - m_endTime);
            m_v2From = m_Target.position2;

            // The check is on move time, the divisor, which is zero when the end time fills the limit.
            if (m_moveTime == 0)
            {
                m_v2Step = Vector2.zero;
            }
            else
            {
                // Example: from (0,0) to (4,2) with move time 2 gives step (2,1); TMoveBy's begin
                // then sets the end to from plus step times move time, the destination again.
                m_v2Step = (m_v2To - m_v2From) / m_moveTime;
            }

            // Runs after the step is set, since TMoveBy's begin derives the end point from it.
            base.OnBegin();
        }

        public override TAction Reverse()
        {
            TDebug.LogError("MoveTo不支持反向操作!");

            return null;
        }

        public override TAction Clone()
        {
            TAction action = Create(m_limitTime, m_v2To, m_isForward).SetBegin(m_beginCall, m_beginArgs).SetEnd(m_endCall, m_endArgs);
            action.Reset(m_runTime, m_isPause);
            action.CloneEvent(this);

            return action;
        }
    }
}
