/*
 * Jumps a target to a fixed ground point at a given speed. Begin works out the time limit and
 * velocity TJumpBy needs, then lets TJumpBy run the arc. The from and to properties give the start
 * and landing points in the ground plane.
 */
using UnityEngine;
using UT_Core;
using UT_Utility;

namespace UT_Action
{
    public class TJumpTo : TJumpBy
    {
        private float m_speed;

        public TJumpTo()
        {
        }

        public static TJumpTo Create(float speed, float stayTime, Vector2 v2To, float height, bool isFly, bool isForward)
        {
            TJumpTo xJumpTo = new TJumpTo();

            // 终点
            float ground = Helper.GetHeight("ground", v2To.x, v2To.y);
            xJumpTo.m_v3To = new Vector3(v2To.x, ground, v2To.y);
            xJumpTo.m_fStrength = height;
            xJumpTo.m_speed = speed;
            xJumpTo.m_stayTime = stayTime;
            xJumpTo.m_isFly = isFly;
            xJumpTo.m_isForward = isForward;
            // The limit starts at 0 and is raised at begin from distance and speed, or earlier
            // from callback durations in RunWithTarget.
            xJumpTo.OnCreate(0);

            return xJumpTo;
        }

        public Vector2 from
        {
            get
            {
                return new Vector2(m_v3From.x, m_v3From.z);
            }
        }

        public Vector2 to
        {
            get
            {
                return new Vector2(m_v3To.x, m_v3To.z);
            }
        }

        public float speed
        {
            get
            {
                return m_speed;
            }
        }

        public override void OnBegin()
        {
            // Takes off any stay time from an earlier begin, so the max below compares against the
            // limit without it.
            RemoveStayTime();
            m_v3From = m_Target.transform.position;
            Vector2 v2From = m_Target.position2;
            Vector2 v2To = new Vector2(m_v3To.x, m_v3To.z);
            float distance = Vector2.Distance(v2From, v2To);

            if (distance == 0)
            {
                // A jump in place would take no time, so twice the height stands in as the
                // distance.
                distance = m_fStrength * 2;
            }

            if (m_speed == 0)
            {
                m_limitTime = 0;
            }
            else
            {
                // Example: from (0,0) to (6,8) at speed 5 gives distance 10 and a limit of 2,
                // unless the callbacks need longer.
                m_limitTime = Mathf.Max(m_limitTime, distance / m_speed);
            }

            if (m_limitTime == 0)
            {
                m_v2Velocity = Vector2.zero;
            }
            else
            {
                // In that example the velocity is (3,4), so TJumpBy's start plus velocity times
                // limit lands on the chosen point.
                m_v2Velocity = (v2To - v2From) / m_limitTime;
            }

            // The base runs last so it uses the velocity found here; it adds the stay time once.
            base.OnBegin();
        }

        public override TAction Reverse()
        {
            TDebug.LogError("JumpTo不支持反向操作!");

            return null;
        }

        public override TAction Clone()
        {
            Vector2 v2To = new Vector2(m_v3To.x, m_v3To.z);
            TAction action = Create(m_speed, m_stayTime, v2To, m_fStrength, m_isFly, m_isForward).SetChange(m_changeCall, m_changeArgs).SetBegin(m_beginCall, m_beginArgs).SetEnd(m_endCall, m_endArgs);
            action.Reset(m_runTime, m_isPause);
            action.CloneEvent(this);

            return action;
        }
    }
}
