// Plain stand-in for the Unity engine, written from what the scripts call: game objects, their
// components and their active state in the hierarchy.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Player.objects.Add(this);
        }

        // Active when it and all its parents are active.
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Any tag is accepted here and an unmatched one gives null; Unity throws when the tag is
        /// not defined in its tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Player.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Player.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (!value)
            {
                Player.StopCoroutines();
            }
            else if (activeInHierarchy)
            {
                // Only Awake is sent on activation; Unity also sends OnEnable, which this stub
                // never sends.
                Player.Awaken(this);
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            if (activeInHierarchy)
            {
                found.AddRange(components.OfType<T>());
                foreach (Transform child in transform.children)
                {
                    found.AddRange(child.gameObject.GetComponentsInChildren<T>());
                }
            }
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Player.behaviours.Add(behaviour);
                if (activeInHierarchy)
                {
                    Player.Awaken(this);
                }
            }
            return component;
        }
    }
}
