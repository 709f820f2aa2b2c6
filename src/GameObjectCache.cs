using System.Collections.Generic;
using UnityEngine;

public class GameObjectCache : StaticSingleton<GameObjectCache> {
    private readonly Dictionary<string, GameObject> _gameObjects;

    /// <summary>
    /// This snapshots the active objects at first use, and for duplicate names the last one found
    /// wins. Objects created later, or in place of a destroyed one, fall back to GameObject.Find.
    /// </summary>
    public GameObjectCache() {
        _gameObjects = new Dictionary<string, GameObject>();
        foreach (var go in GameObject.FindObjectsOfType<GameObject>()) {
            _gameObjects[go.name] = go;
        }
    }
    
    public static GameObject Find(string name) {
        GameObject cached;
        return StaticSingleton<GameObjectCache>.Instance._gameObjects.TryGetValue(name, out cached) && cached != null ? cached : GameObject.Find(name);
    }
}
