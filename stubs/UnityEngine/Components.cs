// Stand-in for the Unity engine: built-in components and assets (Camera, Canvas, Animator, AudioSource, renderers, Sprite, TextAsset)
// and Handheld.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Fixed at 5 and not settable, while Unity's orthographicSize is a property that can be
        /// changed; ViewportToWorldPoint always maps as an orthographic camera of this size.
        /// </summary>
        const float orthographicSize = 5f;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.all)
                    if (!g.destroyed && g.tag == "MainCamera" && g.activeInHierarchy)
                    {
                        Camera c = g.GetComponent<Camera>();
                        if (c is not null && c.enabled) return c;
                    }
                return null;
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographicSize, halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - 0.5f) * 2 * halfWidth, p.y + (position.y - 0.5f) * 2 * halfHeight, p.z + position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    /// <summary>A parameter store that remembers the last state played.</summary>
    public class Animator : Behaviour
    {
        public string currentState;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void Play(string stateName) { currentState = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
    }

    public sealed class AudioSource : Behaviour
    {
        /// <summary>
        /// Both do nothing here: no clip is played or stopped, unlike Unity's AudioSource.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }

    public static class Handheld
    {
        /// <summary>
        /// Does nothing here, while Unity vibrates the device on phones.
        /// </summary>
        public static void Vibrate() { }
    }

    public class Renderer : Component
    {
        Material sharedMaterial;
        public bool enabled { get; set; } = true;
        public Material material { get { return sharedMaterial ??= new Material(); } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public sealed class Sprite : Object { }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
