// Plain stand-in of the Unity engine: the root of every engine object (name, destruction, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        /// <summary>
        /// In this stub, reading or setting the name of a destroyed object still works. Unity
        /// throws MissingReferenceException there.
        /// </summary>
        public virtual string name { get { return objectName; } set { objectName = value; } }

        public HideFlags hideFlags { get; set; }

        /// <summary>
        /// Like the engine, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        /// <summary>
        /// Destruction is deferred to the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            if (!EngineLoop.pendingDestroy.Contains(obj)) EngineLoop.pendingDestroy.Add(obj);
        }

        /// <summary>
        /// Only components of active GameObjects are searched, so
        /// FindObjectsOfType&lt;GameObject&gt;() gives an empty array in this stub. Unity returns
        /// the active GameObjects themselves.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineLoop.LiveObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<T>().ToArray();
        }

        /// <summary>
        /// A GameObject (or a component's GameObject) is copied with its whole hierarchy; every
        /// reference inside the copy points at the copied objects. Other objects are copied field by field.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            if (original is GameObject || original is Component)
            {
                GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
                GameObject copy = CloneTree(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                {
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
                }
                copy.SetActive(source.activeSelf);
                return (T)map[original];
            }
            Object clone = (Object)original.MemberwiseClone();
            CopyFields(original, clone, map);
            clone.name = original.name + "(Clone)";
            return (T)clone;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            map[source] = copy;
            copy.tag = source.tag;
            copy.layer = source.layer;
            if (source.transform is RectTransform) copy.AddComponentRaw(typeof(RectTransform));
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1).ToList())
            {
                map[c] = copy.AddComponentRaw(c.GetType());
            }
            foreach (Transform child in source.transform.children.ToList())
            {
                GameObject childCopy = CloneTree(child.gameObject, copy.transform, map);
                childCopy.activeSelfField = child.gameObject.activeSelf;
            }
            return copy;
        }

        /// <summary>
        /// The engine's own objects copy all their state; scripts copy their serialized fields.
        /// </summary>
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Transform) && t != typeof(Component) &&
                 t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                                    BindingFlags.DeclaredOnly))
                {
                    if (!engine && !IsSerialized(f)) continue;
                    f.SetValue(target, CopyValue(f.GetValue(source), map, engine));
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() :
                f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ?
                    f.FieldType.GetGenericArguments()[0] : f.FieldType;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
                   (t.IsValueType && t.Assembly == typeof(Object).Assembly) ||
                   (t.IsSerializable && t.Namespace != "System" && !t.IsGenericType);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, bool engine)
        {
            switch (value)
            {
                case null:
                    // A null stays null in the copy. In Unity, a serialized script field that
                    // holds a null array, List or serializable class comes out of Instantiate as
                    // an empty array, an empty list or a new instance.
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map, engine), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(CopyValue(item, map, engine));
                    return listCopy;
                case IDictionary dictionary when engine:
                    IDictionary dictionaryCopy = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry e in dictionary) dictionaryCopy[e.Key] = CopyValue(e.Value, map, true);
                    return dictionaryCopy;
            }
            Type type = value.GetType();
            if (type.IsValueType || engine || !type.IsSerializable) return value;
            object copy = Activator.CreateInstance(type, true);
            CopyFields(value, copy, map);
            return copy;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }
}
