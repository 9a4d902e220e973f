// Stands in for the Unity engine API: Animator, Animation, AudioSource and ParticleSystem keeping their state (no playback output).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationClip : Object
    {
        /// <summary>
        /// Unity makes length read-only, taken from the clip's curves; here it can be set and
        /// starts at 1 second.
        /// </summary>
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 30f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
    }

    // A controller's states run one after another from the first, each for its clip's length (1 s without
    // a clip); the last one holds. A prefab file lists them (a placeholder controller has none).
    public class RuntimeAnimatorController : Object
    {
        public string[] states = new string[0];
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];

        internal float LengthOf(string state)
        {
            foreach (AnimationClip c in animationClips)
            {
                if (c != null && c.name == state) return c.length;
            }
            return 1f;
        }
    }

    public struct AnimatorStateInfo
    {
        internal int m_nameHash;
        internal float m_normalizedTime;
        internal float m_length;
        internal float m_speed;
        public bool IsName(string name) { return Animator.StringToHash(name) == m_nameHash || Animator.StringToHash(Last(name)) == m_nameHash; }
        static string Last(string n) { int i = n.LastIndexOf('.'); return i >= 0 ? n.Substring(i + 1) : n; }
        public int shortNameHash { get { return m_nameHash; } }
        /// <summary>
        /// In Unity the full path hash includes the layer name, so it differs from the short name
        /// hash; here both are the state's own hash.
        /// </summary>
        public int fullPathHash { get { return m_nameHash; } }
        public float normalizedTime { get { return m_normalizedTime; } }
        public float length { get { return m_length; } }
        public float speed { get { return m_speed; } }
        /// <summary>
        /// Unity reports whether the state loops; this stub always says it doesn't.
        /// </summary>
        public bool loop { get { return false; } }
    }

    // Keeps the current state and the parameters; the state's time runs with the frames (each state lasts 1 s).
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<int, object> m_params = new Dictionary<int, object>();
        [NonSerialized] int m_state;
        [NonSerialized] float m_stateStart;
        [NonSerialized] RuntimeAnimatorController m_controller;
        [NonSerialized] string m_stateName;
        // Setting a controller starts its first state.
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_controller; }
            set
            {
                m_controller = value;
                if (value != null && value.states != null && value.states.Length > 0) Play(value.states[0]);
            }
        }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public bool isInitialized { get { return true; } }
        public int layerCount { get { return 1; } }

        // A deterministic hash of a state or parameter name (FNV-1a).
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
            m_stateName = stateName;
        }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, 0f); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            m_state = stateNameHash;
            m_stateName = null;
            // Unity reads normalizedTime as a fraction of the state's length; here it counts as
            // seconds, so with a 2 s clip Play(name, -1, 0.5f) at once reports 0.25. The layer is
            // ignored.
            m_stateStart = Time.time - (float.IsInfinity(normalizedTime) ? 0f : normalizedTime);
        }
        /// <summary>
        /// Each CrossFade switches at once, with no blend over transitionDuration, so
        /// IsInTransition never reports one.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
        public void CrossFade(int stateNameHash, float transitionDuration) { Play(stateNameHash); }
        public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName); }
        /// <summary>
        /// Every state counts as present, whereas Unity checks the controller's layer.
        /// </summary>
        public bool HasState(int layerIndex, int stateID) { return true; }
        public void Rebind() { m_params.Clear(); m_state = 0; m_stateName = null; }
        /// <summary>
        /// Unity evaluates the animator by deltaTime here; this stub does nothing, as state time
        /// follows Time.time alone.
        /// </summary>
        public void Update(float deltaTime) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            float length = m_controller != null && m_stateName != null ? m_controller.LengthOf(m_stateName) : 1f;
            return new AnimatorStateInfo { m_nameHash = m_state, m_normalizedTime = (Time.time - m_stateStart) * speed / length, m_length = length, m_speed = speed };
        }

        // Moves through the controller's states whose time is over.
        void Advance()
        {
            if (m_controller == null || m_stateName == null || m_controller.states == null || speed <= 0f) return;
            string[] states = m_controller.states;
            int i = Array.IndexOf(states, m_stateName);
            while (i >= 0 && i < states.Length - 1)
            {
                float length = m_controller.LengthOf(states[i]) / speed;
                if (Time.time - m_stateStart < length) break;
                m_stateStart += length;
                i++;
                m_stateName = states[i];
                m_state = StringToHash(m_stateName);
            }
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public bool IsInTransition(int layerIndex) { return false; }

        T Get<T>(int id) { object v; return m_params.TryGetValue(id, out v) && v is T t ? t : default(T); }
        public void SetBool(string name, bool value) { m_params[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_params[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetFloat(string name, float value) { m_params[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_params[id] = value; }
        /// <summary>
        /// The damping arguments are ignored: the value is set at once, where Unity moves it toward
        /// the target over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetInteger(string name, int value) { m_params[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_params[id] = value; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        // A trigger stays set until reset (no state machine consumes it here).
        public void SetTrigger(string name) { m_params[StringToHash(name)] = true; }
        public void SetTrigger(int id) { m_params[id] = true; }
        public void ResetTrigger(string name) { m_params[StringToHash(name)] = false; }
        public void ResetTrigger(int id) { m_params[id] = false; }
    }

    public sealed class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float normalizedTime { get; set; }
        public float length { get { return clip != null ? clip.length : 1f; } }
        public WrapMode wrapMode { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; } = 1f;
    }

    // The legacy animation component: named clips, the one playing, and whether it still plays (by clip length).
    public sealed class Animation : Behaviour, System.Collections.IEnumerable
    {
        [NonSerialized] readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        [NonSerialized] string m_playing;
        [NonSerialized] float m_playStart;
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name] { get { AnimationState s; return m_states.TryGetValue(name, out s) ? s : null; } }
        public System.Collections.IEnumerator GetEnumerator() { return new List<AnimationState>(m_states.Values).GetEnumerator(); }
        public int GetClipCount() { return m_states.Count; }
        public void AddClip(AnimationClip c, string newName) { m_states[newName] = new AnimationState { name = newName, clip = c }; }
        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

        public bool Play() { return Play(clip != null ? clip.name : m_playing ?? "", PlayMode.StopSameLayer); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return Play(); }
        /// <summary>
        /// Unity returns false when no animation has that name; here every name plays and the mode
        /// is ignored.
        /// </summary>
        public bool Play(string animation, PlayMode mode)
        {
            m_playing = animation;
            m_playStart = Time.time;
            return true;
        }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void Stop() { m_playing = null; }
        public void Stop(string name) { if (m_playing == name) m_playing = null; }
        public void Rewind() { m_playStart = Time.time; }
        public void Sample() { }
        public bool isPlaying
        {
            get
            {
                if (m_playing == null) return false;
                AnimationState s = this[m_playing];
                float len = s != null ? s.length : (clip != null ? clip.length : 1f);
                return (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong) || Time.time - m_playStart < len;
            }
        }
        public bool IsPlaying(string name) { return m_playing == name && isPlaying; }
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    // An audio source keeps its clip and settings; it plays for the clip's length (looping ones until stopped).
    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] bool m_playing;
        [NonSerialized] float m_playStart;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public float time { get { return m_playing ? Time.time - m_playStart : 0f; } set { m_playStart = Time.time - value; } }
        public bool isPlaying
        {
            get
            {
                if (!m_playing) return false;
                if (loop) return true;
                float len = clip != null ? clip.length : 0f;
                return Time.time - m_playStart < len;
            }
        }
        public void Play() { m_playing = clip != null; m_playStart = Time.time; }
        public void Play(ulong delay) { Play(); }
        public void Stop() { m_playing = false; }
        public void Pause() { m_playing = false; }
        /// <summary>
        /// Unlike Unity, playback doesn't resume where it paused: time and isPlaying still count
        /// from the last Play.
        /// </summary>
        public void UnPause() { m_playing = clip != null; }
        /// <summary>
        /// One-shot clips play nothing here, where Unity plays them over the current clip.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }

    public struct ParticleSystemMinMaxGradient
    {
        public ParticleSystemGradientMode mode;
        public Color color;
        public Color colorMin;
        public Color colorMax;
        public ParticleSystemMinMaxGradient(Color color) { mode = ParticleSystemGradientMode.Color; this.color = color; colorMin = color; colorMax = color; }
        public static implicit operator ParticleSystemMinMaxGradient(Color color) { return new ParticleSystemMinMaxGradient(color); }
    }

    public struct ParticleSystemMinMaxCurve
    {
        public float constant;
        public ParticleSystemMinMaxCurve(float constant) { this.constant = constant; }
        public static implicit operator ParticleSystemMinMaxCurve(float constant) { return new ParticleSystemMinMaxCurve(constant); }
    }

    // A particle system keeps play state and its main module's settings; it plays for its duration unless looping.
    public sealed class ParticleSystem : Component
    {
        [NonSerialized] bool m_playing;
        [NonSerialized] float m_playStart;
        internal float m_duration = 5f;
        internal bool m_loop = true;
        internal ParticleSystemMinMaxGradient m_startColor = Color.white;
        internal ParticleSystemMinMaxCurve m_startSize = 1f;
        internal ParticleSystemMinMaxCurve m_startSpeed = 5f;
        internal ParticleSystemMinMaxCurve m_startLifetime = 5f;
        internal float m_simulationSpeed = 1f;
        internal bool m_playOnAwake = true;

        public struct MainModule
        {
            readonly ParticleSystem m_ps;
            internal MainModule(ParticleSystem ps) { m_ps = ps; }
            public ParticleSystemMinMaxGradient startColor { get { return m_ps.m_startColor; } set { m_ps.m_startColor = value; } }
            public ParticleSystemMinMaxCurve startSize { get { return m_ps.m_startSize; } set { m_ps.m_startSize = value; } }
            public ParticleSystemMinMaxCurve startSpeed { get { return m_ps.m_startSpeed; } set { m_ps.m_startSpeed = value; } }
            public ParticleSystemMinMaxCurve startLifetime { get { return m_ps.m_startLifetime; } set { m_ps.m_startLifetime = value; } }
            public float duration { get { return m_ps.m_duration; } set { m_ps.m_duration = value; } }
            public bool loop { get { return m_ps.m_loop; } set { m_ps.m_loop = value; } }
            public float simulationSpeed { get { return m_ps.m_simulationSpeed; } set { m_ps.m_simulationSpeed = value; } }
            public bool playOnAwake { get { return m_ps.m_playOnAwake; } set { m_ps.m_playOnAwake = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        /// <summary>
        /// simulationSpeed is ignored: a non-looping system plays for duration seconds of
        /// Time.time.
        /// </summary>
        public bool isPlaying { get { return m_playing && (m_loop || Time.time - m_playStart < m_duration); } }
        public bool isStopped { get { return !isPlaying; } }
        /// <summary>
        /// Pause here just stops playback, so isPaused is always false, unlike Unity, where a
        /// paused system reports it.
        /// </summary>
        public bool isPaused { get { return false; } }
        /// <summary>
        /// Unity counts the live particles; this stub gives 1 while playing and 0 otherwise.
        /// </summary>
        public int particleCount { get { return isPlaying ? 1 : 0; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            m_playing = true;
            m_playStart = Time.time;
            if (withChildren) foreach (ParticleSystem c in Children()) c.Play(false);
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            m_playing = false;
            if (withChildren) foreach (ParticleSystem c in Children()) c.Stop(false, stopBehavior);
        }
        public void Pause() { m_playing = false; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { }
        /// <summary>
        /// Alive here just means playing; in Unity IsAlive stays true, and isStopped false, while
        /// emitted particles live on.
        /// </summary>
        public bool IsAlive() { return isPlaying; }
        public bool IsAlive(bool withChildren) { return isPlaying; }

        IEnumerable<ParticleSystem> Children()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (ps != this) yield return ps;
            }
        }
    }
}
