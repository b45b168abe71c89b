// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject and coroutines. Not the engine: a plain object model that runs the scripts' messages
// (Awake, OnEnable, Start, Update, ...) by name, as the engine does, driven by StandIn.Loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> Live = new List<Object>();
        internal bool destroyed;

        public Object() { Live.Add(this); }

        public string name { get; set; } = string.Empty;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Destroyed at the end of the current frame.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            // The delay t is ignored here: the object is always queued in
            // StandIn.Loop.PendingDestroys for the end of the current frame, whereas Unity waits t
            // seconds before destroying it.
            if (!IsNull(obj)) StandIn.Loop.PendingDestroys.Add(obj);
        }

        public static void DestroyImmediate(Object obj) => DestroyNow(obj);

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) go.DestroyHierarchy();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else { if (obj is ScriptableObject) Messages.Send(obj, "OnDisable"); Messages.Send(obj, "OnDestroy"); obj.MarkDestroyed(); }
        }

        internal void MarkDestroyed() { destroyed = true; Live.Remove(this); }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

        static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Only a GameObject or a Component can be cloned here, and any other Object, such as a
            // ScriptableObject, throws this same exception; Unity clones such objects too.
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CloneHierarchy(map, parent);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from) FieldCopier.CopyFields(from, (Component)pair.Value, map);
            if (copy.activeInHierarchy) copy.Activate();
            return original is GameObject ? copy : map[original];
        }

        /// <summary>Components of active GameObjects, as an array of the asked element type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            // Only Components on active GameObjects are found here, so asking for
            // typeof(GameObject) gives an empty array, whereas in Unity
            // FindObjectsOfType<GameObject>() returns the active GameObjects.
            var found = Live.Where(o => type.IsInstanceOfType(o) && o is Component c && c.gameObject.activeInHierarchy).ToList();
            var array = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
            return (Object[])array;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectsOfType(typeof(T)).FirstOrDefault();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object, IEnumerable
    {
        internal readonly List<Component> components = new List<Component>();
        bool activeSelfValue = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var transformType = components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
            Attach((Component)Activator.CreateInstance(transformType));
            StandIn.Loop.ActiveScene.roots.Add(this);
            foreach (var type in components)
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }

        public Transform transform => (Transform)components[0];
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public SceneManagement.Scene scene => StandIn.Loop.SceneOf(this);

        /// <summary>
        /// Unity's GameObject is not enumerable; here a foreach over a GameObject yields its
        /// components, with the Transform first.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => components.GetEnumerator();

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool wasActive = activeInHierarchy;
            if (!value && wasActive) Deactivate();
            activeSelfValue = value;
            if (value && activeInHierarchy) Activate();
        }

        // Awake and OnEnable for the components of this object and its active children.
        internal void Activate()
        {
            foreach (var c in components.ToArray())
            {
                if (!activeInHierarchy) return;
                c.OnObjectActivated();
            }
            foreach (var child in transform.children.ToArray())
                if (activeInHierarchy && child.gameObject.activeSelf) child.gameObject.Activate();
        }

        internal void Deactivate()
        {
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.Deactivate();
            foreach (var c in components.ToArray()) c.OnObjectDeactivated();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) && !(transform is RectTransform))
            {
                var rect = new RectTransform();
                rect.TakePlaceOf(transform);
                return rect;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(require.m_Type0) == null) AddComponent(require.m_Type0);
            var component = (Component)Activator.CreateInstance(componentType);
            Attach(component);
            if (activeInHierarchy) component.OnObjectActivated();
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        internal void RemoveComponent(Component component)
        {
            component.OnObjectDeactivated();
            component.SendDestroy();
            components.Remove(component);
            component.MarkDestroyed();
        }

        internal void DestroyHierarchy()
        {
            if (activeInHierarchy) Deactivate();
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyHierarchy();
            foreach (var c in components.ToArray()) { c.SendDestroy(); c.MarkDestroyed(); }
            transform.Detach();
            MarkDestroyed();
        }

        internal GameObject CloneHierarchy(Dictionary<Object, Object> map, Transform parent)
        {
            var copy = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.activeSelfValue = activeSelfValue;
            copy.layer = layer;
            copy.tag = tag;
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (var c in components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(clone);
                map[c] = clone;
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (var child in transform.children) child.gameObject.CloneHierarchy(map, copy.transform);
            return copy;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            result.AddRange(components.OfType<T>());
            foreach (var child in transform.children) child.gameObject.CollectInChildren(result, includeInactive);
        }

        public T GetComponentInParent<T>(bool includeInactive = false) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) result.AddRange(t.gameObject.components.OfType<T>());
            return result.ToArray();
        }

        /// <summary>Calls the named method on every component of this object that has it.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (var c in components.ToArray())
                received |= Messages.Send(c, methodName, value == null ? new object[0] : new[] { value });
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public new string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal bool awoken;

        internal virtual void OnObjectActivated()
        {
            if (!awoken) { awoken = true; Messages.Send(this, "Awake"); }
        }

        internal virtual void OnObjectDeactivated() { }

        internal void SendDestroy()
        {
            if (awoken) Messages.Send(this, "OnDestroy");
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => gameObject.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObject.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        internal bool enabledMessageSent;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (value == enabledValue) return;
                enabledValue = value;
                if (gameObject == null || !awoken || !gameObject.activeInHierarchy) return;
                if (value) SendEnable(); else SendDisable();
            }
        }

        public bool isActiveAndEnabled => enabledValue && gameObject.activeInHierarchy;

        internal override void OnObjectActivated()
        {
            base.OnObjectActivated();
            if (enabledValue && !destroyed && gameObject.activeInHierarchy) SendEnable();
        }

        internal override void OnObjectDeactivated()
        {
            if (enabledMessageSent) SendDisable();
        }

        internal virtual void SendEnable() { enabledMessageSent = true; Messages.Send(this, "OnEnable"); }
        internal virtual void SendDisable() { enabledMessageSent = false; Messages.Send(this, "OnDisable"); }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Runs the routine at once up to its first yield, then once a frame from the loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!", this);
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.ToArray()) if (c.Runs(routine)) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }

        internal override void OnObjectDeactivated()
        {
            base.OnObjectDeactivated();
            StopAllCoroutines();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var asset = (ScriptableObject)Activator.CreateInstance(type);
            Messages.Send(asset, "Awake");
            Messages.Send(asset, "OnEnable");
            return asset;
        }
    }

    /// <summary>A running coroutine: a stack of enumerators, the innermost one stepped first.</summary>
    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        Coroutine waitingFor;
        internal int resumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal bool Done => stack.Count == 0;
        internal bool Runs(IEnumerator routine) => stack.Contains(routine);
        internal void Stop() { stack.Clear(); owner.coroutines.Remove(this); }

        internal void Tick()
        {
            if (Done || Time.frameCount < resumeFrame) return;
            if (waitingFor != null && !waitingFor.Done) return;
            waitingFor = null;
            Step();
        }

        internal void Step()
        {
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                if (Done) return; // stopped from inside
                switch (top.Current)
                {
                    case Coroutine other: waitingFor = other; resumeFrame = Time.frameCount + 1; return;
                    case IEnumerator nested: stack.Push(nested); continue;
                    // Here any yielded value that is neither a Coroutine nor an IEnumerator waits
                    // exactly one frame. In Unity, a YieldInstruction such as WaitForSeconds sets
                    // its own wait.
                    default: resumeFrame = Time.frameCount + 1; return;
                }
            }
            owner.coroutines.Remove(this);
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    /// <summary>Calls messages by name on a script, public or not, as the engine does.</summary>
    internal static class Messages
    {
        public static bool Send(object target, string name, params object[] args)
        {
            for (var type = target.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= args.Length);
                if (method == null) continue;
                try
                {
                    var result = method.Invoke(target, args.Take(method.GetParameters().Length).ToArray());
                    if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException, target as Object);
                }
                return true;
            }
            return false;
        }

        public static bool Has(object target, string name)
        {
            for (var type = target.GetType(); type != null && type != typeof(Object); type = type.BaseType)
                if (type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null) return true;
            return false;
        }
    }

    /// <summary>Copies serialized fields (public or [SerializeField]) from one script to its clone, remapping references inside the copied hierarchy.</summary>
    internal static class FieldCopier
    {
        public static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != null && type != typeof(Component) && type != typeof(Object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField), true)) && !field.IsDefined(typeof(NonSerializedAttribute), false))
                        field.SetValue(to, Remap(field.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Any other value, including an instance of a plain [Serializable] class or a
            // Dictionary, is copied by reference, so the original and the clone share it. Unity's
            // serializer copies serializable class instances by value and leaves fields of types
            // it cannot serialize at their defaults.
            return value;
        }
    }
}
