/*
 * A timed action that scales the target from its local scale at start to a fixed scale. The float
 * overloads funnel into one Create; OnBegin captures the start scale and computes the
 * per-unit-time step before handing over to TScaleBy.
 */
namespace UT_Action {
    using UT_Core;
    using UT_Utility;
    using UnityEngine;

    public class TScaleTo : TScaleBy {
        // 构造函数
        public TScaleTo() {
        }

        // 创建方法
        public static TScaleTo Create(float limitTime, Vector3 to) {
            // The Vector3 and uniform overloads both pass their values on to the three-component
            // Create.
            return Create(limitTime, to.x, to.y, to.z);
        }

        public static TScaleTo Create(float limitTime, float s) {
            return Create(limitTime, s, s, s);
        }

        public static TScaleTo Create(float limitTime, float sX, float sY, float sZ) {
            TScaleTo ret = new TScaleTo();
            ret.m_v3To = new Vector3(sX, sY, sZ);
            ret.OnCreate(limitTime);
            return ret;
        }

        // 开始方法
        public override void OnBegin() {
            // The start is read when the action begins, so the scale reached earlier is the
            // starting point.
            m_v3From = m_Target.gameObject.transform.localScale;
            // Scale change per unit of time: from (1,1,1) to (2,2,2) over 0.5 gives a step of
            // (2,2,2).
            m_v3Step = (m_v3To - m_v3From) / m_limitTime;
            base.OnBegin();
        }

        // 重置方法
        public override TAction Reverse() {
            // An absolute target has no reverse, so this logs an error and returns null.
            TDebug.LogError("ScaleTo不支持反向操作!");
            return null;
        }

        public override TAction Clone() {
            // The copy keeps the target scale, the time, the begin and end callbacks, the run time
            // and the pause state.
            TAction act = Create(m_limitTime, m_v3To.x, m_v3To.y, m_v3To.z).SetBegin(m_beginCall, m_beginArgs).SetEnd(m_endCall, m_endArgs);
            act.Reset(m_runTime, m_isPause);
            act.CloneEvent(this);
            return act;
        }
    }
}
