// Stand-in for Unity's Object, GameObject, Component, MonoBehaviour and Transform: not the engine,
// only the members the game's scripts and example/ call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Copies a GameObject into the scene with new components of the same types; of their
        /// public fields only those of enum, primitive and string type are copied.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = (GameObject)(Object)original;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.transform.position = source.transform.position;
            foreach (Component component in source.Components)
            {
                Component clone = copy.AddComponent(component.GetType());
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    Type type = field.FieldType;
                    if (type.IsEnum || type.IsPrimitive || type == typeof(string))
                    {
                        field.SetValue(clone, field.GetValue(component));
                    }
                }
            }
            copy.SetActive(source.activeSelf);
            return (T)(Object)copy;
        }

        public static void Destroy(Object obj)
        {
            Engine.Scene.Remove(obj as GameObject);
        }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.Scene.Where(go => go.activeSelf)
                .SelectMany(go => go.Components)
                .FirstOrDefault(component => type.IsInstanceOfType(component));
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        public Transform transform { get; } = new Transform();
        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// A new GameObject is part of the scene, as in Unity.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            Engine.Scene.Add(this);
        }

        public static GameObject Find(string name)
        {
            return Engine.Scene.FirstOrDefault(go => go.activeSelf && go.name == name);
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return Components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            Components.Add(component);
            return component;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>
        /// Calls the named method, public or private, on each component that has one.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (Component component in Components.ToArray())
            {
                Engine.Call(component, methodName);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool Started;
    }

    public class Transform
    {
        public Vector3 position { get; set; }
    }
}
