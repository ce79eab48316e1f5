// Stand-in for the Unity engine, which does not run here: only the members that the plug-in and
// its start call. Objects, their children and components live in memory; a component's Awake is
// called, as the engine calls it, once its object is active.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component
    {
        private bool awake;

        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        // Through reflection, as the engine does, so a Harmony patch of Awake runs too.
        internal void Wake()
        {
            if (awake)
            {
                return;
            }
            awake = true;
            GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
                ?.Invoke(this, null);
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parent;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class GameObject
    {
        private readonly List<Component> components = new List<Component>();
        private bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public string name { get; set; }

        public Transform transform { get; }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            // Only the object's own flag is checked here; Unity wakes a component only when its
            // object is active in the hierarchy, parents included.
            if (activeSelf)
            {
                component.Wake();
            }
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T match)
                {
                    return match;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive) where T : Component
        {
            T[] matches = GetComponentsInChildren<T>(includeInactive);
            return matches.Length > 0 ? matches[0] : null;
        }

        // The object itself first, then its children depth-first.
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            var matches = new List<T>();
            Collect(this, includeInactive, matches);
            return matches.ToArray();
        }

        private static void Collect<T>(GameObject gameObject, bool includeInactive, List<T> matches) where T : Component
        {
            if (!includeInactive && !gameObject.activeSelf)
            {
                return;
            }
            foreach (Component component in gameObject.components)
            {
                if (component is T match)
                {
                    matches.Add(match);
                }
            }
            foreach (Transform child in gameObject.transform.children)
            {
                Collect(child.gameObject, includeInactive, matches);
            }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
            {
                // Only this object's components wake in the stub; Unity, on activation, also wakes
                // those of its active children.
                foreach (Component component in components.ToArray())
                {
                    component.Wake();
                }
            }
        }
    }

    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom
    }

    public class AudioSource : Component
    {
        public float volume = 1f;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
    }
}
