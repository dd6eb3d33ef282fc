// Stand-in for UnityEngine's Object (engine not available here): name, destroyed-is-null, Instantiate (deep clone), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get { Component c = this as Component; return c != null && c.m_GameObject is not null ? c.m_GameObject.m_Name : m_Name; }
            set { Component c = this as Component; if (c != null && c.m_GameObject is not null) c.m_GameObject.m_Name = value; else m_Name = value; }
        }

        // A destroyed object equals null, as in the engine.
        private static bool IsNull(Object o) { return o is null || o.m_Destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && o is null) return false;
            return this == o;
        }

        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // ---- Instantiate ----

        public static Object Instantiate(Object original) { return Clone(original, false, default(Vector3), default(Quaternion), null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, true, position, rotation, parent); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, false, default(Vector3), default(Quaternion), null); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, true, position, rotation, null); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, true, position, rotation, parent); }

        private static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation, Transform parent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if (source is null && original is Component) source = ((Component)original).m_GameObject;
            if (source is null)
            {
                // An object that is neither a GameObject nor a Component is copied shallowly here,
                // so its reference fields stay shared with the original; Unity copies its
                // serialized data instead.
                Object copy = (Object)original.MemberwiseClone();
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            Engine.building++; // no Awake until the copy is complete
            try
            {
                root = CloneTree(source, map, pairs);
                root.m_Name = source.m_Name + "(Clone)";
                foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
                Transform t = root.transform;
                if (parent is not null) t.SetParent(parent, false);
                if (placed)
                {
                    t.position = position;
                    t.rotation = rotation;
                }
                else if (parent is null)
                {
                    t.m_LocalPosition = source.transform.position;
                    t.m_LocalRotation = source.transform.rotation;
                }
            }
            finally
            {
                Engine.building--;
            }
            if (Engine.building == 0) Engine.Activate(root);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(source.m_Name);
            go.m_Tag = source.m_Tag;
            go.layer = source.layer;
            go.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = go;
            Transform st = source.transform, t = go.transform;
            map[st] = t;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in st.m_Children.ToArray())
            {
                GameObject cc = CloneTree(child.m_GameObject, map, pairs);
                cc.transform.m_Parent = t;
                t.m_Children.Add(cc.transform);
            }
            return go;
        }

        // Fields as the engine serializes them: the game's public / [SerializeField] fields; everything of the engine's own types.
        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            Behaviour sb = source as Behaviour;
            if (sb != null) ((Behaviour)target).m_Enabled = sb.m_Enabled;
            for (Type k = source.GetType(); k != null && !IsCoreType(k); k = k.BaseType)
            {
                bool engineType = k.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!engineType && (typeof(Delegate).IsAssignableFrom(f.FieldType) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
                    f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
                }
            }
        }

        private static bool IsCoreType(Type k)
        {
            return k == typeof(object) || k == typeof(Object) || k == typeof(Component) || k == typeof(Behaviour) || k == typeof(MonoBehaviour) || k == typeof(Transform);
        }

        // References into the cloned hierarchy point at the clones; arrays, lists and [Serializable] data are copied.
        private static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if (o is not null)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : v;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || depth > 7) return v;
            Array a = v as Array;
            if (a != null)
            {
                // Arrays of more than one dimension are copied shallowly here; Unity does not
                // serialize them, so its clone keeps the value its own constructor gives.
                if (a.Rank != 1) return a.Clone();
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList r = (IList)Activator.CreateInstance(t, src.Count);
                foreach (object e in src) r.Add(CopyValue(e, map, depth + 1));
                return r;
            }
            // Framework types other than arrays and List<T>, such as a Dictionary, are shared by
            // reference with the clone here; Unity does not serialize them, so its clone keeps its
            // own initial value.
            if (t.Assembly == typeof(object).Assembly || t.Namespace == "UnityEngine") return v;
            if (t.IsValueType)
            {
                // v is a boxed copy already: fix its references in place.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(v, CopyValue(f.GetValue(v), map, depth + 1));
                return v;
            }
            // A class without [Serializable] is shared by reference with the clone here; Unity
            // does not serialize such a field, so its clone keeps its own initial value.
            if (!t.IsDefined(typeof(SerializableAttribute), false)) return v;
            object copy;
            try { copy = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(t); }
            bool engineType = t.Assembly == typeof(Object).Assembly;
            for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                }
            return copy;
        }

        // ---- Destroy ----

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj)) Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go is null && target is Component) go = ((Component)target).m_GameObject;
            if (go is null) return;
            // A child object marks the root of its hierarchy here, unlike Unity, whose
            // DontDestroyOnLoad works only for root objects.
            go.transform.root.m_GameObject.m_DontDestroy = true;
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.FindAll(typeof(T), false)) list.Add((T)o);
            return list.ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindAll(type, true)) return o;
            return null;
        }

        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            List<Object> found = Engine.FindAll(type, true, includeInactive);
            return found.Count > 0 ? found[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type) { return Engine.FindAll(type, false).ToArray(); }

        public static Object[] FindObjectsOfType(Type type, bool includeInactive) { return Engine.FindAll(type, false, includeInactive).ToArray(); }
    }
}
