// Plain stand-in for the Unity engine, written from what the scripts call: objects, components,
// behaviours and what a coroutine may yield.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        // Removed at the end of the frame; from then on the object compares equal to null.
        public static void Destroy(Object obj) => Player.Destroy(obj);

        // A live copy of a prefab: the whole hierarchy with its serialized values, with no parent.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)(Object)Player.Instantiate((GameObject)(Object)original, position, rotation);

        public static T[] FindObjectsOfType<T>() where T : Component => Player.Active<T>();

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // Runs the coroutine at once to its first yield; the player loop resumes it after that.
        public void StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }
}
