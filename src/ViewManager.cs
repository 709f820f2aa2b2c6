/*
 * Keeps views by type name. A view is initialized on creation, or on its first retrieval when
 * initialization is deferred. Static helpers reach the singleton instance and instantiate prefabs
 * from ResourceManager.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ViewManager : SingletonBehaviour<ViewManager> {
    
    #region Fields

    private readonly Dictionary<String, View> _views = new Dictionary<String, View>();

    #endregion

    #region Methods

    public void CreateView<T>(bool initOnDemand = false) where T : View, new() {
        var view = new T();
        if (!initOnDemand) {
            view.Initialize(this);
        }

        // Keyed by short type name, so creating a type again replaces the earlier view, and two
        // types with the same short name share one slot.
        this._views[typeof(T).Name] = view;
    }

    public T GetView<T>() where T : View, new() {
        var view = this.GetViewInternal<T>();
        if (view != null) {
            // Runs on every fetch; View.Initialize returns early after the first time.
            view.Initialize(this);
        }

        return view;
    }

    public static T View<T>() where T : View, new() {
        return ViewManager.instance.GetView<T>();
    }

    public static Boolean IsInitialized<T>() where T : View, new() {
        var view = ViewManager.instance.GetViewInternal<T>();
        return view != null ? view.Initialized : false;
    }

    public static GameObject Instantiate(String prefabName) {
        var prefab = StaticSingleton<ResourceManager>.Instance.GetPrefab(prefabName);
        return GameObject.Instantiate(prefab);
    }

    private T GetViewInternal<T>() where T : View, new() {
        var typeName = typeof(T).Name;
        // Null for a type never created.
        return this._views.ContainsKey(typeName) ? this._views[typeName] as T : null;
    }

    #endregion

}
