/*
 * Wraps a loaded effect asset as an agent whose playback is driven by an EffectBind component
 * found under its "body" child. Create reuses an agent with a matching name or loads a new one
 * under the shared effects parent, then stores the target transform that Play later passes to the
 * bind. Each update polls the bind: once it reports the end, Stop stops the bind and destroys the
 * agent; otherwise the bind is refreshed. Delay and duration read through to the bind and return
 * zero when no bind was found.
 */
using UnityEngine;
using UT_Config;
using UT_Utility;

namespace UT_Core
{
    public class Effect : Agent
    {
        protected Transform m_target;
        protected EffectBind m_effectBind;

        public float delay
        {
            get
            {
                if (m_effectBind == null)
                    return 0f;
                return m_effectBind.delay;
            }
        }

        public float duration
        {
            get
            {
                if (m_effectBind == null)
                    return 0f;
                return m_effectBind.duration;
            }
        }

        /// <summary>
        /// With unique set, the name is built only from the token name and bundle path, so a second
        /// call with the same path finds and reuses the first agent. Otherwise
        /// Token&lt;Effect&gt;.Vaule is added as a third part of the name. Either way the target is
        /// overwritten on the returned effect.
        /// </summary>
        public static Effect Create(string bundlePath, Transform target, bool unique)
        {
            string name;
            if (unique)
                name = string.Format("{0}_{1}", Token<Effect>.Name, bundlePath);
            else
                name = string.Format("{0}_{1}_{2}", Token<Effect>.Name, bundlePath, Token<Effect>.Vaule);

            Effect effect = FindAgent(name) as Effect;
            if (effect == null)
            {
                effect = new Effect();
                effect.LoadAgent(ManifestType.effect, bundlePath, name, effects.gameObject, true, 5, 10f);
            }

            effect.m_target = target;
            return effect;
        }

        /// <summary>
        /// The bind is looked up and the layer set before the agent is hidden, so a new effect
        /// stays invisible until Play calls Show.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            m_effectBind = GetComponent<EffectBind>("body");
            SetLayer("effect");

            Hide();
        }

        protected override void OnUpdate(float deltaTime)
        {
            if (gameObject != null && m_effectBind != null)
            {
                if (m_effectBind.isEnd)
                    Stop();
                else
                    m_effectBind.Refesh();
            }
        }

        /// <summary>
        /// Builds the same two-part name that Create uses with unique set, with the id's text in
        /// place of the bundle path.
        /// </summary>
        public static new Effect Find(int id)
        {
            var name = string.Format("{0}_{1}", Token<Effect>.Name, id);
            return FindAgent(name) as Effect;
        }

        protected override void OnSetColor(Color color)
        {
            if (m_effectBind != null)
            {
                m_effectBind.SetColor(color);
            }

            base.OnSetColor(color);
        }

        public void Play()
        {
            if (gameObject != null)
            {
                if (m_effectBind != null)
                {
                    Show();

                    m_effectBind.Play(m_target);
                }
                else
                    TDebug.LogError("【{0}】不存在特效绑定脚本", name);
            }
        }

        /// <summary>
        /// base.Stop runs even when the game object is gone or has no bind, so the agent's own stop
        /// handling is never skipped.
        /// </summary>
        public override void Stop()
        {
            if (gameObject != null)
            {
                if (m_effectBind != null)
                {
                    m_effectBind.Stop();

                    Destroy();
                }
                else
                    TDebug.LogError("【{0}】不存在特效绑定脚本", name);
            }

            base.Stop();
        }
    }
}
