/*
 * Moves a target across the ground at a constant velocity: the step is distance per second, and
 * the total travel is step times the move time. Each update moves by the change in progress since
 * the last one, so moves by other actions in the same frame add up. OnEnd applies whatever
 * remains, and Reset jumps straight to the interpolated position.
 */
using UnityEngine;
using UT_Core;
using UT_Utility;

namespace UT_Action
{
    public class TMoveBy : TAction
    {
        protected Vector2 m_v2From;
        protected Vector2 m_v2To;
        /// <summary>
        /// Velocity in ground units per second, not a total offset.
        /// </summary>
        protected Vector2 m_v2Step;
        /// <summary>
        /// Limit minus the end time, so movement finishes before the end callback's share of the
        /// limit.
        /// </summary>
        protected float m_moveTime;
        protected bool m_isForward = true;
        private float m_lastProgress;

        public TMoveBy()
        {
        }

        public static TMoveBy Create(float limitTime, Vector2 step, bool isForward)
        {
            TMoveBy xMoveBy = new TMoveBy();
            xMoveBy.m_v2Step = step;
            xMoveBy.m_isForward = isForward;
            xMoveBy.OnCreate(limitTime);

            return xMoveBy;
        }

        public override void OnBegin()
        {
            base.OnBegin();

            // An end time longer than the limit yields a move time of 0 rather than a negative
            // one.
            m_moveTime = Mathf.Max(0, m_limitTime - m_endTime);
            m_v2From = m_Target.position2;
            m_v2To = m_v2From + m_v2Step * m_moveTime;
            m_lastProgress = 0.0f;
        }

        public override void OnUpdate(float deltaTime)
        {
            if (isActive == true)
            {
                // A move time of zero counts as already complete.
                float progress = m_moveTime > 0 ? Mathf.Clamp01(passTime / m_moveTime) : 1.0f;
                float step = progress - m_lastProgress;
                // Example: step (2,0), move time 3, progress going from 0.25 to 0.5 moves the
                // target by (1.5,0).
                Vector2 vMove = m_v2Step * m_moveTime * step;

                m_Target.MoveBy(vMove);

                if (m_isForward)
                {
                    m_Target.Forward(m_v2Step);
                }

                m_lastProgress = progress;
            }

            base.OnUpdate(deltaTime);
        }

        public override void OnEnd()
        {
            base.OnEnd();

            // Applies the part not yet moved, so the total is step times move time even if the
            // last update fell short.
            Vector2 vMove = m_v2Step * m_moveTime * (1 - m_lastProgress);

            m_Target.MoveBy(vMove);

            if (m_isForward)
            {
                m_Target.Forward(m_v2Step);
            }

            m_lastProgress = 1.0f;
        }

        public override void Reset(float runTime, bool isPause)
        {
            base.Reset(runTime, isPause);

            if (isActive == true)
            {
                // Reset places the target absolutely, and syncing the last progress lets later
                // updates continue from here.
                m_lastProgress = Mathf.Clamp01(runTime / m_moveTime);

                Vector2 v2Now = Vector2.Lerp(m_v2From, m_v2To, m_lastProgress);
                m_Target.MoveTo(v2Now);

                if (m_isForward)
                {
                    m_Target.Forward(m_v2Step);
                }
            }
        }

        public override TAction Reverse()
        {
            TAction action = Create(m_limitTime, -m_v2Step, m_isForward).SetBegin(m_beginCall, m_beginArgs).SetEnd(m_endCall, m_endArgs);
            action.Reset(m_runTime, m_isPause);

            return action;
        }

        public override TAction Clone()
        {
            TAction action = Create(m_limitTime, m_v2Step, m_isForward).SetBegin(m_beginCall, m_beginArgs).SetEnd(m_endCall, m_endArgs);
            action.Reset(m_runTime, m_isPause);

            return action;
        }
    }
}
