// Stands in for the Unity engine API: MonoBehaviour (messages Awake..OnDestroy), coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awoken;
        [NonSerialized] internal bool m_started;
        [NonSerialized] internal bool m_onEnabled;
        [NonSerialized] internal bool m_tornDown;
        [NonSerialized] internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        public bool useGUILayout { get; set; } = true;

        // Brings the behaviour in line with its object's state: Awake once, then OnEnable/OnDisable on changes.
        internal void Refresh()
        {
            if (m_tornDown || m_destroyed || m_gameObject == null) return;
            bool live = m_gameObject.isLive;
            if (live && !m_awoken)
            {
                m_awoken = true;
                Messages.Call(this, "Awake");
                if (m_tornDown || m_destroyed) return;
                live = m_gameObject.isLive;
            }
            bool on = live && enabled;
            if (on && !m_onEnabled)
            {
                m_onEnabled = true;
                Messages.Call(this, "OnEnable");
            }
            else if (!on && m_onEnabled)
            {
                m_onEnabled = false;
                Messages.Call(this, "OnDisable");
            }
            if (!live) m_coroutines.Clear();
        }

        internal void Teardown()
        {
            if (m_tornDown) return;
            m_tornDown = true;
            if (m_onEnabled)
            {
                m_onEnabled = false;
                Messages.Call(this, "OnDisable");
            }
            if (m_awoken) Messages.Call(this, "OnDestroy");
            m_coroutines.Clear();
            PlayerLoop.Unregister(this);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (m_gameObject == null || !m_gameObject.isLive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(routine, this);
            m_coroutines.Add(c);
            c.Step(false);
            return c;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value != null ? 1 : 0);
            // A missing method gives null here with no log entry, whereas Unity logs an error that
            // the coroutine couldn't be started.
            if (m == null) return null;
            IEnumerator e = m.Invoke(this, value != null ? new object[] { value } : null) as IEnumerator;
            Coroutine c = StartCoroutine(e);
            if (c != null) c.m_methodName = methodName;
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_done = true; m_coroutines.Remove(routine); }
        public void StopCoroutine(IEnumerator routine) { m_coroutines.RemoveAll(c => { if (c.m_root == routine) c.m_done = true; return c.m_done; }); }
        public void StopCoroutine(string methodName) { m_coroutines.RemoveAll(c => { if (c.m_methodName == methodName) c.m_done = true; return c.m_done; }); }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_coroutines) c.m_done = true;
            m_coroutines.Clear();
        }

        // Steps the coroutines waiting for this point of the frame.
        internal void StepCoroutines(bool endOfFrame)
        {
            if (m_coroutines.Count == 0) return;
            foreach (Coroutine c in m_coroutines.ToArray())
            {
                if (!c.m_done) c.Step(endOfFrame);
                if (m_tornDown || !m_gameObject.isLive) return;
            }
            m_coroutines.RemoveAll(c => c.m_done);
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator m_root;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        readonly MonoBehaviour m_owner;
        internal bool m_done;
        internal string m_methodName;
        object m_wait;
        int m_waitFrame;
        float m_waitUntil;

        internal Coroutine(IEnumerator routine, MonoBehaviour owner)
        {
            m_root = routine;
            m_owner = owner;
            m_stack.Push(routine);
        }

        bool Ready(bool endOfFrame)
        {
            object w = m_wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w == null) return Time.frameCount > m_waitFrame;
            if (w is WaitForSeconds) return Time.time >= m_waitUntil && Time.frameCount > m_waitFrame;
            if (w is WaitForSecondsRealtime) return Time.realtimeSinceStartup >= m_waitUntil && Time.frameCount > m_waitFrame;
            if (w is Coroutine c) return c.m_done;
            if (w is CustomYieldInstruction y) return !y.keepWaiting;
            if (w is AsyncOperation a) return a.isDone && Time.frameCount > m_waitFrame;
            return Time.frameCount > m_waitFrame;
        }

        internal void Step(bool endOfFrame)
        {
            if (m_done || !Ready(endOfFrame)) return;
            while (m_stack.Count > 0)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_done = true;
                    return;
                }
                if (m_done) return;
                if (!more)
                {
                    m_stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    m_stack.Push(nested);
                    continue;
                }
                m_wait = y;
                m_waitFrame = Time.frameCount;
                if (y is WaitForSeconds ws) m_waitUntil = Time.time + ws.m_seconds;
                else if (y is WaitForSecondsRealtime wr) m_waitUntil = Time.realtimeSinceStartup + wr.waitTime;
                if (y is CustomYieldInstruction cy && !cy.keepWaiting) continue;
                return;
            }
            m_done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Ready has no case for this type, so a coroutine that yields it resumes on the next frame's
    /// ordinary step, like any unknown object, whereas Unity resumes it after the next FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0f) m_until = Time.realtimeSinceStartup + waitTime;
                return Time.realtimeSinceStartup < m_until;
            }
        }
    }

    // Finds and calls the engine messages (Awake, Update, OnGUI...) that a behaviour declares, at any access level.
    internal static class Messages
    {
        static readonly Dictionary<Type, Dictionary<(string, int), MethodInfo>> s_cache = new Dictionary<Type, Dictionary<(string, int), MethodInfo>>();

        public static MethodInfo Find(Type type, string name, int argCount = 0)
        {
            Dictionary<(string, int), MethodInfo> map;
            if (!s_cache.TryGetValue(type, out map))
            {
                map = new Dictionary<(string, int), MethodInfo>();
                s_cache[type] = map;
            }
            (string, int) key = (name, argCount);
            MethodInfo found;
            if (map.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.ContainsGenericParameters) { found = m; break; }
                }
                if (found != null) break;
            }
            map[key] = found;
            return found;
        }

        public static bool Has(MonoBehaviour mb, string name) { return Find(mb.GetType(), name) != null; }

        // Calls a message; exceptions are logged as the engine does, and an IEnumerator result starts a coroutine.
        public static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return;
            Invoke(mb, m, null);
        }

        public static bool Send(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = Find(mb.GetType(), name, 1);
            object[] args = new object[] { value };
            if (m == null)
            {
                m = Find(mb.GetType(), name, 0);
                args = null;
            }
            if (m == null) return false;
            Invoke(mb, m, args);
            return true;
        }

        static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                object r = m.Invoke(mb, args);
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }
}
