// Stand-in for UnityEngine.Resources: assets are JSON files under Assets/Resources (see README); art with no file is a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static string root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        internal static void Reset() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            Object asset = LoadAsset(path, type);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(Path.GetRelativePath(root, f)[..^5].Replace('\\', '/'), typeof(T)) as T).Where(a => a != null).ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var found = new List<T>(cache.Values.OfType<T>());
            foreach (GameObject go in Engine.AllObjects()) { if (go is T g) found.Add(g); found.AddRange(go.components.OfType<T>().Where(c => c)); }
            return found.Distinct().ToArray();
        }

        public static void UnloadUnusedAssets() { }

        static Object LoadAsset(string path, Type type)
        {
            string file = Path.Combine(root, path + ".json");
            bool art = !File.Exists(file);
            string key = art ? path + "|" + type.FullName : path;
            if (cache.TryGetValue(key, out Object cached)) return cached;
            if (art)
            {
                if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
                Object blank = (Object)Activator.CreateInstance(type, true);
                blank.name = Path.GetFileName(path);
                return cache[key] = blank;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                JsonElement json = doc.RootElement;
                Type assetType = json.TryGetProperty("$type", out JsonElement t) ? FindType(t.GetString())
                    : json.TryGetProperty("components", out _) || json.TryGetProperty("children", out _) ? typeof(GameObject) : type;
                if (assetType == typeof(Object) || typeof(Component).IsAssignableFrom(assetType)) assetType = typeof(GameObject);
                if (assetType == typeof(GameObject)) return cache[key] = BuildPrefab(json, Path.GetFileName(path));
                Object asset = (Object)Activator.CreateInstance(assetType, true);
                asset.name = Path.GetFileName(path);
                cache[key] = asset;
                Serial.Fill(asset, json, null);
                return asset;
            }
        }

        static GameObject BuildPrefab(JsonElement json, string name)
        {
            var fills = new List<KeyValuePair<object, JsonElement>>();
            Engine.creatingAssets++;
            GameObject root;
            try { root = BuildNode(json, name, null, fills); }
            finally { Engine.creatingAssets--; }
            root.isAsset = true;
            foreach (var f in fills) Serial.Fill(f.Key, f.Value, root.transform);
            return root;
        }

        static GameObject BuildNode(JsonElement json, string name, Transform parent, List<KeyValuePair<object, JsonElement>> fills)
        {
            var go = new GameObject(json.TryGetProperty("name", out JsonElement n) ? n.GetString() : name,
                json.TryGetProperty("rectTransform", out JsonElement r) && r.GetBoolean());
            go.isAsset = true;
            if (parent != null) go.transform.AttachTo(parent);
            if (json.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(layer.GetString()) : layer.GetInt32();
            if (json.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (json.TryGetProperty("active", out JsonElement active)) go.activeSelfField = active.GetBoolean();
            Transform t = go.transform;
            if (json.TryGetProperty("position", out JsonElement p)) t.localPosition = (Vector3)Serial.Convert(p, typeof(Vector3), null);
            if (json.TryGetProperty("rotation", out JsonElement e)) t.localRotation = Quaternion.Euler((Vector3)Serial.Convert(e, typeof(Vector3), null));
            if (json.TryGetProperty("scale", out JsonElement s)) t.localScale = (Vector3)Serial.Convert(s, typeof(Vector3), null);
            if (json.TryGetProperty("components", out JsonElement comps))
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    Type type = FindType(c.GetProperty("$type").GetString());
                    Component comp = type == typeof(Transform) || type == typeof(RectTransform) ? t : go.AddComponent(type);
                    fills.Add(new KeyValuePair<object, JsonElement>(comp, c));
                }
            if (json.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement c in children.EnumerateArray()) BuildNode(c, "GameObject", t, fills);
            return go;
        }

        internal static Type FindType(string name)
        {
            Type found = typeof(Object).Assembly.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name);
            if (found == null) throw new InvalidDataException("Unknown type in asset: " + name);
            return found;
        }
    }

    /// <summary>Fills objects from the JSON of an asset: fields and settable properties by name (part of the Resources stand-in).</summary>
    static class Serial
    {
        internal static void Fill(object target, JsonElement json, Transform prefabRoot)
        {
            Type type = target.GetType();
            foreach (JsonProperty p in json.EnumerateObject())
            {
                if (p.Name == "$type") continue;
                MemberInfo m = Member(type, p.Name);
                if (m == null) throw new InvalidDataException(type.Name + " has no field " + p.Name);
                if (m is FieldInfo f) f.SetValue(target, Convert(p.Value, f.FieldType, prefabRoot));
                else ((PropertyInfo)m).SetValue(target, Convert(p.Value, ((PropertyInfo)m).PropertyType, prefabRoot));
            }
            FillNulls(target);
        }

        static MemberInfo Member(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(name, flags);
                if (f != null) return f;
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite) return p;
            }
            return null;
        }

        /// <summary>Unity's serializer never leaves a serialized array, list or [Serializable] class field null.</summary>
        static void FillNulls(object target)
        {
            if (target is Component && Object.IsStandIn(target.GetType())) return;
            foreach (FieldInfo f in Object.CopiedFields(target.GetType()))
            {
                if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(string)) continue;
                if (f.FieldType.IsArray) f.SetValue(target, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsClass && !f.FieldType.IsAbstract && f.FieldType.GetConstructor(Type.EmptyTypes) != null) f.SetValue(target, Activator.CreateInstance(f.FieldType));
            }
        }

        internal static object Convert(JsonElement v, Type t, Transform prefabRoot)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ToString();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt32());
            if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t);
            if (typeof(Object).IsAssignableFrom(t)) return Reference(v.GetString(), t, prefabRoot);
            if (v.ValueKind == JsonValueKind.Array)
            {
                float[] n = v.EnumerateArray().Where(x => x.ValueKind == JsonValueKind.Number).Select(x => x.GetSingle()).ToArray();
                float At(int i) => i < n.Length ? n[i] : 0f;
                if (t == typeof(Vector2)) return new Vector2(At(0), At(1));
                if (t == typeof(Vector3)) return new Vector3(At(0), At(1), At(2));
                if (t == typeof(Vector4)) return new Vector4(At(0), At(1), At(2), At(3));
                if (t == typeof(Quaternion)) return new Quaternion(At(0), At(1), At(2), At(3));
                if (t == typeof(Color)) return new Color(At(0), At(1), At(2), n.Length > 3 ? At(3) : 1f);
                if (t == typeof(Rect)) return new Rect(At(0), At(1), At(2), At(3));
                if (t == typeof(AnimationCurve))
                    return new AnimationCurve(v.EnumerateArray().Select(k => new Keyframe(k[0].GetSingle(), k[1].GetSingle())).ToArray());
                Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                object[] items = v.EnumerateArray().Select(x => Convert(x, element, prefabRoot)).ToArray();
                if (t.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Length);
                    for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in items) list.Add(item);
                return list;
            }
            object value = Activator.CreateInstance(t, true);
            Fill(value, v, prefabRoot);
            return value;
        }

        static object Reference(string path, Type t, Transform prefabRoot)
        {
            if (path == null) return null;
            if (path == "." || path.StartsWith("./"))
            {
                Transform target = path == "." ? prefabRoot : prefabRoot.Find(path.Substring(2));
                if (target == null) throw new InvalidDataException("No child " + path + " in prefab " + prefabRoot.name);
                if (t.IsAssignableFrom(typeof(GameObject))) return target.gameObject;
                return target.GetComponent(t);
            }
            return Resources.Load(path, t);
        }
    }
}
