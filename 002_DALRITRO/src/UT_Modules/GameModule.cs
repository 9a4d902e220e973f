using UnityEngine;
using UT_Core;
using UT_Windows;

namespace UT_Modules
{
    /// <summary>
    /// The background music: before and in a battle, and after it won or lost.
    /// </summary>
    public enum EMusic
    {
        battle_field_in,
        battle_field_out,
        winner,
        loster,
    }

    /// <summary>
    /// Stays registered for the whole game; its window holds the music's audio source.
    /// </summary>
    [Window(typeof(GameWindow), false)]
    public class GameModule : Module
    {
        private AudioSource m_audioSource;

        protected override void OnLoad()
        {
            base.OnLoad();
            m_audioSource = m_window.gameObject.AddComponent<AudioSource>();
            m_audioSource.playOnAwake = false;
        }

        protected override void OnUnload()
        {
            base.OnUnload();
            m_audioSource = null;
        }

        /// <summary>
        /// Plays the music from the bundle "sound/&lt;name&gt;"; the battle music loops, the
        /// result music plays once.
        /// </summary>
        public void PlayAudio(EMusic music)
        {
            string name = music.ToString();
            m_audioSource.Stop();
            m_audioSource.clip = AssetLoader.LoadAsset<AudioClip>(ManifestType.resource, string.Format("sound/{0}{1}", name, Resource.bundleSuffix), name);
            m_audioSource.loop = music == EMusic.battle_field_in || music == EMusic.battle_field_out;
            m_audioSource.Play();
        }

        public void StopAudio()
        {
            m_audioSource.Stop();
        }
    }
}
