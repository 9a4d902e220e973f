/*
 * Moves a target through a list of ground points at a fixed speed by building one TMoveTo per leg
 * and running them as a sequence. With goTo set, the target is first placed on the first point and
 * the legs start from it; otherwise the first leg starts at the target's current position. Begin,
 * update and end are forwarded to the sequence, whose duration becomes the path's limit.
 */
using UnityEngine;
using System.Collections.Generic;
using UT_Core;
using UT_Utility;

namespace UT_Action
{
    public class TPath : TAction
    {
        private TSequence m_sequence;
        protected float m_speed;
        private bool m_goTo;
        protected List<Vector2> m_Vertexs = new List<Vector2>();

        public TPath()
        {
        }

        public TAction[] Lookup
        {
            get
            {
                return m_sequence.Lookup;
            }
        }

        public static TPath Create(float speed, bool goTo, params Vector2[] vertexs)
        {
            // An empty point list gives no path, and the caller gets null.
            if (vertexs.Length == 0)
            {
                return null;
            }

            TPath xPath = new TPath();
            xPath.m_speed = speed;
            xPath.m_goTo = goTo;
            xPath.m_Vertexs.AddRange(vertexs);
            // The limit stays 0 until RunWithTarget sets it from the built sequence.
            xPath.OnCreate(0);

            return xPath;
        }

        public override void RunWithTarget(Agent target)
        {
            m_Target = target;

            int count = m_Vertexs.Count;
            List<TMoveTo> listMoveTo = new List<TMoveTo>();
            Vector2 vFrom;

            if (m_goTo)
            {
                vFrom = m_Vertexs[0];
            }
            else
            {
                vFrom = target.position2;
            }

            for (int i = m_goTo ? 1 : 0; i < count; i++)
            {
                Vector2 vTo = m_Vertexs[i];

                float dis = Vector2.Distance(vFrom, vTo);
                // Leg time is distance over speed; a leg of 10 units at speed 5 takes 2.
                float time = dis / m_speed;

                // Legs with zero time, such as a point repeated, are left out.
                if (time != 0)
                {
                    listMoveTo.Add(TMoveTo.Create(time, vTo, true));
                }

                // The next leg starts from this point even when this leg was skipped.
                vFrom = vTo;
            }

            m_sequence = TSequence.Create(listMoveTo.ToArray());

            // With no usable sequence the path stops itself and logs an error instead of running.
            if (m_sequence == null)
            {
                Stop();
                TDebug.LogError("路径不对!");

                return;
            }

            m_sequence.RunWithTarget(target);
            m_limitTime = m_sequence.duration;
        }

        public override void OnBegin()
        {
            base.OnBegin();

            if (m_sequence != null)
            {
                if (m_goTo)
                {
                    // The first leg was built to start at the first point, so the target is placed
                    // there before the sequence begins.
                    m_Target.MoveTo(m_Vertexs[0]);
                }

                m_sequence.OnBegin();
            }
        }

        public override void OnUpdate(float deltaTime)
        {
            if (m_sequence != null)
            {
                m_sequence.OnUpdate(deltaTime);
            }
        }

        public override void OnEnd()
        {
            if (m_sequence != null)
            {
                m_sequence.OnEnd();
            }

            base.OnEnd();
        }

        public override TAction Reverse()
        {
            return null;
        }

        public override TAction Clone()
        {
            TAction action = Create(m_speed, m_goTo, m_Vertexs.ToArray()).SetBegin(m_beginCall, m_beginArgs).SetEnd(m_endCall, m_endArgs);
            action.Reset(m_runTime, m_isPause);
            action.CloneEvent(this);

            return action;
        }
    }
}
