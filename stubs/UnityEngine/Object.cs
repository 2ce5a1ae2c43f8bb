// Stand-in for the Unity engine (UnityEngine.Object): names, identity, the "destroyed equals null"
// rule, Instantiate (clones a hierarchy with its components' fields), Destroy at the end of the frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        int m_id = System.Threading.Interlocked.Increment(ref s_nextId);
        string m_name;
        internal bool m_destroyed;

        public virtual string name { get { return m_name ?? ""; } set { m_name = value; } }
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
        /// <summary>
        /// allowDestroyingAssets is ignored, so any live object is destroyed at once; Unity refuses
        /// to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (IsAlive(obj)) obj.DestroyNow(); }
        public static void DestroyObject(Object obj) { Destroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // For a child GameObject, or a component on one, this stub marks the root of its
            // hierarchy to survive loads. Unity instead only warns that DontDestroyOnLoad works
            // for root GameObjects and leaves the object unmarked.
            if (go != null) go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }

        internal virtual void DestroyNow() { m_destroyed = true; }
        /// <summary>A copy of this asset for Instantiate (a new object with the same contents).</summary>
        internal virtual Object CloneAsset() { return (Object)MemberwiseClone(); }
        internal void NewIdentity() { m_id = System.Threading.Interlocked.Increment(ref s_nextId); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, true, null, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, position, rotation); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, position, rotation); }

        /// <summary>
        /// Copies an object. A GameObject (or a component's GameObject) is copied with its whole hierarchy: engine
        /// components keep all their state; scripts are constructed anew and get copies of their serialized fields
        /// (public or [SerializeField]), with references into the copied hierarchy pointing at the copies, while their
        /// other fields keep the values their constructor gives. Without a parent the copy is a root object where the
        /// original stands in the world; the copy wakes (Awake, OnEnable) once it is in place.
        /// </summary>
        static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp != null) go = comp.gameObject;
            if (go == null)
            {
                Object copy = original.CloneAsset();
                copy.NewIdentity();
                copy.m_name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject rootClone = CloneHierarchy(go, null, map);
            rootClone.name = go.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyComponent(c, (Component)pair.Value, map);
            Transform ot = go.transform, rt = rootClone.transform;
            if (parent == null)
            {
                rt.localPosition = ot.position; rt.localRotation = ot.rotation; rt.localScale = ot.lossyScale;
            }
            else
            {
                rt.SetParent(parent, false);
                if (worldPositionStays) { rt.position = ot.position; rt.rotation = ot.rotation; rt.SetWorldScale(ot.lossyScale); }
            }
            if (position.HasValue) rt.position = position.Value;
            if (rotation.HasValue) rt.rotation = rotation.Value;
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
            Transform st = src.transform, dt = st.GetType() == typeof(Transform) ? dst.transform : dst.ReplaceTransform(st.GetType());
            map[st] = dt;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            if (st is RectTransform sr) ((RectTransform)dt).CopyLayout(sr);
            if (parent != null) dt.SetParent(parent, false);
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component cc;
                if (IsEngineType(c.GetType()))
                {
                    cc = (Component)c.MemberwiseClone();
                    cc.NewIdentity();
                    cc.ResetForClone();
                }
                else
                {
                    cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    if (c is Behaviour b) ((Behaviour)cc).m_enabled = b.m_enabled;
                }
                cc.m_gameObject = dst;
                dst.m_components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.m_children.ToArray()) CloneHierarchy(child.gameObject, dt, map);
            return dst;
        }

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        /// <summary>Engine components: references (and arrays of references, and events' persistent calls) into the copied
        /// hierarchy are pointed at the copies. Scripts: every serialized field is copied as the engine serializes it.</summary>
        static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool engine = IsEngineType(src.GetType());
            for (Type t = dst.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                if (!engine && IsEngineType(t)) break;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine)
                    {
                        if (f.IsInitOnly) continue;
                        object v = f.GetValue(src);
                        if (v is Object || v is Object[]) f.SetValue(dst, CopyValue(v, f.FieldType, map, 0));
                        // An event's persistent calls go with the copy, to the copies of their scripts.
                        else if (v is Events.UnityEventBase e)
                            foreach (var c in e.m_PersistentCalls)
                                ((Events.UnityEventBase)f.GetValue(dst)).m_PersistentCalls.Add(new KeyValuePair<Object, string>((Object)CopyValue(c.Key, typeof(Object), map, 0), c.Value));
                    }
                    else if (IsSerializedField(f)) f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, 0));
                }
            }
        }

        /// <summary>A new script's serialized fields as the engine gives them: an array or list empty, a [Serializable]
        /// class or struct made, never null.</summary>
        internal static void InitSerializedFields(Component c)
        {
            for (Type t = c.GetType(); t != null && !IsEngineType(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerializedField(f) && !typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null)
                        f.SetValue(c, CopyValue(null, f.FieldType, null, 0));
        }

        static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType);
        }
        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && !IsList(t.GetElementType()) && IsSerializableType(t.GetElementType());
            if (IsList(t)) { Type e = t.GetGenericArguments()[0]; return !e.IsArray && !IsList(e) && IsSerializableType(e); }
            if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsGenericType && typeof(System.Collections.IDictionary).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        const int MaxSerializationDepth = 10;
        static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            // A value kept as an object (a delegate's parameter: a number, a string, an enum) is the same value.
            if (typeof(Object).IsAssignableFrom(type) || type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(object)) return v;
            if (type.IsArray)
            {
                if (v == null) return Array.CreateInstance(type.GetElementType(), 0);
                var a = (Array)v;
                Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), type.GetElementType(), map, depth), i);
                return copy;
            }
            if (IsList(type))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                Type e = type.GetGenericArguments()[0];
                if (v != null) foreach (object item in (System.Collections.IList)v) list.Add(CopyValue(item, e, map, depth));
                return list;
            }
            if (v is AnimationCurve curve) return new AnimationCurve(curve.keys) { preWrapMode = curve.preWrapMode, postWrapMode = curve.postWrapMode };
            if (v is Gradient gradient) { var g = new Gradient(); g.SetKeys(gradient.colorKeys, gradient.alphaKeys); return g; }
            if (IsEngineType(type) && type.IsValueType) return v;
            if (depth >= MaxSerializationDepth) return type.IsValueType ? Activator.CreateInstance(type) : null;
            // A [Serializable] class or struct is copied field by field; the engine has no null for it.
            object target;
            try { target = Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return v; }
            if (v == null) return target;
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerializedField(f)) f.SetValue(target, CopyValue(f.GetValue(v), f.FieldType, map, depth + 1));
            return target;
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
            // The engine's array has the asked element type (callers cast it, as HaObject[]).
            Array typed = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) typed.SetValue(found[i], i);
            return (Object[])typed;
        }
    }
}
