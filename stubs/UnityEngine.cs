// Stand-in for the Unity engine's core API, not the engine: only the members that the game's
// scripts and the start call, written from their callers. There is no renderer, physics or sound.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destruction is immediate here and sends no OnDisable or OnDestroy, unlike Unity, which
        /// destroys after the current frame's updates and sends OnDestroy.
        /// </summary>
        public static void Destroy(Object obj) => obj?.destroy();
        internal virtual void destroy() => destroyed = true;
        public static T FindObjectOfType<T>() where T : Object => Engine.find<T>();
        public static GameObject Instantiate(GameObject original) => Engine.instantiate(original);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { owner = this };
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.owner.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            // Deactivating sends no OnDisable here, unlike Unity.
            if (activeInHierarchy)
                Engine.wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { owner = this };
            components.Add(component);
            if (activeInHierarchy)
                Engine.wake(component);
            return component;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        // The object itself first, then its children, hidden ones included.
        public T GetComponentInChildren<T>()
        {
            // Unity's one-argument GetComponentInChildren skips inactive objects; this one
            // searches them too.
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null)
                    found = child.owner.GetComponentInChildren<T>();
            return found;
        }

        internal override void destroy()
        {
            base.destroy();
            Engine.objects.Remove(this);
            foreach (Component component in components)
                component.destroy();
            foreach (Transform child in transform.children.ToList())
                child.owner.destroy();
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        /// <summary>
        /// A destroyed component throws InvalidOperationException here; Unity throws
        /// MissingReferenceException.
        /// </summary>
        public GameObject gameObject => destroyed ? throw new InvalidOperationException(GetType().Name + " has been destroyed") : owner;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                // Disabling sends no OnDisable here, unlike Unity.
                bool enabling = value && !isEnabled;
                isEnabled = value;
                if (enabling && owner.activeInHierarchy)
                    Engine.send(this, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component
    {
        public Vector3 position, localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Debug
    {
        // What the engine caught from scripts; the example prints it, the tests read it.
        public static readonly List<Exception> exceptions = new List<Exception>();
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// The exception is only stored, not printed, unlike Unity, which writes it to the console.
        /// </summary>
        public static void LogException(Exception exception) => exceptions.Add(exception);
    }

    public static class Application
    {
        public static bool quit;
        public static void Quit()
        {
            quit = true;
            Debug.Log("Application.Quit: the run ends.");
        }
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url + ": this stand-in has no browser.");
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public class Camera : Behaviour { }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Light : Behaviour
    {
        public float intensity;
    }

    public class Renderer : Component
    {
        public Material material = new Material(null);
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader of that name, unlike Unity, which returns null for a shader
        /// it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        public Material(Shader shader) { this.shader = shader; }
        public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : default;
        public void SetColor(string property, Color value) => colors[property] = value;
        public Vector4 GetVector(string property) => vectors.TryGetValue(property, out Vector4 v) ? v : default;
        public void SetVector(string property, Vector4 value) => vectors[property] = value;
    }

    public class RenderTexture : Object
    {
        public int width, height;
        // What Graphics.Blit last drew into this image, and through which material.
        public RenderTexture source;
        public Material material;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public static class Graphics
    {
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
        {
            dest.source = source;
            dest.material = mat;
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
