/*
 * Pools GameObjects in a queue per prefab name. Instantiate reuses a queued instance when one
 * exists and otherwise creates one. Abandon parks an object in its name's queue, or destroys it if
 * that name was never requested.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PrefabCache : StaticSingleton<PrefabCache> {
    private readonly Dictionary<string, Queue<GameObject>> _prefabs;

    public PrefabCache() {
        _prefabs = new Dictionary<string, Queue<GameObject>>();
    }

    public GameObject Instantiate(string name) {
        if (!_prefabs.ContainsKey(name)) {
            _prefabs[name] = new Queue<GameObject>();
        }

        var instances = _prefabs[name];
        if (!instances.Any()) {
            var returnObj = ViewManager.Instantiate(name);
            // The name is reset to the key so Abandon can find this object's queue later.
            returnObj.name = name;
            return returnObj;
        }
        
        var item = instances.Dequeue();
        item.SetActive(true);
        return item;
    }

    public void Abandon(GameObject obj) {
        if (!_prefabs.ContainsKey(obj.name)) {
            UnityEngine.Object.Destroy(obj);
            return;
        }
      
        obj.SetActive(false);
        // Besides being deactivated, pooled objects are moved far out of view.
        obj.transform.localPosition = new Vector3(-10000, -10000);
        _prefabs[obj.name].Enqueue(obj);
    }
}
