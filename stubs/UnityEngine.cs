// Stand-in for UnityEngine (engine core): plain behaviour the game's scripts rely on; not Unity's code.
// The frame loop, the blank scene and the other rules are described in README.md,
// "Stand-ins in `stubs/`". EngineLoop is the stand-in's own entry for the host and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine.Assertions
{
    // Settings.cs imports this namespace and uses nothing from it; a namespace needs a type to exist
    // in the compiled assembly.
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine
{
    #region Frame loop (stand-in only)

    /// <summary>
    /// The stand-in's frame loop; not a Unity type. The host calls RunFrame once per frame.
    /// </summary>
    public static class EngineLoop
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> _delayedDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly List<KeyValuePair<string, AsyncOperation>> _sceneLoads = new List<KeyValuePair<string, AsyncOperation>>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// One frame: finishes scene loads asked for earlier, then Start (once), FixedUpdate,
        /// Update, coroutines, LateUpdate, and the delayed destroys that are due.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            FinishSceneLoads();

            foreach (MonoBehaviour behaviour in _behaviours.ToArray())
            {
                if (IsRunning(behaviour) && !behaviour._started)
                {
                    behaviour._started = true;
                    SendMessage(behaviour, "Start");
                }
            }

            // FixedUpdate is sent exactly once per frame here, whatever deltaTime is; Unity sends
            // it as many times as fixedDeltaTime steps fit into the time that has passed, which
            // can be zero or several.
            RunMessage("FixedUpdate");
            RunMessage("Update");
            RunCoroutines();
            RunMessage("LateUpdate");
            RunDelayedDestroys();
        }

        /// <summary>
        /// The loader runs when SceneManager.LoadSceneAsync(name) finishes, on the next frame.
        /// </summary>
        public static void RegisterScene(string name, Action loader)
        {
            _scenes[name] = loader;
        }

        /// <summary>
        /// For tests: destroys every live object and forgets pending work; game time starts again.
        /// Registered scenes are kept.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in _objects.ToArray())
            {
                if (gameObject.transform.parent == null)
                {
                    DestroyNow(gameObject);
                }
            }

            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _delayedDestroys.Clear();
            _sceneLoads.Clear();
            Time.frameCount = 0;
            Time.deltaTime = 0;
            Time.time = 0;
        }

        internal static IEnumerable<GameObject> LiveObjects => _objects.ToArray();

        internal static void Register(GameObject gameObject)
        {
            _objects.Add(gameObject);
        }

        internal static void Register(MonoBehaviour behaviour)
        {
            _behaviours.Add(behaviour);
        }

        internal static void AddCoroutine(Coroutine coroutine)
        {
            _coroutines.Add(coroutine);
        }

        internal static AsyncOperation LoadScene(string name)
        {
            if (!_scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered.");
                return null;
            }

            // Nothing to read from disk: the scene is loaded at once and waits for its activation
            // on the next frame, where the engine's progress stands at 0.9.
            var operation = new AsyncOperation { _progress = 0.9f };
            _sceneLoads.Add(new KeyValuePair<string, AsyncOperation>(name, operation));
            return operation;
        }

        /// <summary>
        /// Awake for the behaviours of the object and its children that are active and not awake yet.
        /// </summary>
        internal static void AwakeTree(GameObject gameObject)
        {
            if (gameObject._isAsset || !gameObject.activeInHierarchy)
            {
                return;
            }

            foreach (Component component in gameObject._components.ToArray())
            {
                AwakeIfReady(component as MonoBehaviour);
            }

            foreach (Transform child in gameObject.transform._children.ToArray())
            {
                AwakeTree(child.gameObject);
            }
        }

        internal static void AwakeIfReady(MonoBehaviour behaviour)
        {
            if (behaviour == null || behaviour._awoken || behaviour.gameObject._isAsset || !behaviour.gameObject.activeInHierarchy)
            {
                return;
            }

            behaviour._awoken = true;
            SendMessage(behaviour, "Awake");
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed)
            {
                return;
            }

            var gameObject = obj as GameObject;
            var component = obj as Component;
            if (gameObject != null)
            {
                foreach (Transform child in gameObject.transform._children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }

                foreach (Component each in gameObject._components.ToArray())
                {
                    if (!(each is Transform))
                    {
                        DestroyNow(each);
                    }
                }

                gameObject.transform.Detach();
                gameObject.transform._destroyed = true;
                gameObject._destroyed = true;
                _objects.Remove(gameObject);
            }
            else if (component is Transform)
            {
                Debug.LogError("Can't destroy a Transform component; destroy its GameObject instead.");
            }
            else if (component != null)
            {
                var behaviour = component as MonoBehaviour;
                if (behaviour != null && behaviour._awoken)
                {
                    SendMessage(behaviour, "OnDestroy");
                }

                component.gameObject._components.Remove(component);
                component._destroyed = true;
                if (behaviour != null)
                {
                    _behaviours.Remove(behaviour);
                }
            }
            else
            {
                obj._destroyed = true;
            }
        }

        internal static void DestroyLater(Object obj, float delay)
        {
            _delayedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static bool IsRunning(MonoBehaviour behaviour)
        {
            return !behaviour._destroyed && behaviour._awoken && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        private static void RunMessage(string message)
        {
            foreach (MonoBehaviour behaviour in _behaviours.ToArray())
            {
                if (behaviour._started && IsRunning(behaviour))
                {
                    SendMessage(behaviour, message);
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                MonoBehaviour owner = coroutine._owner;
                if (owner == null || !owner.gameObject.activeInHierarchy)
                {
                    _coroutines.Remove(coroutine);
                    continue;
                }

                // A coroutine started earlier in this frame has had its step already.
                if (coroutine._lastStepFrame == Time.frameCount)
                {
                    continue;
                }

                if (!coroutine.Step())
                {
                    _coroutines.Remove(coroutine);
                }
            }
        }

        private static void RunDelayedDestroys()
        {
            foreach (KeyValuePair<Object, float> pair in _delayedDestroys.ToArray())
            {
                if (pair.Value <= Time.time)
                {
                    _delayedDestroys.Remove(pair);
                    DestroyNow(pair.Key);
                }
            }
        }

        /// <summary>
        /// A scene load unloads the objects not kept by DontDestroyOnLoad, then runs the scene's
        /// loader.
        /// </summary>
        private static void FinishSceneLoads()
        {
            foreach (KeyValuePair<string, AsyncOperation> load in _sceneLoads.ToArray())
            {
                _sceneLoads.Remove(load);

                foreach (GameObject gameObject in _objects.ToArray())
                {
                    if (gameObject.transform.parent == null && !gameObject._keepOnLoad)
                    {
                        DestroyNow(gameObject);
                    }
                }

                load.Value.Finish(false);
                try
                {
                    _scenes[load.Key]();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }

                load.Value.Finish(true);
            }
        }

        /// <summary>
        /// Calls a Unity message (a parameterless method of any visibility, found by name); an
        /// exception is logged and does not stop the caller.
        /// </summary>
        private static void SendMessage(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = FindMessage(behaviour.GetType(), message);
            if (method == null)
            {
                return;
            }

            try
            {
                method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            MethodInfo method;
            if (_messages.TryGetValue((type, message), out method))
            {
                return method;
            }

            for (Type current = type; current != null && current != typeof(MonoBehaviour); current = current.BaseType)
            {
                method = current.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    break;
                }
            }

            _messages[(type, message)] = method;
            return method;
        }
    }

    #endregion

    #region Objects

    public class Object
    {
        private string _name;
        internal bool _destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return _name;
        }

        internal virtual void SetName(string value)
        {
            _name = value;
        }

        /// <summary>
        /// A destroyed object compares equal to null, as in the engine.
        /// </summary>
        public static bool operator ==(Object x, Object y)
        {
            bool xIsNull = IsNull(x);
            bool yIsNull = IsNull(y);
            if (xIsNull || yIsNull)
            {
                return xIsNull && yIsNull;
            }

            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object obj)
        {
            return !IsNull(obj);
        }

        public override bool Equals(object other)
        {
            var obj = other as Object;
            if (ReferenceEquals(obj, null) && other != null)
            {
                return false;
            }

            return this == obj;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public static void Destroy(Object obj)
        {
            // The object is destroyed at once, OnDestroy included, so it already compares equal to
            // null on the caller's next line; Unity only marks it here and destroys it after the
            // current Update loop.
            EngineLoop.DestroyNow(obj);
        }

        public static void Destroy(Object obj, float t)
        {
            if (t <= 0)
            {
                EngineLoop.DestroyNow(obj);
            }
            else
            {
                EngineLoop.DestroyLater(obj, t);
            }
        }

        public static void DestroyObject(Object obj, float t)
        {
            Destroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target is Component ? ((Component)target).gameObject : target as GameObject;
            if (ReferenceEquals(gameObject, null))
            {
                return;
            }

            Transform root = gameObject.transform;
            while (root.parent != null)
            {
                root = root.parent;
            }

            root.gameObject._keepOnLoad = true;
        }

        /// <summary>
        /// A GameObject is cloned with its children and components (a shallow copy of each), the
        /// clone named "(Clone)" after the original; the clone's behaviours get Awake.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            var gameObject = original as GameObject;
            var component = original as Component;
            if (gameObject != null || component != null)
            {
                GameObject source = gameObject ?? component.gameObject;
                GameObject copy = source.CloneTree(null);
                copy.name = source.name + "(Clone)";
                EngineLoop.AwakeTree(copy);
                if (gameObject != null)
                {
                    return copy as T;
                }

                return copy._components[source._components.IndexOf(component)] as T;
            }

            Object clone = original.ShallowCopy();
            clone.name = original.name + "(Clone)";
            return (T)clone;
        }

        /// <summary>
        /// The live objects (or their components) of type T on active GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject gameObject in EngineLoop.LiveObjects)
            {
                if (gameObject._destroyed || !gameObject.activeInHierarchy)
                {
                    continue;
                }

                if (gameObject is T)
                {
                    found.Add(gameObject as T);
                }

                foreach (Component component in gameObject._components)
                {
                    if (component is T)
                    {
                        found.Add(component as T);
                    }
                }
            }

            return found.ToArray();
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        private static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj._destroyed;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        private readonly Transform _transform;
        private bool _activeSelf = true;
        internal bool _isSceneObject;
        internal bool _isAsset;
        internal bool _keepOnLoad;

        public GameObject(string name) : this(name, false)
        {
        }

        /// <summary>
        /// An asset (a prefab from Resources) is outside the scene: not found, not in the loop.
        /// </summary>
        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            _isAsset = isAsset;
            _transform = new RectTransform();
            _transform._gameObject = this;
            _components.Add(_transform);
            if (!isAsset)
            {
                EngineLoop.Register(this);
            }
        }

        public Transform transform => _transform;

        public GameObject gameObject => this;

        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Finds a live active object by name. The scenes are not written, so an unknown name
        /// answers with a new blank scene object of that name.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject gameObject in EngineLoop.LiveObjects)
            {
                if (!gameObject._destroyed && gameObject.activeInHierarchy && gameObject.name == name)
                {
                    return gameObject;
                }
            }

            // Unity answers null for a name it can't find; here a new blank scene object of that
            // name is made and returned instead.
            return new GameObject(name) { _isSceneObject = true };
        }

        /// <summary>
        /// OnEnable and OnDisable are never sent in this stub, while Unity sends them when
        /// activation changes; only Awake follows an activation here.
        /// </summary>
        public void SetActive(bool value)
        {
            _activeSelf = value;
            if (value)
            {
                EngineLoop.AwakeTree(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            // Unity answers null when no component matches; here the fallback adds one, though
            // only to a blank scene object made by Find.
            return FindComponent(type) ?? InventComponent(type);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T GetComponentInChildren<T>()
        {
            var found = new List<T>();
            Collect(found, false, true);
            if (found.Count > 0)
            {
                return found[0];
            }

            // As with GetComponent, a blank scene object invents the component when none is found,
            // where Unity answers null.
            return (T)(object)InventComponent(typeof(T));
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(found, includeInactive, false);
            return found.ToArray();
        }

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component._gameObject = this;
            _components.Add(component);
            var behaviour = component as MonoBehaviour;
            if (behaviour != null && !_isAsset)
            {
                EngineLoop.Register(behaviour);
                EngineLoop.AwakeIfReady(behaviour);
            }

            return component;
        }

        /// <summary>
        /// Copies this object, its components and its children; the copy is live.
        /// </summary>
        internal GameObject CloneTree(Transform parent)
        {
            var copy = new GameObject(name);
            copy._activeSelf = _activeSelf;
            copy.transform.CopyFrom(transform);
            if (parent != null)
            {
                copy.transform.Attach(parent, -1);
            }

            foreach (Component component in _components)
            {
                if (component is Transform)
                {
                    continue;
                }

                // A member-wise copy, so a field holding a list, array or other reference object
                // is shared by original and clone unless OnCloned replaces it; Unity's Instantiate
                // copies the serialized fields instead.
                var clone = (Component)component.ShallowCopy();
                clone._gameObject = copy;
                clone.OnCloned();
                copy._components.Add(clone);
                if (clone is MonoBehaviour)
                {
                    EngineLoop.Register((MonoBehaviour)clone);
                }
            }

            foreach (Transform child in transform._children)
            {
                child.gameObject.CloneTree(copy.transform);
            }

            return copy;
        }

        private Component FindComponent(Type type)
        {
            foreach (Component component in _components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }

            return null;
        }

        /// <summary>
        /// Only a blank scene object invents the component asked for, and only a concrete one.
        /// </summary>
        private Component InventComponent(Type type)
        {
            if (!_isSceneObject || _destroyed || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters
                || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour) || typeof(Transform).IsAssignableFrom(type))
            {
                return null;
            }

            return AddComponent(type);
        }

        private void Collect<T>(List<T> found, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }

            foreach (Component component in _components)
            {
                if (component is T)
                {
                    found.Add((T)(object)component);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }

            foreach (Transform child in transform._children)
            {
                child.gameObject.Collect(found, includeInactive, firstOnly);
                if (firstOnly && found.Count > 0)
                {
                    return;
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject.transform;

        internal override string GetName()
        {
            return _gameObject.name;
        }

        internal override void SetName(string value)
        {
            _gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>();
        }

        /// <summary>
        /// Called on a fresh member-wise clone, so a clone does not share the original's runtime
        /// state (listeners, parameters).
        /// </summary>
        internal virtual void OnCloned()
        {
        }
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Transform parent => _parent;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Vector3 eulerAngles { get; set; }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>
        /// There are no world positions here, so worldPositionStays changes nothing.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Detach();
            if (parent != null)
            {
                Attach(parent, -1);
            }

            EngineLoop.AwakeTree(gameObject);
        }

        public int GetSiblingIndex()
        {
            return _parent == null ? 0 : _parent._children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (_parent == null)
            {
                return;
            }

            Transform parent = _parent;
            Detach();
            Attach(parent, Math.Max(0, Math.Min(index, parent._children.Count)));
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        internal void Attach(Transform parent, int index)
        {
            _parent = parent;
            if (index < 0)
            {
                parent._children.Add(this);
            }
            else
            {
                parent._children.Insert(index, this);
            }
        }

        internal void Detach()
        {
            if (_parent != null)
            {
                _parent._children.Remove(this);
                _parent = null;
            }
        }

        internal virtual void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            eulerAngles = other.eulerAngles;
        }
    }

    /// <summary>
    /// Every GameObject here has one. The rect is sizeDelta centred on the pivot.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect => new Rect(sizeDelta.x, sizeDelta.y);

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            var rectTransform = other as RectTransform;
            if (rectTransform != null)
            {
                sizeDelta = rectTransform.sizeDelta;
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;

        /// <summary>
        /// Runs the routine to its first yield now; the rest runs in the frame loop.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The owner's active state isn't checked here; Unity refuses to start a coroutine on
            // an inactive GameObject, logs an error and returns null.
            var coroutine = new Coroutine(this, routine);
            if (coroutine.Step())
            {
                EngineLoop.AddCoroutine(coroutine);
            }

            return coroutine;
        }

        internal override void OnCloned()
        {
            _awoken = false;
            _started = false;
        }
    }

    /// <summary>
    /// `yield return null` waits one frame; a yielded AsyncOperation waits until it is done.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour _owner;
        private readonly IEnumerator _routine;
        internal int _lastStepFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
        }

        /// <summary>
        /// False once the routine has ended (or thrown, which is logged).
        /// </summary>
        internal bool Step()
        {
            var wait = _routine.Current as AsyncOperation;
            if (wait != null && !wait.isDone)
            {
                return true;
            }

            _lastStepFrame = Time.frameCount;
            try
            {
                return _routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
        }
    }

    #endregion

    #region Components

    public class Animator : Behaviour
    {
        private Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private HashSet<string> _triggers = new HashSet<string>();

        public bool GetBool(string name)
        {
            bool value;
            return _bools.TryGetValue(name, out value) && value;
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public void SetTrigger(string name)
        {
            _triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            _triggers.Remove(name);
        }

        internal override void OnCloned()
        {
            _bools = new Dictionary<string, bool>(_bools);
            _triggers = new HashSet<string>(_triggers);
        }
    }

    /// <summary>
    /// No sound is played: only the state the code sets and reads.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private bool _isPlaying;

        public AudioClip clip { get; set; }

        public bool isPlaying => _isPlaying;

        public bool loop { get; set; }

        public bool mute { get; set; }

        public float volume { get; set; } = 1;

        /// <summary>
        /// isPlaying stays true until Stop or Pause, even for a clip that doesn't loop; in Unity it
        /// turns false once the clip has ended.
        /// </summary>
        public void Play()
        {
            _isPlaying = clip != null;
        }

        public void Stop()
        {
            _isPlaying = false;
        }

        public void Pause()
        {
            _isPlaying = false;
        }

        public void UnPause()
        {
            _isPlaying = clip != null;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class AudioEchoFilter : Behaviour
    {
        public float delay { get; set; } = 500;

        public float decayRatio { get; set; } = 0.5f;
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }

    public class ParticleSystem : Component
    {
        private bool _isPlaying;

        public bool isPlaying => _isPlaying;

        public void Play()
        {
            // isPlaying stays true from here on; Unity's turns false once a non-looping system has
            // finished.
            _isPlaying = true;
        }
    }

    #endregion

    #region Assets and resources

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        private readonly string _text;

        internal TextAsset(string text)
        {
            _text = text;
        }

        public string text => _text;
    }

    public class AsyncOperation
    {
        private Action<AsyncOperation> _completed;
        private bool _isDone;
        internal float _progress;

        public bool isDone => _isDone;

        public float progress => _progress;

        /// <summary>
        /// A handler added after the operation is done is called at once.
        /// </summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (_isDone)
                {
                    value(this);
                }
                else
                {
                    _completed += value;
                }
            }
            remove
            {
                _completed -= value;
            }
        }

        /// <summary>
        /// Marks it done; with notify, calls the completed handlers.
        /// </summary>
        internal void Finish(bool notify)
        {
            _isDone = true;
            _progress = 1;
            if (!notify)
            {
                return;
            }

            Action<AsyncOperation> completed = _completed;
            _completed = null;
            if (completed != null)
            {
                completed(this);
            }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        private readonly Object _asset;

        internal ResourceRequest(Object asset)
        {
            _asset = asset;
            // The request is already done when it is returned, so a completed handler added
            // afterwards runs at once inside the add; Unity finishes the load on a later frame.
            Finish(true);
        }

        public Object asset => _asset;
    }

    /// <summary>
    /// A TextAsset is read from Resources/&lt;path&gt;.txt under Application.dataPath; there is no
    /// art, so any other asset is a blank one named after the path's last part.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(typeof(T), path);
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest(Load<T>(path));
        }

        private static Object Load(Type type, string path)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset))
            {
                string file = Path.Combine(Application.dataPath, "Resources", path + ".txt");
                return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = name } : null;
            }

            if (type == typeof(GameObject))
            {
                // Any path gives a fresh blank prefab with only its transform; Unity's
                // Resources.Load answers null when no asset exists at the path.
                return new GameObject(name, true);
            }

            if (type.IsAbstract || typeof(Component).IsAssignableFrom(type))
            {
                return null;
            }

            // As with prefabs, an asset such as a Sprite or AudioClip is made for any path, where
            // Unity answers null for a missing asset.
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }

    #endregion

    #region Application, time, input, screen

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// The output folder, which holds Resources/.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        /// <summary>
        /// A fixed value; Unity reports the application identifier set in the player settings.
        /// </summary>
        public static string identifier => "com.example.game";

        public static void OpenURL(string url)
        {
            // Only logs the address; Unity hands it to the platform to open.
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }

        /// <summary>
        /// Fixed and read-only here; Unity lets code set fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;

        internal static int frameCount { get; set; }
    }

    /// <summary>
    /// There is no touch screen and no mouse here.
    /// </summary>
    public static class Input
    {
        public static int touchCount => 0;

        public static Touch GetTouch(int index)
        {
            throw new ArgumentOutOfRangeException(nameof(index), "Index out of bounds: there are no touches.");
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }
    }

    public struct Touch
    {
        public Vector2 position { get; }

        public Vector2 deltaPosition { get; }
    }

    /// <summary>
    /// A plain portrait phone screen at the baseline density.
    /// </summary>
    public static class Screen
    {
        public static float dpi => 160;

        public static Rect safeArea => new Rect(1080, 1920);

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    #endregion

    #region Storage and serialization

    /// <summary>
    /// Strings kept in one JSON file, PlayerPrefs.prefs, in the working folder: read at first use,
    /// written on each change.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.prefs";

        private static Dictionary<string, string> _values;
        private static string _path;

        public static string GetString(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Each change is written to the file at once; Unity keeps changes in memory until
            // PlayerPrefs.Save or a normal quit.
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _path = Path.Combine(Directory.GetCurrentDirectory(), FileName);
                    _values = File.Exists(_path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_path)) : null;
                    _values = _values ?? new Dictionary<string, string>();
                }

                return _values;
            }
        }

        private static void Save()
        {
            File.WriteAllText(_path, JsonSerializer.Serialize(_values));
        }
    }

    /// <summary>
    /// Unity's rules on top of System.Text.Json: only public instance fields whose type the engine
    /// serializes (numbers, bool, string, enums as numbers, [Serializable] classes and structs,
    /// lists and arrays of those). Properties, dictionaries and other types are not written.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions _options = new JsonSerializerOptions
        {
            IncludeFields = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { KeepSerializedFields } }
        };

        public static string ToJson(object obj)
        {
            return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), _options);
        }

        /// <summary>
        /// T is made by its parameterless constructor, so its field initialisers run.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            return (T)JsonSerializer.Deserialize(json, typeof(T), _options);
        }

        private static void KeepSerializedFields(JsonTypeInfo typeInfo)
        {
            if (typeInfo.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }

            typeInfo.Properties.Clear();
            foreach (FieldInfo field in typeInfo.Type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || !IsSerializedType(field.FieldType))
                {
                    continue;
                }

                JsonPropertyInfo property = typeInfo.CreateJsonPropertyInfo(field.FieldType, field.Name);
                property.Get = field.GetValue;
                property.Set = field.SetValue;
                typeInfo.Properties.Add(property);
            }

            // A nested class with no parameterless constructor is made without one, as the engine does.
            Type type = typeInfo.Type;
            if (!type.IsValueType && !type.IsAbstract && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                typeInfo.CreateObject = () => RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        private static bool IsSerializedType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return type != typeof(IntPtr) && type != typeof(UIntPtr);
            }

            if (type.IsArray)
            {
                Type element = type.GetElementType();
                return type.GetArrayRank() == 1 && !IsCollection(element) && IsSerializedType(element);
            }

            if (IsCollection(type))
            {
                Type element = type.GetGenericArguments()[0];
                return !IsCollection(element) && IsSerializedType(element);
            }

            // Other library types (dictionaries, sets, Nullable, DateTime, ...) are not written.
            return type.Assembly != typeof(object).Assembly && !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters
                && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type);
        }

        private static bool IsCollection(Type type)
        {
            return type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>));
        }
    }

    #endregion

    #region Maths

    /// <summary>
    /// Range(int, int) excludes max; Range(float, float) includes it.
    /// </summary>
    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        public static int Range(int min, int max)
        {
            return max > min ? _random.Next(min, max) : min;
        }

        public static float Range(float min, float max)
        {
            double t = _random.Next() / (double)(int.MaxValue - 1);
            return (float)(min + (max - min) * t);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Ceil(float f)
        {
            return (float)Math.Ceiling(f);
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        /// <summary>
        /// Eases from `from` to `to` by the smoothstep curve of t clamped to 0..1.
        /// </summary>
        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp(t, 0, 1);
            t = t * t * (3 - 2 * t);
            return from + (to - from) * t;
        }
    }

    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return x;
                    case 1: return y;
                    default: throw new IndexOutOfRangeException("Invalid Vector2 index.");
                }
            }
        }

        public float magnitude => (float)Math.Sqrt(x * x + y * y);

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }

        public static Vector2 operator *(float d, Vector2 a)
        {
            return new Vector2(d * a.x, d * a.y);
        }

        public static bool operator ==(Vector2 a, Vector2 b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(Vector2 a, Vector2 b)
        {
            return !(a == b);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public override bool Equals(object other)
        {
            return other is Vector2 && this == (Vector2)other;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y);
        }
    }

    [Serializable]
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
            z = 0;
        }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index.");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    case 2: z = value; break;
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index.");
                }
            }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator -(Vector3 a)
        {
            return new Vector3(-a.x, -a.y, -a.z);
        }
    }

    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b) : this(r, g, b, 1)
        {
        }

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1, 0, 0, 1);

        public static Color green => new Color(0, 1, 0, 1);
    }

    public struct Rect
    {
        private float _width;
        private float _height;

        internal Rect(float width, float height)
        {
            _width = width;
            _height = height;
        }

        public float width => _width;

        public float height => _height;

        public Vector2 size => new Vector2(_width, _height);
    }

    #endregion

    #region Attributes and enums

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped; Unity's RangeAttribute keeps them in its public min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    public enum TextAnchor
    {
        /// <summary>
        /// Only one anchor is declared; Unity's TextAnchor has nine, from UpperLeft to LowerRight.
        /// </summary>
        MiddleCenter
    }

    #endregion
}
