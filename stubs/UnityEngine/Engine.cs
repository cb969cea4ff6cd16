// Stand-in for the Unity engine's player loop (not the engine itself): it keeps the scene's
// objects, calls the scripts' callbacks by name as the engine does, runs coroutines and destroys
// objects at the end of the frame. The host (example/) loads a scene and runs its frames here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> pendingDestroys = new List<Object>();
        internal static bool loading;
        internal static int frameCount;

        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The live objects of the scene, in creation order.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Clears the scene, time, input and screen output, as a fresh start of the app.</summary>
        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            frameCount = 0;
            Time.Reset();
            Input.Clear();
            GUI.labels.Clear();
            Application.hasQuit = false;
        }

        /// <summary>While a scene is being built its scripts are not awoken: EndLoad wakes them all.</summary>
        public static void BeginLoad() => loading = true;

        public static void EndLoad()
        {
            loading = false;
            foreach (MonoBehaviour behaviour in behaviours.ToList())
                if (behaviour.gameObject.activeInHierarchy)
                    Awake(behaviour);
        }

        /// <summary>Runs one frame of the given real length.</summary>
        public static void Frame(float seconds)
        {
            frameCount++;
            Time.Advance(seconds);
            CallAll(null);
            // FixedUpdate runs exactly once each frame here, whatever the frame's length, unlike
            // Unity, which runs it zero or more times a frame to keep a fixed timestep.
            CallAll("FixedUpdate");
            CallAll("Update");
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.owner == null || !coroutine.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(coroutine);
                else if (coroutine.steppedInFrame < frameCount && Time.time >= coroutine.resumeAt && !Step(coroutine))
                    coroutines.Remove(coroutine);
            }
            CallAll("LateUpdate");
            GUI.labels.Clear();
            // OnGUI is called once a frame here, unlike Unity, which calls it at least twice a
            // frame, once for layout and once for repaint.
            CallAll("OnGUI");
            DestroyPending();
        }

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void Pause(bool goingToPause)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToList())
                if (behaviour.awoken && behaviour)
                    Invoke(behaviour, Find(behaviour.GetType(), "OnApplicationPause", typeof(bool)), goingToPause);
        }

        private static bool IsLive(MonoBehaviour b) => b && b.awoken && b.enabled && b.gameObject.activeInHierarchy;

        private static IEnumerable<MonoBehaviour> Live() => behaviours.ToList().Where(IsLive);

        // Start comes first, once, for a script that has not had it yet.
        private static void CallAll(string method)
        {
            foreach (MonoBehaviour behaviour in Live())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
                if (method != null && IsLive(behaviour))
                    Call(behaviour, method);
            }
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken)
                return;
            behaviour.awoken = true;
            Call(behaviour, "Awake");
        }

        internal static void AwakeTree(GameObject gameObject)
        {
            if (loading || !gameObject.activeInHierarchy)
                return;
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                Awake(behaviour);
            foreach (Transform child in gameObject.transform)
                AwakeTree(child.gameObject);
        }

        internal static void Call(MonoBehaviour behaviour, string method) =>
            Invoke(behaviour, Find(behaviour.GetType(), method));

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        private static MethodInfo Find(Type type, string method, params Type[] parameters)
        {
            if (!methods.TryGetValue((type, method), out MethodInfo found))
                methods[(type, method)] = found = Search(type, method, parameters);
            return found;
        }

        private static MethodInfo Search(Type type, string method, Type[] parameters)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo info = t.GetMethod(method, Declared, null, parameters, null);
                if (info != null)
                    return info;
            }
            return null;
        }

        private static void Invoke(MonoBehaviour behaviour, MethodInfo method, params object[] arguments)
        {
            if (method == null)
                return;
            try
            {
                method.Invoke(behaviour, arguments);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        // Runs a coroutine to its next yield; false when it has ended.
        internal static bool Step(Coroutine coroutine)
        {
            coroutine.steppedInFrame = frameCount;
            try
            {
                if (!coroutine.routine.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return false;
            }
            WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.resumeAt = wait == null ? 0f : Time.time + wait.seconds;
            return true;
        }

        internal static void Destroy(Object obj)
        {
            if (!(obj is null))
                pendingDestroys.Add(obj);
        }

        private static void DestroyPending()
        {
            foreach (Object obj in pendingDestroys.ToList())
            {
                if (obj is GameObject gameObject)
                {
                    gameObject.transform.SetParent(null);
                    DestroyTree(gameObject);
                }
                else
                {
                    obj.destroyed = true;
                    if (obj is Component component)
                        component.gameObject.components.Remove(component);
                }
            }
            pendingDestroys.Clear();
            behaviours.RemoveAll(b => !b);
        }

        private static void DestroyTree(GameObject gameObject)
        {
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            foreach (Transform child in gameObject.transform)
                DestroyTree(child.gameObject);
        }

        // Copies a GameObject and its children with their components' fields: all fields of the
        // engine's own components, the public (serialized) fields of scripts.
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject clone = new GameObject(original.name + "(Clone)") { layer = original.layer, tag = original.tag };
            clone.SetActive(original.activeSelf);
            clone.transform.localScale = original.transform.localScale;
            clone.transform.position = original.transform.position;
            clone.transform.SetParent(parent);
            bool wasLoading = loading;
            loading = true;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                Component copy = clone.AddComponent(component.GetType());
                for (Type t = component.GetType(); t != typeof(Component); t = t.BaseType)
                    if (t != typeof(MonoBehaviour))
                        foreach (FieldInfo field in t.GetFields(Declared))
                            if (field.IsPublic || t.Assembly == typeof(Engine).Assembly)
                                field.SetValue(copy, field.GetValue(component));
                copy.OnCloned();
            }
            foreach (Transform child in original.transform)
                Clone(child.gameObject, clone.transform);
            loading = wasLoading;
            return clone;
        }
    }
}
