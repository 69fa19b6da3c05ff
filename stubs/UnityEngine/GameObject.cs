// Stand-in for Unity's GameObject: holds components and runs their messages (Awake, Start, Update,
// OnDestroy) as the engine does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        private readonly List<MonoBehaviour> _components = new List<MonoBehaviour>();

        public GameObject(string name)
        {
            this.name = name;
        }

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T { gameObject = this };
            _components.Add(component);
            RunMessage(component, "Awake");
            return component;
        }

        /// <summary>
        /// A message no component defines is skipped silently here, unlike Unity's SendMessage,
        /// which by default logs an error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour component in _components.ToArray())
            {
                RunMessage(component, methodName);
            }
        }

        private static void RunMessage(MonoBehaviour component, string methodName)
        {
            MethodInfo method = component.GetType().GetMethod(methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            method?.Invoke(component, null);
        }
    }
}
