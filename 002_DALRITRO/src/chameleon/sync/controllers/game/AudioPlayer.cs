/*
 * Plays sounds by adding a new AudioSource component to a host GameObject on each Play call and
 * filing it under the config's name, so that Stop can destroy every source started under that name
 * and Release can destroy them all. Clips come from the shared AudioClipCache. The static
 * MinDistanceFactor is shared by all players. Only a player whose owner's session has the Self
 * flag updates it each render frame, and every later Play uses it as the new source's minimum
 * distance. BGMPlayer is a singleton that wraps one such player on a persistent GameObject with no
 * owner.
 */
using Assets.Plugins.MobaEditor.Scripts.Config;
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.Sync.Data;
using System.Collections.Generic;
using UnityEngine;

namespace chameleon.sync.controllers.game
{
    public class AudioPlayer
    {
        /// <summary>
        /// Distance from the local hero to the main camera; it stays at the float default of 0
        /// until a Self owner ticks.
        /// </summary>
        public static float MinDistanceFactor { get; private set; }
        private GameObject m_gameObject;
        private RenderRole m_owner;
        private Dictionary<string, List<AudioSource>> m_playDict;
        public AudioPlayer(GameObject go,RenderRole owner)
        {
            m_gameObject = go;
            m_owner = owner;
            m_playDict = new Dictionary<string, List<AudioSource>>();
        }
        public void Release()
        {
            if (m_playDict != null)
            {
                foreach (var kv in m_playDict)
                {
                    foreach (var source in kv.Value)
                    {
                        if (source != null)
                        {
                            GameObject.Destroy(source);
                        }
                    }
                    kv.Value.Clear();
                }
                m_playDict.Clear();
                m_playDict = null;
            }
        }

        public void Play(HeroConfig.AudioConfig config)
        {
            if (config == null)
                return;
            AudioSource source= m_gameObject.AddComponent<AudioSource>();
            source.clip = AudioClipCache.singleton.Load(config.AssetBundleName);
            source.loop = config.Loop;
            source.spatialBlend = config.SpatialBlend;
            source.volume = config.Volume;
            source.minDistance = MinDistanceFactor;
            source.maxDistance = 100;
            source.Play();
            // Repeated plays under the same name accumulate in one list instead of replacing
            // earlier sources.
            if (!m_playDict.ContainsKey(config.Name))
            {
                m_playDict[config.Name] = new List<AudioSource>();
            }
            m_playDict[config.Name].Add(source);
        }

        public void Stop(string configName)
        {
            if (string.IsNullOrEmpty(configName))
                return;
            if (m_playDict.ContainsKey(configName))
            {
                var list = m_playDict[configName];
                foreach (var source in list)
                {
                    if (source != null)
                    {
                        GameObject.Destroy(source);
                    }
                }
                list.Clear();
            }
            // Removing an absent name is a no-op, so Stop on an unknown name changes nothing.
            m_playDict.Remove(configName);
        }

        public void OnTickRenderFrame(float deltaTime)
        {
            if (m_owner != null&&m_owner.LogicBinding.Session.HasFlag(PlayerSession.Flag.Self))
            {
                MinDistanceFactor = Vector3.Distance(m_owner.Position, Camera.main.transform.position);
            }
        }
    }

    public class BGMPlayer:UT_Core.Singleton<BGMPlayer>
    {
        private GameObject m_EmptyGo;

        private AudioPlayer m_AudioPlayer;
        public BGMPlayer()
        {
                m_EmptyGo = new GameObject("BGMPlayer");

                m_EmptyGo.transform.SetParent(UT_Core.Agent.windows.transform, false);
                m_EmptyGo.transform.position = Vector3.zero;
                m_EmptyGo.transform.localScale = Vector3.one;
                GameObject.DontDestroyOnLoad(m_EmptyGo);
                // With no owner, this player never updates MinDistanceFactor, and its music takes
                // whatever value the local hero's player last set.
                m_AudioPlayer = new AudioPlayer(m_EmptyGo,null);
        }
        public void Release()
        {
            if (m_AudioPlayer != null)
            {
                m_AudioPlayer.Release();
                m_AudioPlayer = null;
            }
            if (m_EmptyGo != null)
            {
                GameObject.Destroy(m_EmptyGo);
                m_EmptyGo = null;
            }
        }
        public void Play(HeroConfig.AudioConfig config)
        {
            m_AudioPlayer.Play(config);
        }

        public void Stop(string configName)
        {
            m_AudioPlayer.Stop(configName);
        }
    }
}
