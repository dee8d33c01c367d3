// Stand-in for the Unity engine: Component, Behaviour, Transform and RectTransform (positions without rotation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectRef;

        public GameObject gameObject { get { return gameObjectRef; } }
        public Transform transform { get { return gameObjectRef.transform; } }
        public string tag { get { return gameObjectRef.tag; } set { gameObjectRef.tag = value; } }

        public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectRef.GetComponent(type); }
        public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObjectRef.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { gameObjectRef.SendMessage(methodName); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObjectRef.SendMessage(methodName, options); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb)
                {
                    // Turning a MonoBehaviour off only clears onEnableDone and calls no OnDisable,
                    // unlike Unity, which calls OnDisable when a behaviour is disabled.
                    if (value) Engine.Activate(mb);
                    else mb.onEnableDone = false;
                }
            }
        }
    }

    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        Vector3 local;
        Vector3 scale = Vector3.one;
        Vector3 rightAxis = Vector3.right;

        public Vector3 localPosition { get { return local; } set { local = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }

        public Vector3 position
        {
            get { return parentTransform is null ? local : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, local); }
            set { local = parentTransform is null ? value : Vector3.Unscale(value + -parentTransform.position, parentTransform.lossyScale); }
        }

        internal Vector3 lossyScale
        {
            get { return parentTransform is null ? scale : Vector3.Scale(parentTransform.lossyScale, scale); }
        }

        // Rotation is not modelled; the right axis is kept as set.
        public Vector3 right { get { return rightAxis; } set { rightAxis = value.normalized; } }

        public Transform parent { get { return parentTransform; } }

        internal Transform root
        {
            get { Transform t = this; while (t.parentTransform is not null) t = t.parentTransform; return t; }
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + translation;
        }

        public void SetParent(Transform p)
        {
            Vector3 world = position, worldScale = lossyScale;
            SetParentKeepLocal(p);
            position = world;
            scale = p is null ? worldScale : Vector3.Unscale(worldScale, p.lossyScale);
        }

        internal void SetParentKeepLocal(Transform p)
        {
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive != nowActive)
            {
                if (nowActive) Engine.HierarchyActivated(gameObject);
                else Engine.HierarchyDeactivated(gameObject);
            }
        }

        public int GetSiblingIndex()
        {
            if (parentTransform is not null) return parentTransform.children.IndexOf(this);
            int i = 0;
            foreach (GameObject g in Engine.all)
            {
                if (g == gameObject) return i;
                if (!g.destroyed && g.transform.parentTransform is null && g.IsAsset == gameObject.IsAsset) i++;
            }
            return 0;
        }

        public void SetSiblingIndex(int index)
        {
            // On a root object this returns without reordering anything, whereas Unity moves a
            // root object among the scene's root objects.
            if (parentTransform is null) return;
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        internal void CopyFrom(Transform src)
        {
            local = src.local;
            scale = src.scale;
            rightAxis = src.rightAxis;
            if (this is RectTransform r && src is RectTransform s) r.CopyRect(s);
        }

        internal void TakeOver(Transform old)
        {
            CopyFrom(old);
            parentTransform = old.parentTransform;
            if (parentTransform is not null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform c in children) c.parentTransform = this;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            // Size comes from sizeDelta alone and the anchors are ignored, whereas Unity also adds
            // the parent's size times the anchor spread (anchorMax minus anchorMin); the two agree
            // only while the anchors coincide, as they do with the defaults.
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        internal void CopyRect(RectTransform s)
        {
            sizeDelta = s.sizeDelta; pivot = s.pivot; anchorMin = s.anchorMin; anchorMax = s.anchorMax;
        }
    }
}
