// Stand-in for the Unity engine (UnityEngine.Object): names, identity, the "destroyed equals null"
// rule, Instantiate (clones a hierarchy with its components' fields), Destroy at the end of the frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        string m_name;
        internal bool m_destroyed;

        public virtual string name { get { return m_name ?? ""; } set { m_name = value; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return m_id; }
        public override int GetHashCode() { return m_id; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !IsAlive(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }
        public static implicit operator bool(Object o) { return IsAlive(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null)) return !IsAlive(b);
            if (ReferenceEquals(b, null)) return !IsAlive(a);
            return false;
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            if (t <= 0f) EngineLoop.DestroyAtEndOfFrame(obj);
            else EngineLoop.DestroyLater(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (IsAlive(obj)) obj.DestroyNow(); }
        public static void DestroyObject(Object obj) { Destroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }

        internal virtual void DestroyNow() { m_destroyed = true; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            T clone = Instantiate(original);
            Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (t != null) t.SetParent(parent, worldPositionStays);
            return clone;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T clone = Instantiate(original, parent, false);
            Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = Instantiate(original);
            Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }
        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp != null) go = comp.gameObject;
            if (go == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.m_name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject rootClone = CloneHierarchy(go, null, map);
            rootClone.name = go.name + "(Clone)";
            foreach (var pair in map) if (pair.Key is Component c) RemapFields(c, (Component)pair.Value, map);
            rootClone.transform.SetParent(go.transform.parent, false);
            foreach (var pair in map) if (pair.Value is GameObject g) EngineLoop.Created(g);
            return comp != null ? map[comp] : rootClone;
        }

        static GameObject CloneHierarchy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, false);
            map[src] = dst;
            dst.m_activeSelf = src.m_activeSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            Transform st = src.transform, dt = dst.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            if (parent != null) dt.SetParent(parent, false);
            foreach (Component c in src.m_components)
            {
                if (c is Transform) continue;
                Component cc = (Component)c.MemberwiseClone();
                cc.m_gameObject = dst;
                cc.ResetForClone();
                dst.m_components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.m_children.ToArray()) CloneHierarchy(child.gameObject, dt, map);
            return dst;
        }

        static void RemapFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = dst.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(Object).IsAssignableFrom(f.FieldType) || f.IsInitOnly) continue;
                    if (f.GetValue(src) is Object v && map.TryGetValue(v, out Object mapped)) f.SetValue(dst, mapped);
                }
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in EngineLoop.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }
    }
}
