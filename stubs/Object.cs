// Stands in for the Unity engine: objects, GameObjects, components, transforms and coroutines.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        internal virtual Object Clone() => (Object)MemberwiseClone();

        /// <summary>Copies the GameObject (or a component's GameObject) with its children into the
        /// scene, pointing references inside the copy at the copies; returns the copy of original.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            // Copies keep the original's name, unlike Unity, which appends "(Clone)" to the new
            // object's name.
            var root = Copy(original as GameObject ?? ((Component)original).gameObject, map);
            foreach (var copy in map.Values.ToList())
                foreach (var field in Host.ObjectFields(copy.GetType()))
                {
                    var value = field.GetValue(copy);
                    if (value is Object o && map.TryGetValue(o, out var mapped))
                        field.SetValue(copy, mapped);
                    else if (value is Object[] array && array.Any(e => e != null && map.ContainsKey(e)))
                    {
                        var newArray = (Object[])array.Clone();
                        for (var i = 0; i < array.Length; i++)
                            if (array[i] != null && map.ContainsKey(array[i]))
                                newArray[i] = map[array[i]];
                        field.SetValue(copy, newArray);
                    }
                }
            foreach (var copy in map.Values.OfType<Transform>())
                copy.children = copy.children.ConvertAll(c => (Transform)map[c]);
            root.transform.parentTransform = null;
            root.transform.position = position;
            root.transform.rotation = rotation;
            return map[original];
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = (GameObject)original.Clone();
            map[original] = copy;
            copy.components = original.components.ConvertAll(c => { var cc = (Component)c.Clone(); map[c] = cc; return cc; });
            Host.objects.Add(copy);
            foreach (var child in original.transform.children)
                Copy(child.gameObject, map);
            return copy;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object o)
        {
            // Destroying a component does nothing in this stub, unlike Unity, which removes that
            // component; only GameObjects are queued.
            if (o is GameObject g)
                Host.doomed.Add(g);
        }

        public static Object FindObjectOfType(System.Type type) =>
            Host.objects.SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform;

        public GameObject(string aName)
        {
            name = aName;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake runs here, unlike Unity, which calls Awake on a newly added MonoBehaviour
            // at once.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public Component GetComponent(System.Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public Renderer renderer => (Renderer)GetComponent(typeof(Renderer));

        /// <summary>Calls the method on every component that has it; an IEnumerator result runs as a coroutine.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            var received = false;
            foreach (var component in components.ToArray())
                received |= Host.Call(component, methodName, value);
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public Renderer renderer => gameObject.renderer;
        public Rigidbody rigidbody => (Rigidbody)GetComponent(typeof(Rigidbody));
        public Component GetComponent(System.Type type) => gameObject.GetComponent(type);
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        internal override Object Clone()
        {
            var copy = (MonoBehaviour)base.Clone();
            copy.started = false;
            return copy;
        }

        /// <summary>Runs the routine up to its first yield at once; the host resumes it later.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = this, frame = Host.frame };
            Host.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
    }

    public class Transform : Component
    {
        Vector3 worldPosition;
        Quaternion worldRotation = Quaternion.identity;
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        /// <summary>
        /// A parent's scale is never applied to its children here, unlike Unity, where a child's
        /// world scale includes every parent's scale.
        /// </summary>
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>World position; children keep their offset.</summary>
        public Vector3 position
        {
            get => worldPosition;
            set
            {
                var delta = value - worldPosition;
                worldPosition = value;
                foreach (var child in children)
                    child.position = child.position + delta;
            }
        }

        /// <summary>World rotation; children turn about this position with it.</summary>
        public Quaternion rotation
        {
            get => worldRotation;
            set
            {
                var delta = value * worldRotation.Inverse();
                worldRotation = value;
                foreach (var child in children)
                {
                    child.position = worldPosition + delta * (child.position - worldPosition);
                    child.rotation = delta * child.rotation;
                }
            }
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal int frame;
        internal bool done;
        Coroutine waitFor;
        float resumeTime;

        internal bool Ready => !done && frame != Host.frame && (waitFor == null || waitFor.done) && Time.time >= resumeTime;

        internal void Step()
        {
            try
            {
                done = owner == null || !routine.MoveNext();
            }
            catch (System.Exception e)
            {
                done = true;
                Debug.LogError(e);
            }
            if (done)
                return;
            waitFor = routine.Current as Coroutine;
            if (routine.Current is IEnumerator nested)
                waitFor = owner.StartCoroutine(nested);
            if (routine.Current is WaitForSeconds wait)
                resumeTime = Time.time + wait.seconds;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float aSeconds) { seconds = aSeconds; }
    }
}
