/*
 * Base for UI views. Initialize builds each view in three steps: choose a root object, fill fields
 * marked with binding attributes by finding objects named after the fields, then call the subclass
 * Setup. Lookups search the root's descendants, or the global GameObjectCache when there is no
 * root.
 */
using System;
using System.Linq;
using System.Reflection;

using UnityEngine;

public abstract class View {
    
    #region Properties

    protected ViewManager ViewManager { get; private set; }

    public bool Initialized { get; private set; }
    public Canvas MainCanvas { get; protected set; }

    public bool Interactable {
        get { return this.IsInteractable(); }
        set { this.SetInteractable(value); }
    }

    #endregion

    #region Fields

    protected GameObject Root;
    protected bool PopupMode = false;

    #endregion

    #region Methods

    /// <summary>
    /// Repeated calls return at once. Setup runs after the bindings and the Initialized flag, so it
    /// can use bound fields and MainCanvas.
    /// </summary>
    public void Initialize(ViewManager viewManager) {
        if (this.Initialized) {
            return;
        }

        this.ViewManager = viewManager;
        this.Root = this.InitializeRoot();

        this.ProcessBindings();

        this.Initialized = true;

        this.Setup();
    }

    protected abstract void Setup();

    /// <summary>
    /// A null root makes every binding a global GameObjectCache lookup.
    /// </summary>
    protected virtual GameObject InitializeRoot() {
        return null;
    }

    protected GameObject Instantiate(String prefabName) {
        return ViewManager.Instantiate(prefabName);
    }

    protected TComponent GetChild<TComponent>(String name) where TComponent : UnityEngine.Object {
        return this.GetChildren<TComponent>().SingleOrDefault(obj => obj.name == name);
    }

    protected TComponent[] GetChildren<TComponent>() where TComponent : UnityEngine.Object {
        return this.MainCanvas.GetComponentsInChildren<TComponent>();
    }

    private T GetAttributeFromField<T>(FieldInfo field) where T : Attribute {
        return field.GetCustomAttributes(typeof(T), true).SingleOrDefault() as T;
    }

    /// <summary>
    /// An override name wins. Otherwise a leading underscore is dropped and the next letter
    /// upper-cased, so _tutorCanvas becomes TutorCanvas; other names are used unchanged.
    /// </summary>
    private string GetGameObjectName(String fieldName, String overridenName) {
        if (!String.IsNullOrEmpty(overridenName)) {
            return overridenName;
        }

        if (fieldName.StartsWith("_")) {
            return char.ToUpper(fieldName[1]) + fieldName.Substring(2);
        }

        return fieldName;
    }

    private object GetObject(GameObject obj, Type type) {
        if (type == typeof(GameObject)) {
            return obj;
        }

        // Any other field type gets the component of that type, which may be absent.
        return obj.GetComponent(type);
    }

    private void ProcessBindings() {
        // Returns public and private fields declared on the runtime type plus inherited public
        // ones; private fields of base classes are not included.
        var fields = this.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        foreach (var field in fields) {
            var attr = this.GetAttributeFromField<BindAttribute>(field);
            if (attr == null) {
                continue;
            }

            var goName = this.GetGameObjectName(field.Name, attr.OverridenName);
            var go = attr.OverridenRoot == null ? this.FindObject(goName) : this.FindObject(attr.OverridenRoot, goName);
            // Unfound objects are skipped, leaving the field at its default.
            if (go == null) {
                continue;
            }
            
            var obj = this.GetObject(go, field.FieldType);

            field.SetValue(this, obj);

            if (attr is MainCanvasAttribute) {
                this.MainCanvas = obj as Canvas;
            }
        }
    }

    private GameObject FindObject(String name) {
        return this.FindObject(this.Root, name);
    }

    private GameObject FindObject(String rootName, String name) {
        return this.FindObject(GameObjectCache.Find(rootName), name);
    }

    private GameObject FindObject(GameObject root, String name) {
        if (root != null) {
            // The search includes root itself; SingleOrDefault throws when two matches share the
            // name.
            var transform = root.GetComponentsInChildren<Transform>().SingleOrDefault(t => t.gameObject.name == name);
            return transform != null ? transform.gameObject : null;
        }

        return GameObjectCache.Find(name);
    }

    private bool IsInteractable() {
        // Expects a CanvasGroup on the main canvas object.
        var cg = this.MainCanvas.gameObject.GetComponent<CanvasGroup>();
        return cg.interactable;
    }

    private void SetInteractable(bool interactable) {
    }

    #endregion

}
