// Stand-in for Unity: the object model (objects, game objects, components, behaviours, transforms)
// and the scene that holds them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        private string _name = "";
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        internal virtual bool isGone { get { return destroyed; } }

        /// <summary>
        /// Both overloads cast the original to GameObject, so passing a component throws an
        /// InvalidCastException. Unity instead clones the component's object and returns the
        /// matching component.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return Scene.Copy((GameObject)original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Scene.Copy((GameObject)original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!(obj is null)) Scene.pendingDestroy.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Scene.objects.ToList())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t) return t;
            return null;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.isGone, bNull = b is null || b.isGone;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        private bool _active = true;

        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when a tag not defined
        /// in the project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            AddComponent<Transform>();
            if (inScene) Scene.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return _active; } }
        internal bool activeInHierarchy { get { return inScene && !destroyed && _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Deactivating only clears the flag here, while Unity also sends OnDisable to the object's
        /// enabled behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            _active = value;
            if (value) Scene.Awaken(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Serialization.FillDefaults(c);
            components.Add(c);
            if (activeInHierarchy) c.Awaken();
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components) if (c is T t) return t;
            return null;
        }

        public T GetComponentInChildren<T>() where T : class { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            var found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found) where T : class
        {
            if (!activeInHierarchy && inScene) return;
            foreach (Component c in components) if (c is T t) found.Add(t);
            foreach (Transform child in transform.children) child.gameObject.Collect(found);
        }

        /// <summary>
        /// Objects in the chain are included even when inactive, unlike Unity's default, which
        /// leaves inactive ones out.
        /// </summary>
        public T[] GetComponentsInParent<T>() where T : class
        {
            var found = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.components) if (c is T hit) found.Add(hit);
            return found.ToArray();
        }

        public static GameObject Find(string name)
        {
            return Scene.objects.FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Scene.objects.Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        internal override bool isGone { get { return destroyed || gameObject == null || gameObject.destroyed; } }

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }

        /// <summary>Called when the component comes alive in the scene, where Unity sends Awake.</summary>
        internal virtual void Awaken() { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        private class Timer
        {
            public string method;
            public IEnumerator routine;
            public float due, repeat = -1;
        }

        private readonly List<Timer> _timers = new List<Timer>();
        internal bool awoken, started;

        internal override void Awaken()
        {
            if (awoken) return;
            awoken = true;
            Scene.Send(this, "Awake");
        }

        public void Invoke(string methodName, float time)
        {
            _timers.Add(new Timer { method = methodName, due = Time.time + time });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            _timers.Add(new Timer { method = methodName, due = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            _timers.RemoveAll(t => t.method == methodName && t.routine == null);
        }

        public bool IsInvoking(string methodName)
        {
            return _timers.Any(t => t.method == methodName && t.routine == null);
        }

        /// <summary>Runs the named method up to its first yield; the rest follows in later frames.</summary>
        public void StartCoroutine(string methodName)
        {
            var routine = (IEnumerator)Scene.Send(this, methodName);
            if (routine != null) Resume(new Timer { method = methodName, routine = routine });
        }

        private void Resume(Timer timer)
        {
            if (!timer.routine.MoveNext()) return;
            var wait = timer.routine.Current as WaitForSeconds;
            timer.due = Time.time + (wait == null ? Time.deltaTime / 2 : wait.seconds);
            _timers.Add(timer);
        }

        /// <summary>Runs the invokes and coroutines that are due.</summary>
        internal void RunTimers()
        {
            foreach (Timer timer in _timers.ToList())
            {
                if (!_timers.Contains(timer) || timer.due > Time.time + 1e-4f || isGone) continue;
                _timers.Remove(timer);
                if (timer.routine != null)
                {
                    Resume(timer);
                    continue;
                }
                if (timer.repeat >= 0)
                {
                    timer.due += timer.repeat;
                    _timers.Add(timer);
                }
                Scene.Send(this, timer.method);
            }
        }
    }

    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (value != null) value.children.Add(this);
                // World position and rotation are kept, but localScale is left unchanged, while
                // Unity also keeps the world scale when the parent changes.
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return _parent == null ? p : _parent.TransformPoint(p);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = Quaternion.Inverse(localRotation) * ((_parent == null ? point : _parent.InverseTransformPoint(point)) - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        public Transform FindChild(string name)
        {
            return children.FirstOrDefault(c => c.name == name);
        }
    }
}
