/*
 * Spawns one configured visual effect as a clone of a loaded template, keeps it hidden until it is
 * played, and runs it for a fixed duration. Init stores the bind parent, owner and config and then
 * calls Initialize; the initialize overrides load the template, clone it, name and parent the
 * clone, collect its particle systems and animations, look up the bind target and pick a faction
 * colour schema. Play starts the timer and shows the clone. The render tick follows the bind
 * target and calls Stop once the timer ends. Stop sets IsStop, which EffectPlayer uses to release
 * and drop the instance.
 */
using System.Collections.Generic;
using UT_Core;
using UT_Utility;
using UnityEngine;

using chameleon.sync.controllers.game.actors.projectile;
using chameleon.sync.controllers.game.actors.role;

using Assets.Target.App.Game.Battle.Configs;
using Assets.Target.App.Game.Modules;
using Assets.Target.Common.Tools;

using static Assets.Plugins.MobaEditor.Scripts.Config.HeroConfig;

namespace chameleon.sync.controllers.game.actors
{
    public class EffectDisplay : BaseDisplay
    {
        private Transform m_displayParent;
        /// <summary>
        /// Transform searched by name for Config.BindTarget; the node found there, not this parent
        /// itself, is what the effect follows.
        /// </summary>
        private Transform m_bindParent;
        private Transform m_BindTarget;
        private LogicRole m_Owner;
        private List<ParticleSystem> m_ParticleSystemArray;
        private List<Animation> m_AnimationArray;

        /// <summary>
        /// Set by Stop so that later render ticks return early; Play clears it again.
        /// </summary>
        private bool m_IsComplete;

        /// <summary>
        /// Timer started by Play with Config.Duration; while it runs, further Play calls are
        /// ignored, and once it ends the render tick calls Stop.
        /// </summary>
        private FiniteTime m_Duration;

        public EffectConfig Config
        {
            get;
            private set;
        }

        /// <summary>
        /// True once Stop has run and false again after Play; EffectPlayer releases and removes
        /// instances that report true.
        /// </summary>
        public bool IsStop
        {
            get;
            private set;
        }

        public void Init(Transform bindParent, LogicRole owner, EffectConfig config)
        {
            m_bindParent = bindParent;
            m_Owner = owner;
            Config = config;
            m_ParticleSystemArray = new List<ParticleSystem>();
            m_AnimationArray = new List<Animation>();
            m_Duration = new FiniteTime();
            Initialize();
        }

        protected override bool OnInitialize()
        {
            base.OnInitialize();

            m_displayParent = Agent.effects.transform;

            // Under the MOBA editor toggle the template comes from the editor manifest, otherwise
            // from Resources; the agent is named after Config.Name and created under the shared
            // effects transform.
            Agent agent = Agent.Create<Agent>(
                DebugToggles.UseMobaEditor ? ManifestType.Editor: ManifestType.Resources,
                Config.AssetBundleName,
                string.Format("effect_asset_{0}", Config.Name),
                m_displayParent.gameObject);

            if (agent == null)
            {
                TDebug.LogError("{0} 资源不存在", Config.AssetBundleName);
                return false;
            }

            // An earlier clone is destroyed first so that re-initialising does not leave a stray
            // object in the scene.
            if (Root != null)
            {
                GameObject.Destroy(Root);
            }
            // The effect works on a copy, and the loader agent is destroyed right after, so
            // nothing below may use agent.
            Root = GameObject.Instantiate(agent.gameObject);

            agent.Destroy();

            return true;
        }

        protected override void OnPostInitialize()
        {
            base.OnPostInitialize();

            string ownerName = "ownerless";

            if(m_Owner != null)
            {
                ownerName = m_Owner.Session.DisplayName;
            }

            // The instance ID keeps names distinct when one owner plays the same effect more than
            // once.
            Root.name = string.Format("Effect_{0}_{1}", ownerName, Root.GetInstanceID());

            // With worldPositionStays false the clone keeps its template's local position,
            // rotation and scale under the effects parent.
            Root.transform.SetParent(m_displayParent, false);

            // The lists are filled once here; Play, Stop and the colour override only touch
            // components found at this point.
            Root.transform.GetComponentsInChildren<ParticleSystem>(m_ParticleSystemArray);
            Root.transform.GetComponentsInChildren<Animation>(m_AnimationArray);

            // An empty BindTarget leaves m_BindTarget null, so neither Play nor the render tick
            // ever moves the effect.
            if (string.IsNullOrEmpty(Config.BindTarget) == false)
            {
                m_BindTarget = EffectHelper.FindChildByName(m_bindParent, Config.BindTarget);
            }

            if (m_Owner != null)
            {
                // InvertColor paints the effect in the opposing faction's colours, e.g. a Red
                // owner's effect gets Blue's schema.
                byte faction = Config.InvertColor ? InvertFaction(m_Owner.Session.Faction) : m_Owner.Session.Faction;

                DisplayColorSchema = Module.FindModule<PaintManagerModule>()?.GetColorSchema(faction);
            }

            // Kept hidden until Play activates it.
            Root.SetActive(false);
        }

        /// <summary>
        /// Swaps Red and Blue; every other value, Neutral included, maps to Neutral.
        /// </summary>
        byte InvertFaction(byte faction)
        {
            switch ((com.chameleon.moba.entitys.Faction)faction)
            {
                case com.chameleon.moba.entitys.Faction.Red:
                    return (byte)com.chameleon.moba.entitys.Faction.Blue;
                case com.chameleon.moba.entitys.Faction.Blue:
                    return (byte)com.chameleon.moba.entitys.Faction.Red;
                default:
                    return (byte)com.chameleon.moba.entitys.Faction.Neutral;
            }
        }

        protected override void OnRelese()
        {
            Config = null;

            // The lists are emptied and dropped before the base release runs.
            if (m_ParticleSystemArray != null)
            {
                m_ParticleSystemArray.Clear();
                m_ParticleSystemArray = null;
            }

            if (m_AnimationArray != null)
            {
                m_AnimationArray.Clear();
                m_AnimationArray = null;
            }

            base.OnRelese();
        }

        public void Play()
        {
            if (IsInitialized == false)
            {
                return;
            }

            // A running timer means the effect is already playing, so a second Play neither
            // restarts nor extends it.
            if (m_Duration.isRunning)
            {
                return;
            }

            IsStop = false;

            m_IsComplete = false;
            m_Duration.Start(Config.Duration, 0, false);

            // Bind snaps only once, at play time: offsets are added in world space, e.g. a target
            // at (1, 0, 2) with PositionOffset (0, 1, 0) puts the effect at (1, 1, 2), and the
            // Euler angles are summed the same way.
            if (m_BindTarget != null && Config.BindType == EffectBindType.Bind)
            {
                Root.transform.position = m_BindTarget.position + Config.PositionOffset;
                Root.transform.eulerAngles = m_BindTarget.eulerAngles + Config.RotateOffset;
            }

            Root.SetActive(true);

            foreach (ParticleSystem particleSystem in m_ParticleSystemArray)
            {
                particleSystem.Play();
            }

            foreach (Animation animation in m_AnimationArray)
            {
                animation.Play();
            }
        }

        /// <summary>
        /// Can be called before the timer ends, as EffectPlayer does for Cover mode and stops by
        /// name; it halts every collected particle system and animation, hides the clone and stops
        /// the timer.
        /// </summary>
        public void Stop()
        {
            if (IsInitialized == false)
            {
                return;
            }
            foreach (ParticleSystem particleSystem in m_ParticleSystemArray)
            {
                particleSystem.Stop();
            }

            foreach (Animation animation in m_AnimationArray)
            {
                animation.Stop();
            }

            Root.SetActive(false);

            m_IsComplete = true;
            m_Duration.Stop();

            IsStop = true;
        }

        protected override void OnTickRenderFrame(float deltaTime)
        {
            base.OnTickRenderFrame(deltaTime);

            if (IsInitialized == false)
            {
                return;
            }

            // Before the first Play the timer is not running, so neither branch below does
            // anything; after Stop this guard skips the tick entirely.
            if (m_IsComplete == true)
            {
                return;
            }

            // BindIgnoreRot follows the target's position every frame but holds the rotation at
            // RotateOffset alone, ignoring how the target turns.
            if (m_Duration.isRunning && m_Duration.isEnd == false && m_BindTarget != null && Config.BindType == EffectBindType.BindIgnoreRot)
            {
                Root.transform.position = m_BindTarget.position + Config.PositionOffset;
                Root.transform.eulerAngles = Config.RotateOffset;
            }

            // Expiry is only detected here, so an effect stops on the first render tick after its
            // duration ends.
            if (m_Duration.isRunning && m_Duration.isEnd)
            {
                Stop();
            }
        }

        protected override void OnChangeDisplayColorSchema(DisplayColorSchema schema)
        {
            base.OnChangeDisplayColorSchema(schema);

            foreach (ParticleSystem particleSystem in m_ParticleSystemArray)
            {
                // Reading renderer.materials gives this renderer its own material instances, so
                // the tint does not change materials shared with other objects.
                Renderer renderer = particleSystem.GetComponent<Renderer>();

                if (renderer != null)
                {
                    foreach (Material material in renderer.materials)
                    {
                        material.color = schema.Effect;
                    }
                }

                // MainModule is a struct that refers back to the particle system, so setting
                // startColor on this local copy still changes the system.
                ParticleSystem.MainModule main = particleSystem.main;

                main.startColor = schema.Effect;
            }

            // Trail renderers are looked up on every schema change rather than cached with the
            // particle systems.
            TrailRenderer[] rendererArray = Root.transform.GetComponentsInChildren<TrailRenderer>();

            foreach (TrailRenderer renderer in rendererArray)
            {
                renderer.startColor = schema.Effect;
                renderer.endColor = schema.Effect;
            }
        }
    }
}
