// Stand-in for the Unity engine: the scene's objects and components, and the frame loop that runs the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

#pragma warning disable CS0660, CS0661
namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// This stub removes and marks the object at once; Unity delays actual destruction until
        /// after the current frame's update loop, so the object stays usable until then.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g)
            {
                GameObject.scene.Remove(g);
                foreach (var c in g.components) c.destroyed = true;
            }
            else if (obj is Component c) c.gameObject.components.Remove(c);
            obj.destroyed = true;
        }

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
    }

    public class GameObject : Object
    {
        // Stand-in only: the objects of the loaded scene.
        public static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            scene.Add(this);
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// Only the flag changes here; Unity also sends OnEnable or OnDisable to the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string tag) => this.tag == tag;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// Awake waits for the next Engine.Frame here, whereas Unity calls Awake on an added script
        /// at once when its object is active.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this, name = name };
            components.Add(c);
            return c;
        }

        public void SendMessage(string methodName)
        {
            // A method that no script has is skipped silently here; Unity's default option logs an
            // error for a message with no receiver.
            foreach (var b in GetComponents<MonoBehaviour>()) b.Call(methodName);
        }

        public static GameObject Find(string name) => scene.Find(g => g.activeSelf && g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => scene.Find(g => g.activeSelf && g.tag == tag);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Transform : Component
    {
        public Vector3 position, localEulerAngles;

        public Vector3 forward
        {
            get
            {
                double yaw = localEulerAngles.y * Math.PI / 180, pitch = localEulerAngles.x * Math.PI / 180;
                return new Vector3((float)(Math.Sin(yaw) * Math.Cos(pitch)), (float)-Math.Sin(pitch), (float)(Math.Cos(yaw) * Math.Cos(pitch)));
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.pending.Add(c);
            c.Run();
            return c;
        }

        public void StopCoroutine(Coroutine routine) => Engine.pending.Remove(routine);
        public void Invoke(string methodName, float time) => Engine.pending.Add(new Coroutine { owner = this, method = methodName, due = Time.time + time });
        public void CancelInvoke(string methodName) => Engine.pending.RemoveAll(c => c.owner == this && c.method == methodName);

        // The engine calls the scripts' messages by name, private or not.
        internal void Call(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(this, args);
    }

    // A running coroutine, or a method waiting for its Invoke.
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal float due;

        internal void Run()
        {
            if (method == null && routine.MoveNext())
            {
                due = Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0);
                return;
            }
            Engine.pending.Remove(this);
            if (method != null) owner.Call(method);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // Stand-in only: the host runs the game one frame at a time.
    public static class Engine
    {
        internal static readonly List<Coroutine> pending = new List<Coroutine>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static T[] Active<T>() => GameObject.scene.Where(g => g.activeSelf).SelectMany(g => g.GetComponents<T>()).ToArray();

        static IEnumerable<MonoBehaviour> Live() => Active<MonoBehaviour>().Where(b => !b.destroyed && b.gameObject.activeSelf);

        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var b in Live().Where(b => !b.awoken)) { b.awoken = true; b.Call("Awake"); }
            foreach (var b in Live().Where(b => b.enabled && !b.started)) { b.started = true; b.Call("Start"); }
            foreach (var b in Live().Where(b => b.enabled && b.started)) b.Call("Update");
            foreach (var c in pending.ToArray())
            {
                if (c.owner == null) pending.Remove(c);
                else if (pending.Contains(c) && Time.time >= c.due) c.Run();
            }
            foreach (var agent in Active<NavMeshAgent>()) agent.Move();
            Triggers();
            SceneManager.Apply();
            Input.down.Clear();
        }

        // OnTriggerEnter on both sides, once, when two colliders start to overlap and one is a trigger.
        static void Triggers()
        {
            var colliders = Active<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // No Rigidbody is needed here; Unity sends trigger messages only when at least
                    // one of the two colliders has a Rigidbody.
                    if (!(a.isTrigger || b.isTrigger) || Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    foreach (var m in a.GetComponents<MonoBehaviour>()) m.Call("OnTriggerEnter", b);
                    foreach (var m in b.GetComponents<MonoBehaviour>()) m.Call("OnTriggerEnter", a);
                }
            touching = now;
        }
    }
}
