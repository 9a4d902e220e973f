using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UT_Utility
{
    /// <summary>
    /// Shared helpers: safe map iteration, attributes and reflection, paths, game objects and
    /// event triggers.
    /// </summary>
    public static class Helper
    {
        public delegate void trigger(BaseEventData data);

        /// <summary>
        /// Walks a copy of the keys, so the callback may add or remove entries of the map; an entry
        /// removed during the walk is not visited.
        /// </summary>
        public static void RefreshMapValue<K, V>(Dictionary<K, V> map, Action<V> call)
        {
            foreach (var key in new List<K>(map.Keys))
            {
                V value;
                if (map.TryGetValue(key, out value))
                    call(value);
            }
        }

        public static void RefreshMapKey<K, V>(Dictionary<K, V> map, Action<K> call)
        {
            foreach (var key in new List<K>(map.Keys))
            {
                if (map.ContainsKey(key))
                    call(key);
            }
        }

        public static T GetAttribute<T>(Type type, bool inherit = false) where T : Attribute
        {
            return Attribute.GetCustomAttribute(type, typeof(T), inherit) as T;
        }

        /// <summary>
        /// "a/b/name.assetbundle" gives "name".
        /// </summary>
        public static string GetAssetNameFromBundleName(string bundleName)
        {
            return Path.GetFileNameWithoutExtension(bundleName);
        }

        /// <summary>
        /// The file name without folder and extension, with the given suffix removed from its end.
        /// </summary>
        public static string GetFileName(string path, string suffix)
        {
            string name = Path.GetFileNameWithoutExtension(path.Replace('\\', '/'));
            if (!string.IsNullOrEmpty(suffix) && name.EndsWith(suffix))
                name = name.Substring(0, name.Length - suffix.Length);
            return name;
        }

        public static void MakeParent(GameObject parent, GameObject child)
        {
            child.transform.SetParent(parent != null ? parent.transform : null, false);
        }

        public static void DestroyGameObject(ref GameObject go)
        {
            if (go != null)
            {
                UnityEngine.Object.Destroy(go);
                go = null;
            }
        }

        public static GameObject FindGameObjectByPath(GameObject root, string path)
        {
            if (root == null)
                return GameObject.Find(path);
            if (string.IsNullOrEmpty(path))
                return root;
            Transform child = root.transform.Find(path);
            return child != null ? child.gameObject : null;
        }

        /// <summary>
        /// Height of the first collider of the layer under (x, z); 0 where nothing is hit.
        /// </summary>
        public static float GetHeight(string layer, float x, float z)
        {
            RaycastHit hit;
            if (Physics.Raycast(new Vector3(x, 1000f, z), Vector3.down, out hit, 2000f, 1 << LayerMask.NameToLayer(layer)))
                return hit.point.y;
            return 0f;
        }

        public static object GetFieldValue(object target, string name, BindingFlags flags)
        {
            FieldInfo field = target.GetType().GetField(name, flags);
            return field != null ? field.GetValue(target) : null;
        }

        public static void SetFiledValue(object target, string name, object value, BindingFlags flags)
        {
            FieldInfo field = target.GetType().GetField(name, flags);
            if (field != null)
                field.SetValue(target, value);
        }

        /// <summary>
        /// Yaw of the stick direction (x right, y up) in radians, 0 pointing up, clockwise.
        /// </summary>
        public static float YawRadian(float x, float y)
        {
            return Mathf.Atan2(x, y);
        }

        public static float ClampAngle180(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
                angle -= 360f;
            else if (angle < -180f)
                angle += 360f;
            return angle;
        }

        public static void AddTrigger(this GameObject go, EventTriggerType type, trigger call)
        {
            EventTrigger eventTrigger = go.GetComponent<EventTrigger>();
            if (eventTrigger == null)
                eventTrigger = go.AddComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = type;
            entry.callback.AddListener((data) => call(data));
            eventTrigger.triggers.Add(entry);
        }

        public static void RemoveTrigger(this GameObject go, EventTriggerType type)
        {
            EventTrigger eventTrigger = go.GetComponent<EventTrigger>();
            if (eventTrigger != null)
                eventTrigger.triggers.RemoveAll((entry) => entry.eventID == type);
        }

        /// <summary>
        /// Calls action(rootFolder, path relative to rootFolder) for every file under folder, except
        /// those the skip predicate matches.
        /// </summary>
        public static void ScanFolder(string folder, string rootFolder, Predicate<string> skip, Action<string, string, object[]> action, object[] args)
        {
            if (!Directory.Exists(folder))
                return;
            foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                string path = Path.GetRelativePath(rootFolder, file).Replace('\\', '/');
                if (skip != null && skip(path))
                    continue;
                action(rootFolder, path, args);
            }
        }
    }
}
