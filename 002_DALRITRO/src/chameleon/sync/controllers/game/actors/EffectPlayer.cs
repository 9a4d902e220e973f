/*
 * Owns the list of effects playing for one parent transform and owner. Play applies the config's
 * play mode, then creates, initialises and starts a new EffectDisplay; Stop stops effects by
 * config name; the render tick advances live effects and releases those that report IsStop. Init
 * must run before any other call, since it creates the list and the queue.
 */
using System.Collections.Generic;
using UnityEngine;

using chameleon.sync.controllers.game.actors.role;

using static Assets.Plugins.MobaEditor.Scripts.Config.HeroConfig;

namespace chameleon.sync.controllers.game.actors
{
    public class EffectPlayer
    {
        /// <summary>
        /// Also holds stopped effects until the next render tick removes them.
        /// </summary>
        List<EffectDisplay> m_effectList;
        Queue<EffectDisplay> m_removeQueue;

        Transform m_parent;
        LogicRole m_owner;

        public EffectPlayer() { }

        public void Init(Transform parent, LogicRole owner)
        {
            m_parent = parent;
            m_owner = owner;
            m_effectList = new List<EffectDisplay>();
            m_removeQueue = new Queue<EffectDisplay>();
        }

        public void Release()
        {
            if (m_removeQueue != null)
            {
                m_removeQueue.Clear();
                m_removeQueue = null;
            }

            if (m_effectList != null)
            {
                foreach (var effect in m_effectList)
                {
                    effect.Stop();
                    effect.Relese();
                }

                m_effectList.Clear();
                m_effectList = null;
            }

            m_parent = null;
            m_owner = null;
        }

        public void Play(EffectConfig config)
        {
            if (config == null)
            {
                return;
            }

            // Cover stops any effect with the same name before starting a fresh one; Ignore
            // returns without starting if any listed effect shares the name, including a stopped
            // one not yet removed; any other mode starts another copy alongside.
            switch (config.PlayMode)
            {
                case EffectPlayMode.Cover:
                    {
                        Stop(config.Name);
                    }
                    break;
                case EffectPlayMode.Ignore:
                    {
                        foreach (EffectDisplay item in m_effectList)
                        {
                            if (item.Config.Name == config.Name)
                            {
                                return;
                            }
                        }
                    }
                    break;
            }

            // Each call builds a new display, so its template is loaded and cloned again.
            EffectDisplay effect = new EffectDisplay();
            effect.Init(m_parent, m_owner, config);
            effect.Play();

            m_effectList.Add(effect);
        }

        public void Stop(string configName)
        {
            if (string.IsNullOrEmpty(configName))
            {
                return;
            }

            // Every effect with that name is stopped, not just the first; removal waits for the
            // next render tick.
            foreach (var item in m_effectList)
            {
                if (item.Config.Name == configName)
                {
                    item.Stop();
                }
            }
        }

        public void OnTickRenderFrame(float deltaTime)
        {
            // Stopped items are queued rather than removed here, because changing the list inside
            // the foreach would throw. An effect whose timer ends during this tick is removed on
            // the following tick.
            foreach (var item in m_effectList)
            {
                if (item.IsStop == true)
                {
                    m_removeQueue.Enqueue(item);
                    continue;
                }

                item.TickRenderFrame(deltaTime);
            }

            while (m_removeQueue.Count > 0)
            {
                EffectDisplay item = m_removeQueue.Dequeue();

                item.Relese();
                m_effectList.Remove(item);
            }
        }
    }
}
