// Stand-in for the engine (UnityEngine): objects, components, messages and the frame loop, only
// what the scripts use plus what a host needs to build objects and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destruction takes effect at once here, marking the object and its components and taking
        /// it off the live list, whereas Unity destroys at the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                GameObject.live.Remove(gameObject);
                gameObject.components.ForEach(c => c.destroyed = true);
            }
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            copy.transform.position = position;
            copy.components.AddRange(original.components.Select(c => c.CopyTo(copy)));
            copy.SendMessage("Awake");
            return copy;
        }

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => Host.Live().OfType<T>().ToArray();
    }

    public enum FindObjectsSortMode { None }

    public class GameObject : Object
    {
        // The objects of the scene that runs; a prefab stays out of it.
        public static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "GameObject", bool prefab = false)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            if (!prefab) live.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.type) == null) AddComponent(required.type);
            }
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            component.Send("Awake", null);
            return component;
        }

        Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        public bool CompareTag(string tag) => this.tag == tag;

        // Calls the named method, public or not, on every component that has it.
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no component handles is silently skipped in this stub, unlike Unity,
            // whose default options log an error when a message has no receiver.
            foreach (Component component in components.ToArray()) component.Send(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);

        internal Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }

        internal void Send(string methodName, object value)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (!destroyed && method != null) method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    public class Transform : Component
    {
        public Vector3 position;

        public void Translate(Vector3 translation) => position += translation;
    }

    public class MonoBehaviour : Component
    {
        public static void print(object message) => Debug.Log(message);

        // Runs to the first yield at once; the frames resume it.
        public void StartCoroutine(IEnumerator routine) => Host.Resume(this, routine);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type) => this.type = type;
    }

    public class Animator : Component
    {
        public string trigger;

        public void SetTrigger(string name) => trigger = name;
    }

    /// <summary>
    /// The engine's frame loop for a host: one call runs one frame.
    /// </summary>
    public static class Host
    {
        static float clock;
        static readonly HashSet<Component> started = new HashSet<Component>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float until)> routines = new List<(MonoBehaviour, IEnumerator, float)>();

        internal static Component[] Live() => GameObject.live.SelectMany(g => g.components).ToArray();

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) routines.Add((owner, routine, clock + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
        }

        public static void Frame(float deltaTime = 0.02f)
        {
            Time.deltaTime = deltaTime;
            clock += deltaTime;
            foreach (Component component in Live())
            {
                if (started.Add(component)) component.Send("Start", null);
            }
            // FixedUpdate runs once per frame with the frame's deltaTime, unlike Unity, which runs
            // it on its own fixed timestep, zero or several times a frame.
            Send("FixedUpdate");
            foreach (Rigidbody2D body in Live().OfType<Rigidbody2D>()) body.transform.position += (Vector3)(body.linearVelocity * deltaTime);
            Send("Update");
            foreach (var r in routines.Where(r => r.owner == null || r.until <= clock).ToArray())
            {
                routines.Remove(r);
                if (r.owner != null) Resume(r.owner, r.routine);
            }
            Send("LateUpdate");
            Input.keysDown.Clear();
        }

        static void Send(string methodName)
        {
            foreach (Component component in Live().Where(started.Contains)) component.Send(methodName, null);
        }
    }
}
