/*
 * A shake action that computes a fading positional offset for its target. After m_delay, the shake
 * runs for m_time, and the amplitude falls linearly from m_strength to 0. The shake oscillates
 * along one axis or traces a circle in the x-y plane. offset holds only the change since the
 * previous update, so adding each value to a position yields the full displacement.
 */
namespace UT_Action {
    using UT_Core;
    using UnityEngine;

    public class TShake : TAction {
        // 常规参数
        protected byte m_type;
        protected float m_delay;
        protected float m_time = 0.5f;
        protected float m_strength = 0.3f;
        protected float m_rate = 30f;
        private Vector3 m_lastPosition = Vector3.zero;

        // 公有属性
        public Vector3 offset { get; private set; }

        // 构造函数
        public TShake() {
        }

        // 创建方法
        public static TShake Create(byte type, float delay, float time, float strength, float rate) {
            TShake ret = new TShake();
            ret.m_type = type;
            ret.m_delay = delay;
            ret.m_time = time;
            ret.m_strength = strength;
            ret.m_rate = rate;
            // The total duration covers the delay plus the shake time.
            ret.OnCreate(delay + time);
            return ret;
        }

        // 开始方法
        public override void OnBegin() {
            // Cleared so the first offset of a new run is measured from zero.
            m_lastPosition = Vector3.zero;
            base.OnBegin();
        }

        // 更新方法
        public override void OnUpdate(float deltaTime) {
            float passTime = base.passTime;
            // Until the delay has passed, offset is left unchanged.
            if (passTime > m_delay) {
                // Normalized progress: with delay 0.2, time 0.5 and 0.45 passed, t is 0.5, the
                // amplitude is half of m_strength, and the phase is m_rate * 0.5 radians.
                float t = Mathf.Clamp01((passTime - m_delay) / m_time);
                float ft = m_rate * t;
                Vector3 offset;
                if (m_type == 1) {
                    offset = new Vector3(Mathf.Sin(ft), 0.0f, 0.0f) * Mathf.Lerp(m_strength, 0.0f, t);
                }
                else if (m_type == 2) {
                    offset = new Vector3(0.0f, Mathf.Sin(ft), 0.0f) * Mathf.Lerp(m_strength, 0.0f, t);
                }
                else if (m_type == 4) {
                    offset = new Vector3(0.0f, 0.0f, Mathf.Sin(ft)) * Mathf.Lerp(m_strength, 0.0f, t);
                }
                else {
                    offset = new Vector3(Mathf.Sin(ft), Mathf.Cos(ft), 0.0f) * Mathf.Lerp(m_strength, 0.0f, t);
                }
                // Published as the difference from the previous frame's offset.
                this.offset = offset - m_lastPosition;
                m_lastPosition = offset;
            }
        }

        public override TAction Clone() {
            // Rebuilt from the same type, delay, time, strength and rate, then given the run time,
            // pause state and events.
            TAction act = Create(m_type, m_delay, m_time, m_strength, m_rate);
            act.Reset(m_runTime, m_isPause);
            act.CloneEvent(this);
            return act;
        }
    }
}
