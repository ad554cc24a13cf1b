// Stand-in for the Unity engine's player loop and scene loading, not the engine: it sends the
// scripts their messages, runs frames, hands clicks on and builds the scenes the build holds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        // The scenes the build holds, by name, each with what creates its objects.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string sceneName = "";
        public static int screenWidth = 1920, screenHeight = 1080;

        public static IEnumerable<GameObject> activeObjects => objects.Where(o => o.activeInHierarchy).ToList();

        // A message is looked up by name on the most-derived class first, private methods
        // included, and only the first one found runs. An exception is logged and the game goes on.
        public static bool send(Component target, string message, params object[] args)
        {
            MethodInfo method = null;
            for (Type type = target.GetType(); method == null && type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
                method = type.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null || !(target is MonoBehaviour))
                return false;
            guard(() => method.Invoke(target, args));
            return true;
        }

        public static void guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        internal static void wake(Component component)
        {
            if (!(component is Behaviour behaviour) || behaviour.destroyed)
                return;
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                send(behaviour, "Awake");
            }
            if (behaviour.enabled)
                send(behaviour, "OnEnable");
        }

        internal static void wake(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToList())
                wake(component);
            foreach (Transform child in gameObject.transform.children.ToList())
                if (child.owner.activeSelf)
                    wake(child.owner);
        }

        static bool running(Behaviour behaviour) => !behaviour.destroyed && behaviour.enabled && behaviour.owner.activeInHierarchy;

        // One frame: Start for the scripts not started yet (those added during this frame wait
        // for the next), then Update, then OnRenderImage on the active cameras' objects.
        public static void frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            List<MonoBehaviour> scripts = activeObjects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour script in scripts)
                if (running(script) && !script.started)
                {
                    script.started = true;
                    send(script, "Start");
                }
            foreach (MonoBehaviour script in scripts)
                if (running(script) && script.started)
                    send(script, "Update");
            foreach (GameObject camera in activeObjects.Where(o => o.GetComponent<Camera>()?.enabled == true))
                foreach (MonoBehaviour script in camera.components.OfType<MonoBehaviour>().Where(running).ToList())
                    send(script, "OnRenderImage", new RenderTexture(screenWidth, screenHeight, 0), new RenderTexture(screenWidth, screenHeight, 0));
        }

        // The player clicks an object: OnMouseDown, or OnPointerClick for a pointer-click handler.
        public static void click(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToList())
            {
                send(component, "OnMouseDown");
                if (component is IPointerClickHandler handler)
                    guard(() => handler.OnPointerClick(new PointerEventData()));
            }
        }

        public static void loadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.Log("Scene '" + name + "' is not in the build.");
                return;
            }
            foreach (GameObject gameObject in objects.ToList())
                Object.Destroy(gameObject);
            sceneName = name;
            build();
        }

        internal static T find<T>() where T : Object
            => activeObjects.SelectMany(o => o.components).Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        // An inactive object serves as a prefab: the copy is made active, and references within
        // the copied hierarchy (fields, arrays, listeners) point at the copy.
        internal static GameObject instantiate(GameObject original)
        {
            var copies = new Dictionary<object, object>();
            GameObject copy = copyTree(original, null, copies);
            foreach (Component component in copies.Values.OfType<Component>())
                foreach (FieldInfo field in fields(component.GetType()))
                    field.SetValue(component, remap(field.GetValue(component), copies));
            // The copy is always made active, unlike Unity, whose Instantiate gives a copy with
            // the original's own active state.
            copy.SetActive(true);
            return copy;
        }

        static GameObject copyTree(GameObject original, Transform parent, Dictionary<object, object> copies)
        {
            GameObject copy = new GameObject(original.name + (parent == null ? "(Clone)" : ""));
            copy.SetActive(false);
            copy.transform.parent = parent;
            copies[original] = copy;
            foreach (Component component in original.components)
            {
                Component clone = (Component)memberwiseCopy(component);
                clone.owner = copy;
                if (clone is Behaviour behaviour)
                    behaviour.awoken = behaviour.started = false;
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in original.transform.children)
                copyTree(child.owner, copy.transform, copies).SetActive(child.owner.activeSelf);
            return copy;
        }

        static object memberwiseCopy(object original)
            => typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);

        static IEnumerable<FieldInfo> fields(Type type)
        {
            for (; type != typeof(Component) && type != null; type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!field.IsInitOnly)
                        yield return field;
        }

        static object remap(object value, Dictionary<object, object> copies)
        {
            if (value != null && copies.TryGetValue(value, out object copy))
                return copy;
            if (value is Object[] array)
            {
                Array mapped = (Array)array.Clone();
                for (int i = 0; i < mapped.Length; i++)
                    mapped.SetValue(remap(array.GetValue(i), copies), i);
                return mapped;
            }
            if (value is UnityEventBase unityEvent)
                return unityEvent.copy(call => remapCall(call, copies));
            return value;
        }

        // A listener on a copied component, or a closure over one, is bound to the copy.
        static Delegate remapCall(Delegate call, Dictionary<object, object> copies)
        {
            if (call?.Target == null)
                return call;
            object target = remap(call.Target, copies);
            if (target == call.Target && call.Target.GetType().Name.Contains("<>"))
            {
                target = memberwiseCopy(call.Target);
                foreach (FieldInfo field in target.GetType().GetFields())
                    field.SetValue(target, remap(field.GetValue(target), copies));
            }
            return Delegate.CreateDelegate(call.GetType(), target, call.Method);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The scene is torn down and built at once, inside the call, while Unity loads it in the
        /// next frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.loadScene(sceneName);
        /// <summary>
        /// The index is ignored and the current scene is returned, unlike Unity, which returns the
        /// loaded scene at that index.
        /// </summary>
        public static Scene GetSceneAt(int index) => new Scene { name = Engine.sceneName };
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData { }
}
