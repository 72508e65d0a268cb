// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject and the attributes the scripts use). Not Unity itself: a plain version that
// lets the game's scripts run here. The frame loop and the messages live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Instantiate(original, null, position, rotation);
        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            Engine.Instantiate(original, parent, null, null);

        public static void Destroy(Object obj)
        {
            if (obj) Engine.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of any object passed in, even a child; Unity's DontDestroyOnLoad only
            // works on root objects and their components and only warns for a child.
            if (go) go.transform.root.gameObject.sceneData = SceneManager.dontDestroyOnLoad;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only makes the object: no Awake or OnEnable is sent to it here, whereas Unity's
        /// CreateInstance sends both.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData sceneData;
        internal bool active = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, SceneManager.activeScene) { }

        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            sceneData = scene;
            components.Add(new Transform { gameObject = this });
            Engine.gameObjects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public Scene scene => new Scene(transform.root.gameObject.sceneData);
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool live => !destroyed && transform.root.gameObject.sceneData is SceneData s && !s.building;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!live) return;
            if (!was && activeInHierarchy) Engine.Activate(this);
            else if (was && !activeInHierarchy) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            if (component is RectTransform rect)
            {
                transform.ReplaceWith(rect);
                components[0] = rect;
            }
            else components.Add(component);
            component.gameObject = this;
            if (component is MonoBehaviour mb && live && activeInHierarchy) Engine.Awaken(mb);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T t && !c.destroyed) found.Add(t);
            foreach (Transform child in go.transform) Collect(child.gameObject, found);
        }

        /// <summary>
        /// A tag that is not defined just gives false in this stub, whereas Unity reports an error.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        /// <summary>
        /// The whole name is compared, so a name with '/' is never treated as a path, unlike Unity,
        /// which walks the hierarchy for such a name.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.gameObjects)
                if (go.name == name && go.live && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public bool CompareTag(string t) => gameObject.CompareTag(t);

        /// <summary>Called on a clone after its fields were copied from the original.</summary>
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.live && gameObject.activeInHierarchy)
                    Engine.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => isEnabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so AddComponent here never adds the required component, whereas
        /// Unity adds it automatically.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static bool quitRequested { get; internal set; }
        public static void Quit() => quitRequested = true;
    }

    public static class Time
    {
        public static float deltaTime => Engine.inFixedStep ? fixedDeltaTime : Engine.frameDelta;
        public static float fixedDeltaTime => Engine.FixedStep;
        public static float time => (float)(Engine.inFixedStep ? Engine.fixedClock : Engine.clock);
        public static float fixedTime => (float)Engine.fixedClock;
    }
}
