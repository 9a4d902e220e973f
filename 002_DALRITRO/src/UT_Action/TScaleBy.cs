/*
 * Grows or shrinks a target's local scale at a constant rate per second on each axis, so the total
 * change is step times limit. Updates apply only the change since the last progress, letting other
 * scale changes in the same frame combine. OnEnd adds the remainder, and Reset jumps to the
 * interpolated scale.
 */
using UnityEngine;
using UT_Core;
using UT_Utility;

namespace UT_Action
{
    public class TScaleBy : TAction
    {
        protected Vector3 m_v3From;
        protected Vector3 m_v3To;
        protected Vector3 m_v3Step;
        private float m_lastProgress;

        public TScaleBy()
        {
        }

        public static TScaleBy Create(float limitTime, Vector3 step)
        {
            return Create(limitTime, step.x, step.y, step.z);
        }

        public static TScaleBy Create(float limitTime, float step)
        {
            // A single value scales all three axes at the same rate.
            return Create(limitTime, step, step, step);
        }

        public static TScaleBy Create(float limitTime, float stepX, float stepY, float stepZ)
        {
            TScaleBy xScaleBy = new TScaleBy();
            xScaleBy.m_v3Step = new Vector3(stepX, stepY, stepZ);
            xScaleBy.OnCreate(limitTime);

            return xScaleBy;
        }

        public override void OnBegin()
        {
            base.OnBegin();

            m_v3From = m_Target.gameObject.transform.localScale;
            // Example: a scale of 1 with step 0.5 and limit 2 ends at 2.
            m_v3To = m_v3From + m_v3Step * m_limitTime;
            m_lastProgress = 0.0f;
        }

        public override void OnUpdate(float deltaTime)
        {
            float progress = this.progress;

            // With that example, progress going from 0.25 to 0.5 adds 0.25 to each axis.
            m_Target.ScaleBy(m_v3Step * m_limitTime * (progress - m_lastProgress));
            m_lastProgress = progress;
        }

        public override void OnEnd()
        {
            base.OnEnd();

            // Adds the part not yet applied, so the total change is step times limit even if the
            // last update fell short.
            m_Target.ScaleBy(m_v3Step * m_limitTime * (1 - m_lastProgress));
            m_lastProgress = 1.0f;
        }

        public override void Reset(float runTime, bool isPause)
        {
            base.Reset(runTime, isPause);

            if (isActive == true)
            {
                // Reset sets the scale absolutely, and syncing the last progress lets later
                // updates continue from here.
                m_Target.ScaleTo(Vector3.Lerp(m_v3From, m_v3To, this.progress));
                m_lastProgress = this.progress;
            }
        }

        public override TAction Reverse()
        {
            // Each axis is negated, so the reverse undoes the same total change over the same
            // limit.
            TAction action = Create(m_limitTime, -m_v3Step.x, -m_v3Step.y, -m_v3Step.z).SetBegin(m_beginCall, m_beginArgs).SetEnd(m_endCall, m_endArgs);
            action.Reset(m_runTime, m_isPause);
            action.CloneEvent(this);

            return action;
        }

        public override TAction Clone()
        {
            TAction action = Create(m_limitTime, m_v3Step.x, m_v3Step.y, m_v3Step.z).SetBegin(m_beginCall, m_beginArgs).SetEnd(m_endCall, m_endArgs);
            action.Reset(m_runTime, m_isPause);
            action.CloneEvent(this);

            return action;
        }
    }
}
