/*
 * Moves a target along a Hermite curve over the action's time, between two fractions of the
 * curve's total arc length. Create prepares the curve and measures its length once. Begin, update
 * and end then turn a fraction into an arc length, the arc length into a curve parameter, and
 * place and turn the target at that point.
 */
using UnityEngine;
using UT_Core;
using UT_Utility;

namespace UT_Action
{
    public class TCurve : TAction
    {
        private Hermite m_hermite;
        /// <summary>
        /// Arc length from section 0 to the last section; every fraction passed to Refresh is
        /// multiplied by it.
        /// </summary>
        private float m_length;
        private bool m_satellite;
        private float m_from;
        private float m_to;

        public TCurve()
        {
        }

        public static TCurve Create(float limitTime, Hermite hermite, bool close, bool satellite, float from, float to)
        {
            TCurve xCurve = new TCurve();

            hermite.Smooth();
            hermite.Build(close);

            xCurve.m_hermite = hermite;
            xCurve.m_length = hermite.GetLegth(0, hermite.section);
            xCurve.m_satellite = satellite;
            // Both ends are clamped to 0..1, so 1 stands for the full measured length.
            xCurve.m_from = Mathf.Clamp01(from);
            xCurve.m_to = Mathf.Clamp01(to);
            xCurve.OnCreate(limitTime);

            return xCurve;
        }

        public override void OnBegin()
        {
            base.OnBegin();

            Refresh(m_from);
        }

        public override void OnUpdate(float deltaTime)
        {
            float t = progress;
            // Linear blend of the two fractions; with from 0.2, to 0.8 and progress 0.5, k is 0.5.
            float k = (1 - t) * m_from + t * m_to;

            Refresh(k);
        }

        public override void OnEnd()
        {
            base.OnEnd();

            Refresh(m_to);
        }

        public override TAction Reverse()
        {
            return null;
        }

        public override TAction Clone()
        {
            TAction action = Create(m_limitTime, m_hermite, m_hermite.isClose, m_satellite, m_from, m_to).SetBegin(m_beginCall, m_beginArgs).SetEnd(m_endCall, m_endArgs);
            action.Reset(m_runTime, m_isPause);
            action.CloneEvent(this);

            return action;
        }

        private void Refresh(float k)
        {
            // Finds the curve parameter at that distance along the curve, so equal steps in k
            // cover equal lengths.
            float u = m_hermite.GetTargetU(0, k * m_length);
            Hermite.Item item = m_hermite.GetValue(u);

            m_Target.MoveTo(item.point);

            if (m_satellite)
            {
                Vector3 forward = item.tangent;
                forward.y += 1;
                // Adding 1 to y only adds Cross(up, tangent), since the tangent crossed with
                // itself is zero; a tangent along +z gives +x, so the target faces level and
                // sideways to its travel.
                Vector3 vRight = Vector3.Cross(forward, item.tangent);
                m_Target.Forward(vRight);
            }
            else
            {
                m_Target.Forward(item.tangent);
            }
        }
    }
}
