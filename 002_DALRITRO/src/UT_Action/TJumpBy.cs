/*
 * Makes a target jump along a sine-shaped arc whose ground distance is velocity times the time
 * limit, with an optional hold at the top and a callback fired partway. RunWithTarget asks the
 * begin, change and end callbacks for their durations and stretches the limit to fit them. OnBegin
 * fixes the start and landing points and the timings, OnUpdate places the target each frame, and
 * OnEnd puts it on the landing point. The stay time is added to the limit at each begin and taken
 * off before the next begin, Reverse or Clone.
 */
using UnityEngine;
using System;
using UT_Core;
using UT_Utility;

namespace UT_Action
{
    public class TJumpBy : TAction
    {
        /// <summary>
        /// Called with false in RunWithTarget to get its duration, and with true once during the
        /// jump, when the pass time first exceeds the fly time.
        /// </summary>
        protected PlayAction m_changeCall;
        protected object[] m_changeArgs;
        protected float m_changeTime;
        protected Vector3 m_v3From;
        protected Vector3 m_v3To;
        protected Vector2 m_v2Velocity;
        /// <summary>
        /// Peak height of the arc above the straight line from start to landing.
        /// </summary>
        protected float m_fStrength;
        /// <summary>
        /// In fly mode the arc is kept above the terrain, and a start in mid-air joins the arc
        /// partway.
        /// </summary>
        protected bool m_isFly;
        protected float m_stayTime;
        protected bool m_isForward = true;

        private bool m_isChange = false;
        private float m_hitTime;
        private float m_flyTime;
        private float m_floatTime;
        /// <summary>
        /// Cleared by ReplaceEnd, after which this Complete override does nothing.
        /// </summary>
        private bool m_isRise = true;
        private bool m_isMove = true;
        private bool m_isStayAdded = false;

        public TJumpBy()
        {
        }

        public static TJumpBy Create(float limitTime, float stayTime, Vector2 velocity, float height, bool isFly, bool isForward)
        {
            TJumpBy xJumpBy = new TJumpBy();
            xJumpBy.m_v2Velocity = velocity;
            xJumpBy.m_fStrength = height;
            xJumpBy.m_isFly = isFly;
            xJumpBy.m_isForward = isForward;
            xJumpBy.m_stayTime = stayTime;
            xJumpBy.OnCreate(limitTime);

            return xJumpBy;
        }

        public override void RunWithTarget(Agent target)
        {
            m_Target = target;

            if (m_beginCall != null)
            {
                m_beginTime = m_beginCall(this, false, m_beginArgs);
            }

            if (m_changeCall != null)
            {
                m_changeTime = m_changeCall(this, false, m_changeArgs);
            }

            if (m_endCall != null)
            {
                m_endTime = m_endCall(this, false, m_endArgs);
            }

            // The limit becomes at least the sum of the three callback durations; a larger preset
            // limit is kept.
            m_limitTime = Math.Max(m_limitTime, m_beginTime + m_changeTime + m_endTime);
        }

        /// <summary>
        /// A begin adds the stay time to the limit time; taking it off again first keeps a restart
        /// from adding it twice.
        /// </summary>
        protected void RemoveStayTime()
        {
            if (m_isStayAdded)
            {
                m_limitTime -= m_stayTime;
                m_isStayAdded = false;
            }
        }

        public TAction SetChange(PlayAction call, params object[] args)
        {
            m_changeCall = call;
            m_changeArgs = args;

            return this;
        }

        public override void OnBegin()
        {
            base.OnBegin();
            RemoveStayTime();

            m_v3From = m_Target.transform.position;
            // Uses the limit before the stay time is added, so the hold does not lengthen the
            // distance covered.
            Vector2 v2To = m_Target.position2 + m_v2Velocity * m_limitTime;
            float ground = Helper.GetHeight("ground", v2To.x, v2To.y);
            m_v3To = new Vector3(v2To.x, ground, v2To.y);
            m_isChange = false;
            m_limitTime += m_stayTime;
            m_isStayAdded = true;

            if (m_isFly)
            {
                // The change callback fires 0.23 seconds before the hit time, and the change and
                // end durations are left after the hit.
                m_flyTime = m_limitTime - m_changeTime - m_endTime - 0.23f;
                m_hitTime = m_limitTime - m_changeTime - m_endTime;

                float fGround = Helper.GetHeight("ground", m_v3From.x, m_v3From.z);
                // When the target starts in the air, asin finds how far into the arc its current
                // height already is; the ratio is clamped so Asin stays defined when the height is
                // above the strength.
                float asin = Mathf.Asin(Mathf.Clamp((m_v3From.y - fGround) / m_fStrength, -1f, 1f));
                // Example: a start as high above the ground as the strength gives asin of pi/2, so
                // the float time is half the hit time and the arc begins at its peak.
                m_floatTime = m_hitTime * asin / Mathf.PI;

                // The arc is then measured from the ground under the start; the float time already
                // accounts for the real height.
                m_v3From.y = fGround;
            }
            else
            {
                // On foot the change fires once the begin duration has passed, and only the end
                // duration is left after landing.
                m_flyTime = m_beginTime;
                m_hitTime = m_limitTime - m_endTime;
                m_floatTime = 0;
            }
        }

        public override void OnUpdate(float deltaTime)
        {
            if (isPause == true)
            {
                return;
            }

            float passTime = this.passTime;

            if (!m_isChange && passTime > m_flyTime)
            {
                if (m_changeCall != null)
                {
                    m_changeCall(this, true, m_changeArgs);
                }

                m_isChange = true;
            }

            // Time spent moving, without the hold; the hold sits in the middle of it.
            float moveTime = m_hitTime - m_stayTime;

            // Example with move time 2 and stay 1: positions update from 0 to 1 while rising, are
            // left alone between 1 and 2 as the target hangs at the peak, and update again from 2
            // to 3 while falling.
            if (passTime <= 0.5f * moveTime || passTime >= (0.5f * moveTime + m_stayTime))
            {
                float progress1 = Mathf.Clamp01(passTime / moveTime);
                float progress2 = Mathf.Clamp01((passTime + m_floatTime) / moveTime);
                float progress3 = Mathf.Clamp01((passTime + m_floatTime - m_stayTime) / moveTime);
                // Before the midpoint the float-shifted progress is capped at 0.5, so a mid-air
                // start waits at the peak; after it, the stay time is taken off so the fall
                // resumes from 0.5.
                float progress = (progress1 < 0.5f) ? Mathf.Min(progress2, 0.5f) : progress3;

                Vector3 vNow = Vector3.Lerp(m_v3From, m_v3To, progress);
                // Sine of pi times progress is 0 at both ends and 1 at 0.5, so the full strength
                // is reached at the peak.
                float height = Mathf.Sin(Mathf.PI * progress) * m_fStrength;

                if (m_isFly)
                {
                    float ground = Helper.GetHeight("ground", vNow.x, vNow.z);
                    float minHeight = ground + height;

                    // Taking the higher of the lerped height and the terrain under the point keeps
                    // the arc above rising ground.
                    vNow.y = Math.Max(vNow.y + height, minHeight);
                }
                else
                {
                    vNow.y = vNow.y + height;
                }

                if (m_isMove)
                {
                    m_Target.MoveTo(vNow);
                }

                if (m_isForward)
                {
                    m_Target.Forward(m_v2Velocity.x, m_v2Velocity.y);
                }
            }

            base.OnUpdate(deltaTime);
        }

        public override void OnEnd()
        {
            base.OnEnd();

            if (m_isMove)
            {
                // Sets exactly the landing point, which the last frame's update may have fallen
                // short of.
                m_Target.MoveTo(m_v3To);
            }
        }

        public override TAction Reverse()
        {
            // The stay time is taken back off the limit when it was added, because the new
            // action's begin adds it again.
            TAction action = Create(m_isStayAdded ? m_limitTime - m_stayTime : m_limitTime, m_stayTime, -m_v2Velocity, m_fStrength, m_isFly, m_isForward).SetChange(m_changeCall, m_changeArgs).SetBegin(m_beginCall, m_beginArgs).SetEnd(m_endCall, m_endArgs);
            action.Reset(m_runTime, m_isPause);
            action.CloneEvent(this);

            return action;
        }

        public override TAction Clone()
        {
            TAction action = Create(m_isStayAdded ? m_limitTime - m_stayTime : m_limitTime, m_stayTime, m_v2Velocity, m_fStrength, m_isFly, m_isForward).SetChange(m_changeCall, m_changeArgs).SetBegin(m_beginCall, m_beginArgs).SetEnd(m_endCall, m_endArgs);
            action.Reset(m_runTime, m_isPause);
            action.CloneEvent(this);

            return action;
        }

        public override void Complete()
        {
            if (m_isRise)
            {
                base.Complete();
            }
        }

        public override void ReplaceEnd(PlayAction call, params object[] args)
        {
            m_isRise = false;

            base.ReplaceEnd(call, args);
        }

        /// <summary>
        /// Leaves the position to other code, while the jump still times its callbacks and, if set,
        /// turns the target along the velocity.
        /// </summary>
        public void ForbidMove()
        {
            m_isMove = false;
        }
    }
}
