// Stand-in for the Unity player's loop, Time, Debug and Resources: not the engine, only what the
// game's scripts and example/ call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The scene and its frames, which Unity runs itself and which example/ runs here.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> Scene = new List<GameObject>();

        /// <summary>
        /// Empties the scene and the prefabs, before a scene is built.
        /// </summary>
        public static void Clear()
        {
            Scene.Clear();
            Resources.Prefabs.Clear();
        }

        /// <summary>
        /// Starts each component of an active object not yet started, then updates each active
        /// one; objects made during this frame start in the next.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            GameObject[] objects = Scene.ToArray();
            foreach (MonoBehaviour behaviour in Behaviours(objects).Where(b => !b.Started))
            {
                behaviour.Started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Behaviours(objects).Where(b => b.Started))
            {
                Call(behaviour, "Update");
            }
        }

        private static IEnumerable<MonoBehaviour> Behaviours(GameObject[] objects)
        {
            return objects.SelectMany(go => go.Components.OfType<MonoBehaviour>().ToArray()
                .Where(behaviour => go.activeSelf && Scene.Contains(go)));
        }

        /// <summary>
        /// Calls a method without parameters, public or private, when the component has one.
        /// </summary>
        internal static void Call(Component component, string methodName)
        {
            MethodInfo method = component.GetType().GetMethod(methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (method == null) return;
            method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// Keeps an object outside the scene as the prefab of its name.
        /// </summary>
        public static void Store(GameObject prefab)
        {
            Engine.Scene.Remove(prefab);
            Prefabs[prefab.name] = prefab;
        }

        public static Object Load(string path)
        {
            GameObject prefab;
            Prefabs.TryGetValue(path, out prefab);
            return prefab;
        }
    }
}
