/*
 * Loads Unity resources asynchronously by folder into name-keyed caches for prefabs, sprites and
 * sounds, using a text list of all resource paths. Loading is split into ordered stages, which can
 * run one at a time by index, as the preloader does, or all at once with -1. The all-at-once call
 * also loads the broad sprite, candidate and audio folders. Lookups fall back to a default sprite,
 * and callbacks run when a request completes. The profile is created on demand from the same
 * storage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Object = UnityEngine.Object;

public class ResourceManager : StaticSingleton<ResourceManager>
{
    private Profile _profile;
    private bool _initialized;
    /// <summary>
    /// After a -1 load the list is set to null, so LoadingStagesCount and indexed stages are usable
    /// only before that.
    /// </summary>
    private List<Action> _loadingStages = new List<Action>();

    private readonly DataStorage _storage = new DataStorage();
    private readonly Dictionary<string, ResourceRequest<GameObject>> _prefabs = new Dictionary<string, ResourceRequest<GameObject>>();
    private readonly Dictionary<string, ResourceRequest<Sprite>> _sprites = new Dictionary<string, ResourceRequest<Sprite>>();
    private readonly Dictionary<string, ResourceRequest<AudioClip>> _sounds = new Dictionary<string, ResourceRequest<AudioClip>>();
    private readonly Dictionary<string, Dictionary<string, ResourceRequest<AudioClip>>> _specificSounds = new Dictionary<string, Dictionary<string, ResourceRequest<AudioClip>>>();

    public event Action<string, ResourceRequest> OnAsyncRequest; 

    public Profile Profile { get { return GetProfile(); } }

    public string[] ResourceList { get; private set; }

    public int LoadingStagesCount { get { return _loadingStages.Count; } }

    public ResourceManager()
    {
        _loadingStages.Add(() =>
        {
            LoadResourcesToDict(_prefabs, "Prefabs/Others");
            LoadResourcesToDict(_prefabs, "Prefabs/Others/StorePrefabs");
            LoadResourcesToDict(_prefabs, "Prefabs/Others/Rewards");
        });
        
        _loadingStages.Add(() =>
        {
           LoadResourcesToDict(_sprites, "Textures/Countries");
        });

        _loadingStages.Add(() =>
        {
            LoadResourcesToDict(_sprites, "Textures/Sprites/back_global_map");
            LoadResourcesToDict(_sprites, "Textures/Sprites/DefaultSprite");
            LoadResourcesToDict(_sprites, "Textures/Sprites/Default Sprites");
        });

        _loadingStages.Add(() =>
        {
            var stat = _storage.Load();
            foreach (var country in stat.GameStatData.ChosenCountry.Countries)
            {
                if (string.IsNullOrEmpty(country.LastChosenCandidateName))
                    continue;

                LoadResourcesToDict(_sprites, "Textures/Candidates/" + country.LastChosenCandidateName);
            }
        });

        _loadingStages.Add(() =>
        {
            LoadResourcesToDict(_sprites, "Textures/Sprites/ad_icon");

            LoadResourcesToDict(_sprites, "Textures/Sprites/VoicePack10");
            LoadResourcesToDict(_sprites, "Textures/Sprites/VoicePack500");
            LoadResourcesToDict(_sprites, "Textures/Sprites/VoicePack2500");
            LoadResourcesToDict(_sprites, "Textures/Sprites/VoicePack10000");
            LoadResourcesToDict(_sprites, "Textures/Sprites/VoicePack50000");

            LoadResourcesToDict(_sprites, "Textures/Sprites/votes_icon");
        });
        

        _loadingStages.Add(() =>
        {
            LoadResourcesToDict(_sprites, "Textures/Sprites/BoostGoldBribeCIK");
            LoadResourcesToDict(_sprites, "Textures/Sprites/BoostGoldTimeModerator");
            LoadResourcesToDict(_sprites, "Textures/Sprites/BoostVoteWithFamily");
        });

        _loadingStages.Add(() =>
        {
            var data = _storage.Load();
            var premiumCandidates = data.PersistentData.Candidates.Where(candidate => candidate.IsPremium);
            foreach (var premiumCandidate in premiumCandidates)
            {
                LoadResourcesToDict(_sprites, "Textures/Candidates/" + premiumCandidate.Name);
            }
        });

        _loadingStages.Add(() =>
        {
            LoadResourcesToDict(_sounds, "Audio/Menu_music");
            LoadResourcesToDict(_sounds, "Audio/Button_sound");
        });
    }

    /// <summary>
    /// Initialize must run first because folder loads filter ResourceList. With -1, folder loads
    /// after the stages skip names already cached.
    /// </summary>
    public void LoadResources(int stage = -1)
    {
        Initialize();
        LoadCriticalResources(stage);

        if (stage == -1)
        {
            LoadResourcesToDict(_sprites, "Textures/Sprites");
            LoadResourcesToDict(_sprites, "Textures/Candidates");
            LoadResourcesToDict(_sounds, "Audio");
            _loadingStages = null;
        }
    }

    private void LoadCriticalResources(int stage)
    {
        if (stage == -1)
        {
            _loadingStages.ForEach(act => act());
        }
        else
        {
            _loadingStages[stage]();
        }
    }

    public GameObject GetPrefab(string name)
    {
        return _prefabs[name].Asset;
    }

    public void PutPrefabToAction(string name, Action<GameObject> action)
    {
        PutAssetToAction(_prefabs, name, action);
    }

    public Sprite GetSprite(string name)
    {
        return GetAsset(_sprites, name, "DefaultSprite");
    }

    public void PutSpriteToAction(string name, Action<Sprite> action)
    {
        PutAssetToAction(_sprites, name, action, "DefaultSprite");
    }

    public AudioClip GetSound(string name)
    {
        return GetAsset(_sounds, name);
    }

    public AudioClip GetSpecificSound(string country, string name)
    {
        return GetAsset(_specificSounds[country], name);
    }

    public List<string> GetAvailableSounds()
    {
        return _sounds.Select(pair => pair.Key).ToList();
    }

    public List<string> GetAvailableSpecificSounds(string country)
    {
        return _specificSounds[country].Select(pair => pair.Key).ToList();
    }

    public void PutSoundToAction(string name, Action<AudioClip> action)
    {
        PutAssetToAction(_sounds, name, action);
    }

    /// <summary>
    /// Runs the action at once if the request has finished, otherwise when it completes. Nothing
    /// runs if no request or default is found.
    /// </summary>
    private void PutAssetToAction<T>(Dictionary<string, ResourceRequest<T>> assets, string name, Action<T> action, string defaultName = null) where T : Object
    {
        var request = GetResourceRequest(assets, name, defaultName);

        if (request == null) return;

        if (request.Request.isDone)
        {
            action(request.Asset);
        }
        else
        {
            request.Request.completed += _ => action(request.Asset);
        }
    }

    private T GetAsset<T>(Dictionary<string, ResourceRequest<T>> assets, string name, string defaultName = null) where T : Object
    {
        var resRequest = GetResourceRequest(assets, name, defaultName);
        return resRequest != null ? resRequest.Asset : null;
    }

    private ResourceRequest<T> GetResourceRequest<T>(Dictionary<string, ResourceRequest<T>> assets, string name, string defaultName = null) where T : Object
    {
        // A missing name falls back to defaultName, and to null without one. If the default itself
        // is absent, the dictionary indexer throws KeyNotFoundException.
        return assets.ContainsKey(name) ? assets[name] : (defaultName == null ? null : assets[defaultName]);
    }

    private bool HasElementInCollection<T>(ICollection<T> collection, T element)
    {
        return collection != null && collection.Contains(element);
    }

    private string GetRelativePath(string root, string path)
    {
        // For example, root "Audio" and path "Audio/Menu_music" give "Menu_music". It assumes path
        // starts with root followed by a separator.
        return path == root ? string.Empty : path.Substring(root.Length + 1);
    }

    private List<ResourceRequest<T>> LoadResourcesAsync<T>(string path, ICollection<string> ignoreList = null, bool recursive = false) where T : Object
    {
        // A path naming a single resource matches itself, because its relative path is empty.
        var paths = ResourceList.Where(res => res.StartsWith(path) && !HasElementInCollection(ignoreList, GetResourceName(res)));
        // With recursive false, the only value passed here, only direct children of the folder are
        // kept.
        paths = paths.Where(res => !recursive && !GetRelativePath(path, res).Contains("/"));
        return paths.Select(LoadResourceAsync<T>).ToList();
    }

    private string GetResourceName(string path)
    {
        // For example, "Textures/Sprites/ad_icon" gives "ad_icon". Cache keys use this short name,
        // so files with the same name in different folders share one key.
        return path.Contains("/") ? path.Substring(path.LastIndexOf("/") + 1) : path;
    }

    private ResourceRequest<T> LoadResourceAsync<T>(string path) where T : Object
    {
        var request = Resources.LoadAsync<T>(path);
        // Lets the preloader track each request's progress.
        if (OnAsyncRequest != null)
        {
            OnAsyncRequest(path, request);
        }
        return new ResourceRequest<T>(GetResourceName(path), request);
    }

    private Profile GetProfile()
    {
        return _profile ?? (_profile = new Profile(_storage));
    }

    private void LoadResourcesToDict<T>(Dictionary<string, ResourceRequest<T>> dict, string path) where T : Object
    {
        // Names already cached are ignored, so the first folder to load a name keeps it.
        var ignoreList = dict.Keys.ToList();
        var requests = LoadResourcesAsync<T>(path, ignoreList);

        foreach (var request in requests)
        {
            dict[request.Name] = request;
        }
    }

    private void Initialize()
    {
        if (_initialized) return;
        
        TextAsset resourceListTextAsset = Resources.Load<TextAsset>(ResourceListBuilder.AssetName);
        // Splitting on both CR and LF while dropping empty entries handles either line ending.
        ResourceList = resourceListTextAsset.text.Split(new[] {'\n', '\r'}, StringSplitOptions.RemoveEmptyEntries);
        _storage.Load();

        _initialized = true;
    }
}
