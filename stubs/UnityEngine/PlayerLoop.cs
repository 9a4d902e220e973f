// Stands in for the Unity engine's player loop: the host runs frames; Instantiate copies object trees.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();

        internal static void Register(MonoBehaviour mb) { s_behaviours.Add(mb); }
        internal static void Unregister(MonoBehaviour mb) { s_behaviours.Remove(mb); }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj.m_destroyPending && delay <= 0f)
            {
                for (int i = 0; i < s_destroyQueue.Count; i++)
                {
                    if (ReferenceEquals(s_destroyQueue[i].Key, obj)) s_destroyQueue[i] = new KeyValuePair<Object, float>(obj, Time.time);
                }
                return;
            }
            obj.m_destroyPending = true;
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Mathf.Max(0f, delay)));
        }

        // One frame: Start, Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, then pending destroys.
        public static void RunFrame(float deltaTime)
        {
            // The frame never sends FixedUpdate. Unity calls FixedUpdate, on its fixed timestep,
            // on enabled behaviours that define it.
            Time.Advance(deltaTime);
            Input.NewFrame();

            MonoBehaviour[] snapshot = s_behaviours.ToArray();
            foreach (MonoBehaviour mb in snapshot)
            {
                if (!mb.m_started && Runs(mb))
                {
                    mb.m_started = true;
                    Messages.Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in snapshot)
            {
                if (mb.m_started && Runs(mb)) Messages.Call(mb, "Update");
            }
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_tornDown && mb.m_gameObject.isLive) mb.StepCoroutines(false);
            }
            foreach (MonoBehaviour mb in snapshot)
            {
                if (mb.m_started && Runs(mb)) Messages.Call(mb, "LateUpdate");
            }

            GUIRecord.Begin();
            try
            {
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    // OnGUI runs once per frame here. Unity can call it several times per frame,
                    // once for each GUI event such as layout, repaint and input.
                    if (Runs(mb) && Messages.Has(mb, "OnGUI")) Messages.Call(mb, "OnGUI");
                }
            }
            finally
            {
                GUIRecord.End();
            }

            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_tornDown && mb.m_gameObject.isLive) mb.StepCoroutines(true);
            }
            FlushDestroyed();
        }

        static bool Runs(MonoBehaviour mb) { return !mb.m_tornDown && mb.enabled && mb.m_gameObject.isLive; }

        static void FlushDestroyed()
        {
            float now = Time.time;
            List<KeyValuePair<Object, float>> due = s_destroyQueue.FindAll(p => p.Value <= now);
            s_destroyQueue.RemoveAll(p => p.Value <= now);
            foreach (KeyValuePair<Object, float> p in due)
            {
                p.Key.m_destroyPending = false;
                if (!p.Key.m_destroyed) p.Key.DestroyNow();
            }
        }

        // Sends OnApplicationQuit to every running behaviour (the host calls it when it stops).
        public static void Quit()
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_tornDown && mb.m_awoken) Messages.Call(mb, "OnApplicationQuit");
            }
        }

        // Destroys every object and resets time and input: a clean state.
        public static void Reset()
        {
            foreach (GameObject go in GameObject.AllObjects())
            {
                if (go.transform.parent == null && !go.m_destroyed) go.DestroyNow();
            }
            foreach (GameObject go in GameObject.AllObjects())
            {
                if (!go.m_destroyed) go.DestroyNow();
            }
            s_behaviours.Clear();
            s_destroyQueue.Clear();
            Time.ResetClock();
            Input.ResetAll();
            PlayerPrefs.Reload();
            Application.quitRequested = false;
            AssetBundle.UnloadAllAssetBundles(true);
        }
    }

    // Copies an object tree as Instantiate does: components and their fields, references inside the tree remapped.
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> placement)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // An asset (material, texture...): a plain field copy.
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            GameObject clone = CopyTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            // Held outside the scene until the tree is complete, then woken up at once.
            clone.m_isAsset = true;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
            }
            Transform t = clone.transform;
            if (placement != null)
            {
                t.SetParent(parent, false);
                t.position = placement.Item1;
                t.rotation = placement.Item2;
            }
            else if (parent == null)
            {
                t.position = srcGo.transform.position;
                t.rotation = srcGo.transform.rotation;
            }
            else
            {
                t.SetParent(parent, worldPositionStays);
                if (worldPositionStays)
                {
                    t.position = srcGo.transform.position;
                    t.rotation = srcGo.transform.rotation;
                }
            }
            clone.m_isAsset = false;
            clone.RefreshTree();
            if (original is GameObject) return clone;
            Object result;
            return map.TryGetValue(original, out result) ? result : null;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name);
            dst.m_activeSelf = src.m_activeSelf;
            dst.m_placeholder = src.m_placeholder;
            dst.layer = src.layer;
            dst.tag = src.tag;
            map[src] = dst;
            RectTransform st = src.m_transform, dt = dst.m_transform;
            dt.m_localPosition = st.m_localPosition;
            dt.m_localRotation = st.m_localRotation;
            dt.m_localScale = st.m_localScale;
            dt.m_anchorMin = st.m_anchorMin;
            dt.m_anchorMax = st.m_anchorMax;
            dt.m_sizeDelta = st.m_sizeDelta;
            dt.m_pivot = st.m_pivot;
            map[st] = dt;
            foreach (Component c in src.m_components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = dst;
                dst.m_components.Add(copy);
                if (copy is MonoBehaviour mb) PlayerLoop.Register(mb);
                map[c] = copy;
            }
            foreach (Transform child in st.m_children)
            {
                GameObject cc = CopyTree(child.m_gameObject, map);
                cc.m_transform.m_parent = dt;
                dt.m_children.Add(cc.m_transform);
            }
            return dst;
        }

        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        // The fields Instantiate copies: instance fields but [NonSerialized] ones, UnityEvents (listeners are not
        // copied) and collections other than arrays and lists (the copy keeps its own, as made by its constructor).
        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (s_fields.TryGetValue(type, out result)) return result;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                // Every instance field is copied, private ones included, unless it is marked
                // [NonSerialized]. Unity's Instantiate copies only serialised fields, which are
                // public fields or fields marked [SerializeField]; other private fields on the
                // copy keep the values set by its constructor.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    Type ft = f.FieldType;
                    // UnityEvent fields are skipped entirely, so the copy keeps the event its
                    // constructor made. Unity serialises and copies the persistent listeners set
                    // up in the Inspector.
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(ft)) continue;
                    if (!ft.IsArray && typeof(IEnumerable).IsAssignableFrom(ft) && ft != typeof(string) && !IsList(ft)) continue;
                    if (typeof(Delegate).IsAssignableFrom(ft)) continue;
                    list.Add(f);
                }
            }
            result = list.ToArray();
            s_fields[type] = result;
            return result;
        }
        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            if (src is ISerializationCallbackReceiver before) before.OnBeforeSerialize();
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                f.SetValue(dst, Copy(f.GetValue(src), map, 0));
            }
            if (dst is ISerializationCallbackReceiver after) after.OnAfterDeserialize();
        }

        // Engine objects inside the copied tree are remapped; arrays, lists and [Serializable] game classes are copied.
        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || depth > 8) return value;
            if (value is Object o)
            {
                Object found;
                return map != null && map.TryGetValue(o, out found) ? found : value;
            }
            Type vt = value.GetType();
            if (vt.IsArray)
            {
                Array a = (Array)value;
                if (a.Rank != 1) return a.Clone();
                Array copy = Array.CreateInstance(vt.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (IsList(vt))
            {
                IList copy = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)value) copy.Add(Copy(item, map, depth + 1));
                return copy;
            }
            if (vt.IsClass && (vt.Attributes & TypeAttributes.Serializable) != 0 && vt.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(vt))
            {
                if (vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return value;
                object copy = Activator.CreateInstance(vt, true);
                foreach (FieldInfo f in Fields(vt)) f.SetValue(copy, Copy(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }

        sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }
}
