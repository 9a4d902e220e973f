// Stands in for the Unity engine's prefab serialisation: a prefab is a small JSON file
// {"name":"n","active":true,"layer":0,"components":[{"type":"Full.Type.Name","fields":{...}}],"children":[...]},
// optionally with other assets of the bundle: "assets":[{"type":"UnityEngine.RuntimeAnimatorController","name":"n","fields":{...}}].
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    // What a prefab file holds: the object tree (if any) and the other named assets.
    internal sealed class PrefabData
    {
        public GameObject root;
        public readonly List<Object> assets = new List<Object>();

        public Object Find(string assetName, Type type)
        {
            string n = Path.GetFileNameWithoutExtension(assetName ?? "");
            foreach (Object o in assets)
            {
                if (type.IsInstanceOfType(o) && string.Equals(o.name, n, StringComparison.OrdinalIgnoreCase)) return o;
            }
            return null;
        }
    }

    internal static class PrefabFile
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // Loads a prefab file; a file that is not a prefab (a real bundle, bad JSON) gives null.
        public static PrefabData TryLoad(string path)
        {
            try
            {
                return Load(path);
            }
            catch (JsonException) { return null; }
            catch (InvalidOperationException) { return null; }
            catch (System.Text.DecoderFallbackException) { return null; }
        }

        public static PrefabData Load(string path)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                JsonElement e = doc.RootElement;
                if (e.ValueKind != JsonValueKind.Object) return null;
                PrefabData data = new PrefabData();
                List<Action> late = new List<Action>();
                if (e.TryGetProperty("name", out _) || e.TryGetProperty("components", out _) || e.TryGetProperty("children", out _))
                {
                    data.root = Build(e, null, Path.GetFileNameWithoutExtension(path), late);
                }
                // Fields refer to objects of the tree by path, so they are set once the tree is whole.
                foreach (Action a in late) a();
                if (e.TryGetProperty("assets", out JsonElement assets))
                {
                    foreach (JsonElement a in assets.EnumerateArray())
                    {
                        Type type = TypeFinder.Find(a.GetProperty("type").GetString());
                        if (type == null || type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)) continue;
                        Object o = (Object)Activator.CreateInstance(type, true);
                        o.name = a.TryGetProperty("name", out JsonElement n) ? n.GetString() : type.Name;
                        if (a.TryGetProperty("fields", out JsonElement f)) Apply(o, f, data.root);
                        data.assets.Add(o);
                    }
                }
                return data;
            }
        }

        static GameObject Build(JsonElement e, Transform parent, string defaultName, List<Action> late)
        {
            string name = e.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName;
            GameObject go;
            if (parent == null)
            {
                go = GameObject.CreateAsset(name, true);
            }
            else
            {
                go = new GameObject(name);
                go.m_placeholder = true;
                go.transform.SetParent(parent, false);
            }
            if (e.TryGetProperty("active", out JsonElement a) && a.ValueKind == JsonValueKind.False) go.m_activeSelf = false;
            if (e.TryGetProperty("layer", out JsonElement l))
            {
                go.layer = l.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(l.GetString()) : l.GetInt32();
            }
            if (e.TryGetProperty("tag", out JsonElement t)) go.tag = t.GetString();
            if (e.TryGetProperty("components", out JsonElement comps))
            {
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    string typeName = c.GetProperty("type").GetString();
                    Type type = TypeFinder.Find(typeName);
                    if (type == null)
                    {
                        Debug.LogWarning("Prefab " + name + ": unknown component type " + typeName);
                        continue;
                    }
                    Component comp = go.GetComponent(type);
                    if (comp != null && c.TryGetProperty("fields", out JsonElement fields))
                    {
                        JsonElement f = fields.Clone();
                        Component target = comp;
                        late.Add(() => { Apply(target, f, go); (target as ISerializationCallbackReceiver)?.OnAfterDeserialize(); });
                    }
                }
            }
            if (e.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement c in children.EnumerateArray()) Build(c, go.transform, "GameObject", late);
            }
            return go;
        }

        // Sets the named fields (or, failing that, properties) of an object.
        static void Apply(object target, JsonElement fields, GameObject owner)
        {
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                FieldInfo fi = FindField(target.GetType(), p.Name);
                if (fi != null)
                {
                    fi.SetValue(target, Convert(p.Value, fi.FieldType, owner));
                    continue;
                }
                PropertyInfo pi = target.GetType().GetProperty(p.Name, Fields);
                if (pi != null && pi.CanWrite)
                {
                    pi.SetValue(target, Convert(p.Value, pi.PropertyType, owner));
                    continue;
                }
                Debug.LogWarning("Prefab: " + target.GetType().Name + " has no field " + p.Name);
            }
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Fields | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }

        static float F(JsonElement a, int i) { return a.GetArrayLength() > i ? a[i].GetSingle() : 0f; }

        internal static object Convert(JsonElement v, Type type, GameObject owner)
        {
            if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            Type under = Nullable.GetUnderlyingType(type);
            if (under != null) type = under;
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type == typeof(bool)) return v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0;
            if (type.IsEnum)
            {
                if (v.ValueKind == JsonValueKind.Number) return Enum.ToObject(type, v.GetInt64());
                return Enum.Parse(type, v.GetString().Replace("|", ","), true);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                if (v.ValueKind == JsonValueKind.String) return System.Convert.ChangeType(v.GetString(), type, System.Globalization.CultureInfo.InvariantCulture);
                return System.Convert.ChangeType(v.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (type == typeof(Vector2)) return new Vector2(F(v, 0), F(v, 1));
            if (type == typeof(Vector3)) return new Vector3(F(v, 0), F(v, 1), F(v, 2));
            if (type == typeof(Vector4)) return new Vector4(F(v, 0), F(v, 1), F(v, 2), F(v, 3));
            if (type == typeof(Quaternion))
            {
                return v.GetArrayLength() == 4 ? new Quaternion(F(v, 0), F(v, 1), F(v, 2), F(v, 3)) : Quaternion.Euler(F(v, 0), F(v, 1), F(v, 2));
            }
            if (type == typeof(Color)) return new Color(F(v, 0), F(v, 1), F(v, 2), v.GetArrayLength() > 3 ? F(v, 3) : 1f);
            if (type == typeof(Rect)) return new Rect(F(v, 0), F(v, 1), F(v, 2), F(v, 3));
            if (typeof(Object).IsAssignableFrom(type)) return Reference(v, type, owner);
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                Array arr = Array.CreateInstance(et, v.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in v.EnumerateArray()) arr.SetValue(Convert(item, et, owner), i++);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in v.EnumerateArray()) list.Add(Convert(item, et, owner));
                return list;
            }
            // A plain serialisable class or struct.
            object obj = Activator.CreateInstance(type, true);
            Apply(obj, v, owner);
            return obj;
        }

        // An object reference is a path inside the prefab ("" or "." is the root; a component type takes that object's component).
        static object Reference(JsonElement v, Type type, GameObject owner)
        {
            // Only a path string that resolves inside the prefab's own tree becomes a reference,
            // and anything else gives null. A Unity prefab can also hold references to other
            // assets, such as materials or textures.
            if (v.ValueKind != JsonValueKind.String || owner == null) return null;
            Transform root = owner.transform.root;
            string path = v.GetString();
            Transform t = path == "" || path == "." ? root : root.Find(path);
            if (t == null) return null;
            if (type == typeof(GameObject)) return t.gameObject;
            if (typeof(Component).IsAssignableFrom(type)) return t.gameObject.GetComponent(type);
            return null;
        }
    }
}
