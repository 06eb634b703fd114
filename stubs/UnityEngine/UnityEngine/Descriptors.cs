// Plain stand-in of the Unity engine: reads the plain JSON descriptors that stand in for prefabs, assets and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// A GameObject: {"name", "tag", "layer", "active", "position", "rotation" (euler), "scale" (all local),
    /// "components": [{"type": "Name", "field": value...}], "children": [...]}. Another asset: {"type": "Material",
    /// "name", fields...}. A field of type GameObject, Transform or Component names the path of an object in the
    /// same root descriptor ("" for the root); a field of an asset type takes an inline asset.
    /// </summary>
    internal static class Descriptors
    {
        /// <summary>
        /// Prefabs live outside every scene: no messages, not found by searches.
        /// </summary>
        private static readonly SceneRecord prefabs = new SceneRecord("Prefabs", false);
        private static readonly Dictionary<(string, Type), Type> types = new Dictionary<(string, Type), Type>();

        /// <summary>
        /// The JSON of a file beside the program, or null if there is none.
        /// </summary>
        internal static JsonElement? Read(string relativePath)
        {
            string file = Path.Combine(AppContext.BaseDirectory, relativePath);
            return File.Exists(file) ? Parse(File.ReadAllBytes(file)) : (JsonElement?)null;
        }

        internal static JsonElement Parse(byte[] json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return document.RootElement.Clone();
            }
        }

        /// <summary>
        /// A prefab (a descriptor without "type") or another asset.
        /// </summary>
        internal static Object BuildAsset(JsonElement e)
        {
            if (e.TryGetProperty("type", out _)) return (Object)Convert(e, typeof(Object), null);
            GameObject root = Build(e, prefabs);
            root.activeSelfField = Active(e);
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true)) EngineLoop.behaviours.Remove(mb);
            return root;
        }

        /// <summary>
        /// Builds the root objects of a scene into its record; once all are built, Awake and OnEnable run.
        /// </summary>
        internal static void BuildScene(JsonElement roots, SceneRecord record)
        {
            foreach ((GameObject go, JsonElement e) in roots.EnumerateArray().Select(e => (Build(e, record), e)).ToList())
            {
                go.SetActive(Active(e));
            }
        }

        /// <summary>
        /// The asset as the type asked for: a component of a prefab's root, or null if it isn't one.
        /// </summary>
        internal static Object As(Object asset, Type type)
        {
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>
        /// Builds the hierarchy inactive and without messages, then sets the fields, so that paths resolve.
        /// </summary>
        private static GameObject Build(JsonElement e, SceneRecord record)
        {
            List<(Component, JsonElement)> pending = new List<(Component, JsonElement)>();
            GameObject root = Create(e, null, record, pending);
            foreach ((Component c, JsonElement fields) in pending) SetMembers(c, fields, root);
            return root;
        }

        private static GameObject Create(JsonElement e, Transform parent, SceneRecord record,
            List<(Component, JsonElement)> pending)
        {
            GameObject go = new GameObject(e.GetProperty("name").GetString(), parent != null && Active(e));
            go.sceneRecord = record;
            go.transform.SetParent(parent, false);
            foreach (JsonProperty p in e.EnumerateObject())
            {
                switch (p.Name)
                {
                    case "tag":
                        go.tag = p.Value.GetString();
                        break;
                    case "layer":
                        go.layer = p.Value.GetInt32();
                        break;
                    case "position":
                        go.transform.localPosition = (Vector3)Convert(p.Value, typeof(Vector3), null);
                        break;
                    case "rotation":
                        go.transform.localRotation = (Quaternion)Convert(p.Value, typeof(Quaternion), null);
                        break;
                    case "scale":
                        go.transform.localScale = (Vector3)Convert(p.Value, typeof(Vector3), null);
                        break;
                    case "components":
                        foreach (JsonElement c in p.Value.EnumerateArray())
                        {
                            Type type = FindType(c.GetProperty("type").GetString(), typeof(Component));
                            pending.Add((go.AddComponentRaw(type), c));
                        }
                        break;
                    case "children":
                        foreach (JsonElement c in p.Value.EnumerateArray()) Create(c, go.transform, record, pending);
                        break;
                }
            }
            return go;
        }

        private static bool Active(JsonElement e)
        {
            return !e.TryGetProperty("active", out JsonElement active) || active.GetBoolean();
        }

        /// <summary>
        /// Sets every key but "type" on the public or [SerializeField] field of that name, or on a settable
        /// public property of the engine's own classes.
        /// </summary>
        private static void SetMembers(object target, JsonElement e, GameObject root)
        {
            foreach (JsonProperty p in e.EnumerateObject().Where(p => p.Name != "type"))
            {
                MemberInfo m = Member(target.GetType(), p.Name) ??
                               throw new InvalidDataException(target.GetType().Name + " has no field " + p.Name);
                if (m is FieldInfo f) f.SetValue(target, Convert(p.Value, f.FieldType, root));
                else ((PropertyInfo)m).SetValue(target, Convert(p.Value, ((PropertyInfo)m).PropertyType, root));
            }
        }

        private static MemberInfo Member(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                               BindingFlags.DeclaredOnly);
                if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) return f;
            }
            return type.GetProperties().FirstOrDefault(p => p.Name == name && p.CanWrite &&
                                                            p.DeclaringType.Assembly == typeof(Object).Assembly);
        }

        private static object Convert(JsonElement v, Type t, GameObject root)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.Null:
                    return null;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return v.GetBoolean();
                case JsonValueKind.Number:
                    return t.IsEnum ? Enum.ToObject(t, v.GetInt64()) :
                        System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
                case JsonValueKind.String:
                    string s = v.GetString();
                    if (t == typeof(string)) return s;
                    if (t.IsEnum) return Enum.Parse(t, s);
                    GameObject go = s == "" ? root : root.transform.Find(s)?.gameObject ??
                        throw new InvalidDataException("No object at " + s + " in " + root.name);
                    return t == typeof(GameObject) ? go : go.GetComponent(t);
                case JsonValueKind.Object:
                    Type type = v.TryGetProperty("type", out JsonElement name) ? FindType(name.GetString(), t) : t;
                    object o = Activator.CreateInstance(type, true);
                    SetMembers(o, v, root);
                    return o;
            }
            JsonElement[] items = v.EnumerateArray().ToArray();
            if (t.IsArray)
            {
                Array array = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], t.GetElementType(), root), i);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement item in items) list.Add(Convert(item, t.GetGenericArguments()[0], root));
                return list;
            }
            if (t == typeof(Quaternion) && items.Length == 3) return Quaternion.Euler((Vector3)Convert(v, typeof(Vector3), root));
            ConstructorInfo ctor = t.GetConstructors().First(c => c.GetParameters().Length == items.Length);
            return ctor.Invoke(ctor.GetParameters().Select((p, i) => Convert(items[i], p.ParameterType, root)).ToArray());
        }

        /// <summary>
        /// A type of any loaded assembly (or one they reference), by full or else simple name.
        /// </summary>
        private static Type FindType(string name, Type baseType)
        {
            if (types.TryGetValue((name, baseType), out Type found)) return found;
            for (int pass = 0; pass < 2 && found == null; pass++)
            {
                Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
                found = all.Select(a => a.GetType(name)).FirstOrDefault(t => t != null && baseType.IsAssignableFrom(t)) ??
                        all.SelectMany(Types).FirstOrDefault(t => t.Name == name && baseType.IsAssignableFrom(t));
                if (found != null) break;
                foreach (AssemblyName reference in all.SelectMany(a => a.GetReferencedAssemblies()))
                {
                    try
                    {
                        Assembly.Load(reference);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return types[(name, baseType)] = found ?? throw new InvalidDataException("No type " + name);
        }

        private static IEnumerable<Type> Types(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
