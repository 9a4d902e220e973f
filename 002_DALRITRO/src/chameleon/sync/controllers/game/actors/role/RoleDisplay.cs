/*
 * Builds and drives the visible model of a role. Init fills a shared table of animator state
 * hashes, stores the owner and hero name and calls Initialize; the overrides look up the hero
 * config, merge its bone, skin and weapon assets into one clone, parent it under the roles
 * transform, and set up the animator, renderers, audio player, effect player and faction colours.
 * Afterwards, property changes move and turn the model and feed animator parameters, AnimState
 * switches animator states, and audio and effects are looked up by name in the hero config with
 * the common config as fallback. The render tick advances audio and effects.
 */
using System.Collections.Generic;
using UT_Core;
using UT_Utility;
using UnityEngine;

using chameleon.sync.controllers.game.actors;

using Assets.Target.App.Game.Battle.Configs;
using Assets.Target.App.Game.Modules;
using Assets.Target.Common.Tools;

namespace chameleon.sync.controllers.game.actors.role
{
    public class RoleDisplay : BaseDisplay
    {
        /// <summary>
        /// Shared by every instance and filled once, on the first Init; maps each state to the hash
        /// of its lower-cased enum name.
        /// </summary>
        static Dictionary<RoleAnimState, int> AnimStateHashDict;

        /// <summary>
        /// Render-side role; its LogicBinding supplies the session used for the ID, name and
        /// faction, and is handed on to the effect player.
        /// </summary>
        private RenderRole m_Owner;
        private string m_HeroName;
        private Assets.Plugins.MobaEditor.Scripts.Config.HeroConfig m_HeroConfig;
        private Transform m_parent;
        private Animator m_Animator;
        private Renderer[] m_RendererArray;
        private AudioPlayer m_AudioPlayer;
        private EffectPlayer m_EffectPlayer;

        /// <summary>
        /// Starts at the enum's default value; the setter only reacts to changes.
        /// </summary>
        private RoleAnimState m_AnimState;

        public void Init(RenderRole owner, string heroName)
        {
            if (AnimStateHashDict == null)
            {
                AnimStateHashDict = new Dictionary<RoleAnimState, int>();

                // Animator states must be named after the lower-cased enum names, e.g.
                // RoleAnimState.Born looks up a state named "born".
                foreach (RoleAnimState state in System.Enum.GetValues(typeof(RoleAnimState)))
                {
                    string name = state.ToString().ToLower();
                    int hashcode = Animator.StringToHash(name);
                    AnimStateHashDict[state] = hashcode;
                }
            }

            m_Owner = owner;
            m_HeroName = heroName;
            Initialize();
        }

        protected override bool OnInitialize()
        {
            base.OnInitialize();

            m_parent = Agent.roles.transform;

            // Without an owner the token value names the loader agents; with one, the session ID
            // cast to int is used.
            long tokenID = Token<RoleDisplay>.Vaule;

            if (m_Owner != null)
            {
                tokenID = (int)m_Owner.LogicBinding.Session.ID;
            }

            m_HeroConfig = HeroConfigManager.Instance.GetConfigByName(m_HeroName);

            if (m_HeroConfig == null)
            {
                return false;
            }

            string boneAssetBundleName = string.Empty;
            string skinAssetBundleName = string.Empty;
            string weaponAssetBundleName = string.Empty;

            // Only the "Default" model entry is used; without it the three bundle names stay
            // empty.
            if (m_HeroConfig.ModelDict.TryGetValue("Default", out Assets.Plugins.MobaEditor.Scripts.Config.HeroConfig.ModelConfig model))
            {
                boneAssetBundleName = model.BoneAssetBundleName;
                skinAssetBundleName = model.SkinAssetBundleName;
                weaponAssetBundleName = model.WeaponAssetBundleName;
            }

            // Bone, skin and weapon are loaded in turn under the roles transform, each named with
            // the token ID; if any one is missing, initialisation fails.
            Agent boneAgent = Agent.Create<Agent>(
                DebugToggles.UseMobaEditor ? ManifestType.Editor : ManifestType.AssetBundle,
                boneAssetBundleName,
                string.Format("bone_asset_{0}", tokenID),
                m_parent.gameObject);
            if (boneAgent == null)
            {
                return false;
            }

            Agent skinAgent = Agent.Create<Agent>(
                DebugToggles.UseMobaEditor ? ManifestType.Editor : ManifestType.AssetBundle,
                skinAssetBundleName,
                string.Format("skin_asset_{0}", tokenID),
                m_parent.gameObject);
            if (skinAgent == null)
            {
                return false;
            }

            Agent weaponAgent = Agent.Create<Agent>(
                DebugToggles.UseMobaEditor ? ManifestType.Editor : ManifestType.AssetBundle,
                weaponAssetBundleName,
                string.Format("weapon_asset_{0}", tokenID),
                m_parent.gameObject);
            if (weaponAgent == null)
            {
                return false;
            }

            // Skin and weapon are merged into the bone agent, so the single clone below carries
            // all three parts.
            boneAgent.Blend(skinAgent.gameObject);
            boneAgent.Blend(weaponAgent.gameObject);

            if (Root != null)
            {
                GameObject.Destroy(Root);
            }
            // The clone is independent of the loaders, which are all destroyed next; an older
            // clone is destroyed first.
            Root = GameObject.Instantiate(boneAgent.gameObject);

            boneAgent.Destroy();
            skinAgent.Destroy();
            weaponAgent.Destroy();

            return true;
        }

        protected override void OnPostInitialize()
        {
            base.OnPostInitialize();

            string ownerName = "Actor";

            if (m_Owner != null)
            {
                ownerName = m_Owner.LogicBinding.Session.DisplayName;
            }

            Root.name = string.Format("Role_{0}_{1}", ownerName, Root.GetInstanceID());

            Root.transform.SetParent(m_parent, false);

            SetLayer("role");

            // Transform.Find with a plain name only looks at direct children, so "body" must sit
            // right under the root; the animator and audio player are taken from it.
            Transform body = Root.transform.Find("body");

            if (body == null)
            {
                TDebug.LogError("body Transform of the role {0} could not be found", ownerName);
            }

            m_Animator = body.GetComponent<Animator>();
            m_RendererArray = Root.transform.GetComponentsInChildren<Renderer>();
            m_AudioPlayer = new AudioPlayer(body.gameObject, m_Owner);
            m_EffectPlayer = new EffectPlayer();
            // Effects are parented to the model root so they move with it; the effect player gets
            // the logic-side role, or null without an owner.
            m_EffectPlayer.Init(Root.transform, m_Owner != null ? m_Owner.LogicBinding : null);

            if (m_Owner != null)
            {
                this.DisplayColorSchema = Module.FindModule<PaintManagerModule>()?.GetColorSchema(m_Owner.LogicBinding.Session.Faction);
            }
        }

        protected override void OnRelese()
        {
            m_Animator = null;
            m_RendererArray = null;
            if (m_AudioPlayer != null)
            {
                m_AudioPlayer.Release();
                m_AudioPlayer = null;
            }
            if (m_EffectPlayer != null)
            {
                m_EffectPlayer.Release();
                m_EffectPlayer = null;
            }
            base.OnRelese();
        }

        void EnabledRenderer(bool enabled)
        {
            if (m_RendererArray != null)
            {
                foreach (Renderer item in m_RendererArray)
                {
                    item.enabled = enabled;
                }
            }
        }

        /// <summary>
        /// Assigning the current value is a no-op, so the same state is not replayed each frame.
        /// </summary>
        public RoleAnimState AnimState
        {
            get
            {
                return m_AnimState;
            }
            set
            {
                if (m_AnimState == value)
                {
                    return;
                }

                m_AnimState = value;
                OnChangeAnimState(m_AnimState);
            }
        }

        /// <summary>
        /// Only layer 0 is checked. If the animator has a state for the value it is played and the
        /// Born/Death renderer switch is skipped, e.g. Death hides the renderers only when the
        /// controller has no "death" state.
        /// </summary>
        void OnChangeAnimState(RoleAnimState state)
        {
            int animLayerIndex = 0;

            if (AnimStateHashDict != null)
            {
                int hashCode = AnimStateHashDict[state];

                if(m_Animator.HasState(animLayerIndex, hashCode))
                {
                    m_Animator.Play(hashCode);
                    return;
                }
            }

            switch (state)
            {
                case RoleAnimState.Born:
                    EnabledRenderer(true);
                    break;
                case RoleAnimState.Death:
                    EnabledRenderer(false);
                    break;
            }
        }

        public void PlayAudio(string audioName)
        {
            if (string.IsNullOrEmpty(audioName))
            {
                return;
            }

            Assets.Plugins.MobaEditor.Scripts.Config.HeroConfig.AudioConfig audioConfig = null;

            // Hero-specific audio takes precedence; names missing there are tried in the common
            // config.
            if (m_HeroConfig.AudioDict.TryGetValue(audioName, out audioConfig) == false)
            {
                HeroConfigManager.Instance.GetCommonConfig().AudioDict.TryGetValue(audioName, out audioConfig);
            }

            m_AudioPlayer.Play(audioConfig);
        }

        public void StopAudio(string audioName)
        {
            m_AudioPlayer.Stop(audioName);
        }

        public void PlayEffect(List<string> effectList)
        {
            if (effectList == null)
            {
                return;
            }

            foreach (string effectName in effectList)
            {
                if (string.IsNullOrEmpty(effectName))
                {
                    continue;
                }

                Assets.Plugins.MobaEditor.Scripts.Config.HeroConfig.EffectConfig effectConfig = null;

                // A name found in neither dictionary leaves effectConfig null, which
                // EffectPlayer.Play ignores.
                if (m_HeroConfig.EffectDict.TryGetValue(effectName, out effectConfig) == false)
                {
                    HeroConfigManager.Instance.GetCommonConfig().EffectDict.TryGetValue(effectName, out effectConfig);
                }

                m_EffectPlayer.Play(effectConfig);
            }
        }

        public void StopEffect(string effectName)
        {
            // Stops every running effect with that config name.
            m_EffectPlayer.Stop(effectName);
        }

        protected override void OnTickRenderFrame(float deltaTime)
        {
            base.OnTickRenderFrame(deltaTime);

            if (m_AudioPlayer != null)
            {
                m_AudioPlayer.OnTickRenderFrame(deltaTime);
            }

            if (m_EffectPlayer != null)
            {
                m_EffectPlayer.OnTickRenderFrame(deltaTime);
            }
        }

        // Default Anim State Parameters
        void SetAnimStateParamters_MoveActived()
        {
            // Passes MoveActived to the animator's Moving bool.
            m_Animator.SetBool("Moving", MoveActived);
        }

        /// <summary>
        /// Compares move and face directions on the ground plane: dot is the cosine of the angle
        /// between them (1 same, 0 perpendicular, -1 opposite) and cross.y gives the side, e.g.
        /// move (1, 0) with face (0, 1) gives dot 0 and cross.y -1. A zero vector normalises to
        /// zero, which gives dot 0.
        /// </summary>
        void SetAnimStateParamters_Forward()
        {
            Vector3 moveForward = new Vector3(MoveForward.x, 0, MoveForward.y);
            Vector3 faceForward = new Vector3(FaceForward.x, 0, FaceForward.y);

            moveForward.Normalize();
            faceForward.Normalize();

            float dot = Vector3.Dot(moveForward, faceForward);
            Vector3 cross = Vector3.Cross(moveForward, faceForward);

            m_Animator.SetFloat("ForwardDot", dot);
            m_Animator.SetFloat("ForwardCross", cross.y);
        }

        protected override void OnPropertyChanged(PropertyType flag)
        {
            base.OnPropertyChanged(flag);

            // 处理基础数据
            if ((flag & PropertyType.Position) != 0)
            {
                Root.transform.position = Position;
            }

            // 处理动画状态机参数
            if ((flag & PropertyType.MoveActived) != 0)
            {
                SetAnimStateParamters_MoveActived();
            }

            // When both directions change in one update the face direction wins; when only the
            // move direction changes the model turns to it; when neither changes the rotation
            // stays as it is.
            bool moveForwardChanged = (flag & PropertyType.MoveForward) != 0;
            bool faceForwardChanged = (flag & PropertyType.FaceForward) != 0;

            if(moveForwardChanged && faceForwardChanged == false)
            {
                Root.transform.forward = new Vector3(MoveForward.x, 0, MoveForward.y);
            }
            else if((moveForwardChanged == false && faceForwardChanged == true) ||
                (moveForwardChanged == true && faceForwardChanged == true))
            {
                Root.transform.forward = new Vector3(FaceForward.x, 0, FaceForward.y);
            }

            // Animator forward parameters are recomputed whenever either direction changed.
            if(moveForwardChanged || faceForwardChanged)
            {
                SetAnimStateParamters_Forward();
            }
        }

        protected override void OnChangeDisplayColorSchema(DisplayColorSchema schema)
        {
            base.OnChangeDisplayColorSchema(schema);

            // Each material instance gets the schema's red, green and blue mask colours through
            // its _Color_R, _Color_G and _Color_B properties.
            foreach (var renderer in m_RendererArray)
            {
                foreach (Material material in renderer.materials)
                {
                    material.SetColor("_Color_R", schema.RedMask);
                    material.SetColor("_Color_G", schema.GreenMask);
                    material.SetColor("_Color_B", schema.BlueMask);
                }
            }
        }
    }
}
