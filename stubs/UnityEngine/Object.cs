// Stand-in for the Unity engine: objects, components, transforms and coroutines, written from the
// game's callers. No engine is rebuilt here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        public static bool operator ==(Object left, Object right)
        {
            bool leftNull = left is null || left.destroyed;
            bool rightNull = right is null || right.destroyed;
            if (leftNull || rightNull) return leftNull && rightNull;
            return ReferenceEquals(left, right);
        }

        public static bool operator !=(Object left, Object right) => !(left == right);
        public override bool Equals(object other) => other is Object o ? this == o : (other is null && this == null);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, position, rotation);

        /// <summary>Destroys at the end of this frame, or t seconds of game time later.</summary>
        public static void Destroy(Object obj, float t = 0)
        {
            if (obj is null) return;
            EngineLoop.PendingDestroys.Add((obj, Time.time + t));
        }

        static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            var copy = CloneTree(source, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            copy.name = source.name + "(Clone)";
            if (parent is null)
            {
                copy.transform.position = position ?? source.transform.position;
                copy.transform.rotation = rotation ?? source.transform.rotation;
            }
            else
            {
                copy.transform.SetParent(parent, false);
            }
            copy.SetActive(true);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.activeSelf = false;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (var component in source.components.Skip(1))
            {
                var made = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(made);
                map[component] = made;
                pairs.Add((component, made));
            }
            foreach (var child in source.transform.children.ToList())
            {
                var childCopy = CloneTree(child.gameObject, map, pairs);
                childCopy.activeSelf = child.gameObject.activeSelf;
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (var type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (type.Assembly == typeof(Object).Assembly || field.IsPublic || field.IsDefined(typeof(SerializeField)))
                    {
                        field.SetValue(to, MapValue(field.GetValue(from), map));
                    }
                }
            }
        }

        static object MapValue(object value, Dictionary<object, object> map)
        {
            if (value is null) return null;
            if (map.TryGetValue(value, out var mapped)) return mapped;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            EngineLoop.Objects.Add(this);
            transform = new Transform();
            Attach(transform);
        }

        public bool activeInHierarchy =>
            !destroyed && activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value && activeInHierarchy && !EngineLoop.Building) Wake();
        }

        /// <summary>Runs Awake on every component of this object and its active children that has not had it.</summary>
        internal void Wake()
        {
            if (!activeInHierarchy) return;
            foreach (var component in components.ToList())
            {
                if (component is MonoBehaviour behaviour && !behaviour.awoken && !behaviour.destroyed)
                {
                    behaviour.awoken = true;
                    EngineLoop.Send(behaviour, "Awake");
                }
            }
            foreach (var child in transform.children.ToList()) child.gameObject.Wake();
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour) EngineLoop.Behaviours.Add(behaviour);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Attach(component);
            if (!EngineLoop.Building) Wake();
            return component;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) =>
            EngineLoop.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineLoop.Objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var component in components.ToList()) EngineLoop.Send(component, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public new string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            EngineLoop.Coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var method = EngineLoop.FindMethod(GetType(), methodName);
            var routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            return StartCoroutine(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine is null) return;
            foreach (var coroutine in EngineLoop.Coroutines.Where(c => c.Routine == routine)) coroutine.Finished = true;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        public float Seconds { get; }
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class WaitForFixedUpdate : YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner { get; }
        internal IEnumerator Routine { get; }
        internal bool Finished { get; set; }
        internal object Waiting { get; private set; }
        internal int YieldFrame { get; private set; }
        internal float ResumeTime { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
        }

        internal void Resume()
        {
            if (Finished || Owner.destroyed || !Owner.gameObject.activeInHierarchy)
            {
                Finished = true;
                return;
            }
            try
            {
                if (!Routine.MoveNext())
                {
                    Finished = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                Finished = true;
                return;
            }
            Waiting = Routine.Current;
            YieldFrame = EngineLoop.Frame;
            if (Waiting is WaitForSeconds wait) ResumeTime = Time.time + wait.Seconds;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent is null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 right => rotation * Vector3.right;

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public int childCount => children.Count;

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
