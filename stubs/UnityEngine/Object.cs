// Stand-in for the Unity engine: UnityEngine.Object (fake null, Destroy, Instantiate, Find) and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int id = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public string name
        {
            get { return this is Component c && c.gameObject is not null ? c.gameObject.name : objectName; }
            set { if (this is Component c && c.gameObject is not null) c.gameObject.name = value; else objectName = value ?? ""; }
        }

        internal static bool IsNull(Object o) { return o is null || o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other is null && destroyed; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) Engine.pendingDestroy.Add((obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g is null) return;
            if (g.transform.parentTransform is null) g.dontDestroyOnLoad = true;
            else Debug.LogError("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject g in Engine.all)
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (Component c in g.components)
                        if (c is T t && !c.destroyed) return t;
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // The rotation argument is ignored, and this stub's Quaternion holds only w; Unity
            // applies the rotation to the clone's root.
            return (T)Clone(original, null, false, position);
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, true, null);
        }

        // Unity serializes the original and deserializes a copy: serialized fields are copied, references
        // into the copied hierarchy point at the copies, everything else keeps the field initialisers.
        static Object Clone(Object original, Transform parent, bool hasParent, Vector3? position)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            // An Object that is neither a GameObject nor a Component, such as a ScriptableObject,
            // is copied field by field here, non-serialized fields included, and keeps its name;
            // Unity copies only serialized fields and adds "(Clone)" to the name.
            if (srcRoot is null) return (Object)MemberwiseCloneOf(original);
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(srcRoot, map, pairs);
            root.name = srcRoot.name + "(Clone)";
            if (hasParent && parent is not null)
                root.transform.SetParentKeepLocal(parent);
            else
                root.transform.position = position ?? srcRoot.transform.position;
            foreach (var (src, dst) in pairs) CopySerialized(src, dst, dst.GetType(), map);
            foreach (var (_, dst) in pairs)
                if (dst is MonoBehaviour mb) Engine.Activate(mb);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name);
            g.activeSelf = src.activeSelf;
            g.tag = src.tag;
            g.layer = src.layer;
            map[src] = g;
            if (src.transform is RectTransform) g.EnsureRectTransform();
            g.transform.CopyFrom(src.transform);
            map[src.transform] = g.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in src.transform.children)
            {
                if (child.gameObject.destroyed) continue;
                GameObject cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.SetParentKeepLocal(g.transform);
            }
            return g;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object MemberwiseCloneOf(object o) { return memberwiseClone.Invoke(o, null); }

        static void CopySerialized(object src, object dst, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (engineType ? Attribute.IsDefined(f, typeof(NonSerializedAttribute)) : !IsSerialized(f)) continue;
                    object v = f.GetValue(src);
                    if (!CopyValue(v, f.FieldType, map, out object copy)) continue;
                    f.SetValue(dst, copy);
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || Attribute.IsDefined(f, typeof(NonSerializedAttribute))) return false;
            return f.IsPublic || Attribute.IsDefined(f, typeof(SerializeField));
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
                && Attribute.IsDefined(t, typeof(SerializableAttribute), false);
        }

        static bool CopyValue(object v, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = v;
            // Any struct is copied as is here, while Unity keeps only fields of serializable
            // types, so a struct without [Serializable] comes back as its default in a Unity
            // clone.
            if (v is null || v is string || type.IsValueType) return true;
            if (v is Object o) { copy = map.TryGetValue(o, out Object m) ? m : o; return true; }
            if (v is Array a)
            {
                var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { CopyValue(a.GetValue(i), arr.GetType().GetElementType(), map, out object e); arr.SetValue(e, i); }
                copy = arr;
                return true;
            }
            Type vt = v.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(vt);
                Type et = vt.GetGenericArguments()[0];
                foreach (object e in (IList)v) { CopyValue(e, et, map, out object ec); list.Add(ec); }
                copy = list;
                return true;
            }
            if (v is Events.UnityEventBase ev) { copy = ev.CloneFor(map); return true; }
            // The copy follows the value's runtime type, whereas Unity serializes a plain class
            // field by its declared type, so a subclass instance would come back as the base class
            // there.
            if (IsSerializableClass(vt))
            {
                copy = MemberwiseCloneOf(v);
                CopySerialized(v, copy, vt, map);
                return true;
            }
            return false;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;
        public SpaceAttribute() { height = 8; }
        public SpaceAttribute(float height) { this.height = height; }
    }
}
