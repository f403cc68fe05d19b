// Stand-in for the Unity engine: objects, components, the transform hierarchy and messages.
// Plain: it runs the scripts the way the engine calls them and draws nothing. Rotation is kept per
// transform and not passed on to children; a child follows its parent's position only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>False once destroyed, as the engine's objects test.</summary>
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        public static void Destroy(Object obj, float t = 0) => Host.destroys.Add((obj, Time.time + t));

        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;

        public static Object Instantiate(Object original) => Instantiate(original, null);

        /// <summary>
        /// The rotation argument is ignored here, so the clone keeps the original's angles; Unity
        /// gives the clone the rotation passed in.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Instantiate(original, (Vector3?)position);

        /// <summary>
        /// Clones the whole hierarchy: references into it point at the clone's counterparts, arrays,
        /// lists and materials are copied, and nothing wakes until the clone is complete.
        /// </summary>
        static Object Instantiate(Object original, Vector3? position)
        {
            GameObject source = (original as Component)?.gameObject ?? (GameObject)original;
            var map = new Dictionary<object, object>();
            Host.Build(() =>
            {
                // The clone keeps the original's name, unlike Unity, which adds "(Clone)" to the
                // root's name.
                GameObject copy = source.CloneTree(map, null);
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        Copy(from, (Component)pair.Value, map);
                    }
                }
                if (position.HasValue)
                {
                    copy.transform.position = position.Value;
                }
            });
            return (Object)map[original];
        }

        static void Copy(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    // The engine keeps public fields of scripts and its own state, not its bookkeeping.
                    if ((f.Attributes & System.Reflection.FieldAttributes.NotSerialized) == 0 && (f.IsPublic || t.Assembly == typeof(Object).Assembly))
                    {
                        f.SetValue(to, Map(f.GetValue(from), map));
                    }
                }
            }
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string)
            {
                return value;
            }
            if (map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            if (value is Material material)
            {
                return map[value] = new Material { color = material.color, shader = material.shader, name = material.name };
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Map(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Map(item, map));
                }
                return copy;
            }
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        [NonSerialized] internal bool active = true, kept;
        [NonSerialized] internal List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { owner = this, awoken = true };
            components.Add(transform);
            Host.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Objects that come into the hierarchy's active part wake: Awake once, OnEnable each time.</summary>
        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            var before = Tree().Where(g => g.activeInHierarchy).ToList();
            active = value;
            // Deactivating calls no OnDisable here, unlike Unity, which calls it on each enabled
            // script that leaves the active hierarchy.
            foreach (GameObject g in Tree().Where(g => g.activeInHierarchy && !before.Contains(g)).ToList())
            {
                g.components.ToList().ForEach(Host.Wake);
            }
        }

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.ToList().SelectMany(c => c.gameObject.Tree()));

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        Component Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            if (!Host.building && activeInHierarchy)
            {
                Host.Wake(c);
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>Objects that are not active in the hierarchy are left out.</summary>
        public T[] GetComponentsInChildren<T>() => Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        /// <summary>Calls the method on every script of the object, with the value or no argument.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in components.ToList())
            {
                received |= Host.Call(c, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Console.Error.WriteLine("SendMessage " + methodName + " has no receiver on " + name);
            }
        }

        internal GameObject CloneTree(Dictionary<object, object> map, Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.Join(parent, transform.localPosition);
            copy.transform.eulerAngles = transform.eulerAngles;
            foreach (Component c in components.Where(c => !(c is Transform)))
            {
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneTree(map, copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        [NonSerialized] internal bool awoken, started;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string tag => owner.tag;
        public override string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();

        public void SendMessage(string methodName, SendMessageOptions options) => owner.SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => owner.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                // Setting enabled to false calls no OnDisable here, unlike Unity, which calls it
                // on an active, enabled script.
                if (value && !isEnabled && awoken && owner.activeInHierarchy)
                {
                    isEnabled = true;
                    Host.Call(this, "OnEnable", null);
                }
                isEnabled = value;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));

        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.b == this && i.method == methodName);

        public void StartCoroutine(IEnumerator routine) => Host.Resume(this, routine);

        public static void print(object message) => Console.Error.WriteLine(message);
    }

    public class Transform : Component
    {
        [NonSerialized] Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        [NonSerialized] internal Vector3 localPosition;
        [NonSerialized] Vector3 angles;

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set => Join(value, value == null ? position : position - value.position);
        }

        internal void Join(Transform newParent, Vector3 local)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            localPosition = local;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only a direct child with exactly this name is found; Unity's Find also follows a path
        /// such as "a/b".
        /// </summary>
        public Transform FindChild(string name) => children.Find(c => c.name == name);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Vector3 eulerAngles
        {
            get => angles;
            set => angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        static float Wrap(float a) => (a % 360 + 360) % 360;

        public Vector3 right => Turn(new Vector3(1, 0, 0));

        /// <summary>Turns a local direction by this rotation: roll, then pitch, then yaw.</summary>
        Vector3 Turn(Vector3 v)
        {
            const float rad = (float)Math.PI / 180;
            var r = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(v.x, v.y, v.z), System.Numerics.Quaternion.CreateFromYawPitchRoll(angles.y * rad, angles.x * rad, angles.z * rad));
            return new Vector3(r.X, r.Y, r.Z);
        }

        public Vector3 TransformPoint(Vector3 p) => position + Turn(p);

        public void Rotate(Vector3 eulers) => eulerAngles = angles + eulers;

        /// <summary>
        /// worldUp is ignored and roll is always set to 0, unlike Unity, which turns the up vector
        /// toward worldUp.
        /// </summary>
        public void LookAt(Vector3 worldPosition, Vector3 worldUp = default)
        {
            Vector3 d = worldPosition - position;
            if (d.magnitude > 0)
            {
                const float deg = 180 / (float)Math.PI;
                eulerAngles = new Vector3(-(float)Math.Asin(d.y / d.magnitude) * deg, (float)Math.Atan2(d.x, d.z) * deg, 0);
            }
        }
    }
}
