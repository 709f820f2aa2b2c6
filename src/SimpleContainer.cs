/*
 * Maps a type to a factory delegate. GetInstance runs the factory on every call, so
 * Bind<TInterface, TImplementation> returns a new object each time. Unbound types return null, and
 * binding a type again replaces its factory.
 */
using System;
using System.Collections.Generic;

public class SimpleContainer : ISimpleContainer {
    private readonly Dictionary<Type, Func<object>> _objects = new Dictionary<Type, Func<object>>();

    public SimpleContainer() {
    }

    public T GetInstance<T>() where T : class {
        if (_objects.ContainsKey(typeof(T))) {
            return (T)_objects[typeof(T)]();
        }
        return null;
    }

    public void Bind<TInterface, TImplementation>() where TImplementation : TInterface, new() {
        Bind<TInterface>(() => new TImplementation());
    }

    public void Bind<T>(Func<T> func) {
        _objects[typeof(T)] = () => func();
    }
}
