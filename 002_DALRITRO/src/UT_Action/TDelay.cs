/*
 * Waits for its time limit without touching the target, so only the begin and end callbacks and
 * the duration matter.
 */
using UnityEngine;
using UT_Core;
using UT_Utility;

namespace UT_Action
{
    public class TDelay : TAction
    {
        public TDelay()
        {
        }

        public static TDelay Create(float limitTime)
        {
            TDelay xDelay = new TDelay();
            xDelay.OnCreate(limitTime);

            return xDelay;
        }

        /// <summary>
        /// A wait has no direction, so the reverse is built the same way as the clone, copying
        /// callbacks, run time, pause state and events.
        /// </summary>
        public override TAction Reverse()
        {
            TAction action = Create(m_limitTime).SetBegin(m_beginCall, m_beginArgs).SetEnd(m_endCall, m_endArgs);
            action.Reset(m_runTime, m_isPause);
            action.CloneEvent(this);

            return action;
        }

        public override TAction Clone()
        {
            TAction action = Create(m_limitTime).SetBegin(m_beginCall, m_beginArgs).SetEnd(m_endCall, m_endArgs);
            action.Reset(m_runTime, m_isPause);
            action.CloneEvent(this);

            return action;
        }
    }
}
