/*
 * Plays the child particle systems and animations after a delay and for a set duration, optionally
 * moving the effect with a bone of a target. Play resets the state, starts the delay timer, and
 * either places the effect once at the target or looks up the bone. The caller must then call
 * Refesh repeatedly, since nothing here runs it each frame. Refesh starts the children once the
 * delay ends, follows the bone while the duration runs, and marks the effect complete at the end.
 * Stop ends it early.
 */
using System;
using UnityEngine;

namespace UT_Core
{
    public class EffectBind : MonoBehaviour
    {
        public BindType bindType = BindType.alone;
        public string boneName = string.Empty;
        public Transform bone = null;
        public Vector3 positionOffset = Vector3.zero;
        public Vector3 rotateOffset = Vector3.zero;
        public bool applyTerrain = false;
        public float heightOffset = 0f;
        public float trackSpeed;
        public float delay = 0f;
        public float duration = 0f;

        private FiniteTime m_delay = new FiniteTime();
        private FiniteTime m_duration = new FiniteTime();
        private ParticleSystem[] m_particleSystems;
        private Animation[] m_animations;
        private bool m_isComplete;

        public bool isEnd
        {
            get
            {
                // Both isRunning and isEnd must hold, so this stays false while the effect is
                // still in its delay.
                return m_duration.isRunning && m_duration.isEnd;
            }
        }

        private void Awake()
        {
            // Children are collected once, so particle systems or animations added later are
            // neither played nor stopped.
            m_particleSystems = GetComponentsInChildren<ParticleSystem>();
            m_animations = GetComponentsInChildren<Animation>();
        }

        public void Play(Transform target)
        {
            m_isComplete = false;
            m_delay.Start(delay, 0, false);

            if (target != null)
            {
                // An alone effect is placed once, with the offsets added to the target's position
                // and Euler angles, and does not move afterwards; other bind types look up the
                // bone, and Refesh positions them.
                if (bindType == BindType.alone)
                {
                    transform.position = target.position + positionOffset;
                    transform.eulerAngles = target.eulerAngles + rotateOffset;
                }
                else
                {
                    bone = GetChildByName(target, boneName);
                }
            }
        }

        public void SetColor(Color color)
        {
            foreach(var ps in m_particleSystems)
            {
                var renderer = ps.GetComponent<Renderer>();
                if(renderer != null)
                {
                    // Reading renderer.material gives this renderer its own material instance, so
                    // the tint does not spread to other renderers sharing the asset.
                    renderer.material.color = color;
                }
                var main = ps.main;
                main.startColor = color;
            }
            // Trail renderers are looked up on every call, unlike the particle systems cached in
            // Awake.
            var trailRenderers = GetComponentsInChildren<TrailRenderer>();
            foreach(var tr in trailRenderers)
            {
                tr.startColor = color;
                tr.endColor = color;
            }
        }

        public void Stop()
        {
            if (m_particleSystems != null)
            {
                foreach (ParticleSystem ps in m_particleSystems)
                {
                    ps.Stop();
                }
            }
            if (m_animations != null)
            {
                foreach (Animation anim in m_animations)
                {
                    anim.Stop();
                }
            }
            m_duration.Stop();
            // Marking the effect complete makes every later Refesh return at once until Play runs
            // again.
            m_isComplete = true;
        }

        public void Refesh()
        {
            if(m_isComplete)
            {
                return;
            }
            // The complete flag set here makes later calls return at the top, so the start branch
            // below cannot run a second time for the same Play.
            if(this.isEnd)
            {
                m_duration.Stop();
                m_isComplete = true;
                return;
            }
            if (m_delay.isEnd && !m_duration.isRunning)
            {
                m_duration.Start(duration, 0, false);
                foreach (ParticleSystem ps in m_particleSystems)
                {
                    ps.Play();
                }
                foreach (Animation anim in m_animations)
                {
                    anim.Play();
                }
            }
            // Only follow binds copy the bone's position and Euler angles plus the offsets on each
            // call; other non-alone types only log.
            if (m_duration.isRunning && !m_duration.isEnd && bindType != BindType.alone)
            {
                if (bindType == BindType.follow)
                {
                    if (bone != null)
                    {
                        transform.position = bone.position + positionOffset;
                        transform.eulerAngles = bone.eulerAngles + rotateOffset;
                    }
                }
                else
                {
                    Debug.Log("<color=#ff0000>跟踪尚未支持,马上支持...</color>");
                }
            }
        }

        /// <summary>
        /// 遍历该节点下所有子节点关键字查找子节点
        /// </summary>
        private Transform GetChildByName(Transform root, string name)
        {
            // Depth-first search that checks a node before its children, ignores case through
            // ToLower, and returns the first match.
            if (root == null)
            {
                return null;
            }
            //名字相同立马返回
            if (root.name.ToLower() == name.ToLower())
            {
                return root;
            }
            foreach (Transform child in root)
            {
                Transform obj = GetChildByName(child, name);
                if (obj != null)
                {
                    return obj;
                }
            }
            return null;
        }

    }
}
