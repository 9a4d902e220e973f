/*
 * Plays named animation states on a child Animator and drives an optional EffectBind attached to
 * the node registered under the same name. GetAnimation, run from Awake, collects the controller's
 * clips by name and creates an empty node slot for each. The indexer assigns a node and records
 * the EffectBind found under it. Play switches the Animator and starts that name's bind, and
 * Update then refreshes it until it reports the end.
 */
using System.Collections.Generic;
using UnityEngine;
using UT_Core;

namespace UT_Utility
{
    public class EffectPlay : MonoBehaviour
    {
        public Dictionary<string, AnimationClip> animationClips = new Dictionary<string, AnimationClip>();
        private Dictionary<string, Transform> m_effectNodes = new Dictionary<string, Transform>();
        public Animator animator;
        public Transform this[string name]
        {
            get
            {
                // Throws KeyNotFoundException for a name that was never collected or assigned.
                return m_effectNodes[name];
            }
            set
            {
                if (value == null)
                {
                    m_effectBinds.Remove(name);
                }
                else
                {
                    // GetComponentInChildren also checks the node itself; clearing the node or
                    // finding no bind removes any earlier bind for this name.
                    var bind = value.GetComponentInChildren<EffectBind>();
                    if (bind == null)
                    {
                        m_effectBinds.Remove(name);
                    }
                    else
                    {
                        m_effectBinds[name] = bind;
                    }
                }
                m_effectNodes[name] = value;
            }
        }
        public void Awake()
        {
            GetAnimation();
        }
        private void Update()
        {
            if (m_effectBind != null && !m_effectBind.isEnd)
            {
                m_effectBind.Refesh();
            }
        }
        public void GetAnimation()
        {
            animationClips.Clear();
            m_effectNodes.Clear();
            animator = this.gameObject.GetComponentInChildren<Animator>(true);
            if (animator != null && animator.runtimeAnimatorController != null)
            {
                var list = animator.runtimeAnimatorController.animationClips;
                for (int i = 0, length = list.Length; i < length; i++)
                {
                    var clip = list[i];
                    string name = clip.name;
                    if (!animationClips.ContainsKey(name))
                    {
                        animationClips.Add(name, clip);
                        m_effectNodes.Add(name, null);
                    }
                }
            }
        }
        private EffectBind m_effectBind;
        private Dictionary<string, EffectBind> m_effectBinds = new Dictionary<string, EffectBind>();
        public void Play(string name)
        {
            if (animator != null)
            {
                // Zero transition time on layer 0 from normalized time 0 jumps straight to the
                // start of the state.
                animator.CrossFade(name, 0, 0, 0);
                // When no bind is registered, the out argument sets m_effectBind to null, so
                // Update stops refreshing the bind played before.
                if (m_effectBinds.TryGetValue(name, out m_effectBind))
                {
                    m_effectBind.Play(transform);
                }
            }
        }

        public void Stop(string name)
        {
            if (animator != null)
            {
            }
        }
    }

}
