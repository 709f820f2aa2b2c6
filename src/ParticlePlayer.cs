/*
 * Pools particle systems per ParticleType under the game canvas content object. PlayParticles
 * reuses a system of that type that is not playing, or creates a new one, then moves it to the
 * given local x and y and plays it. ReleaseAll destroys every pooled object and empties the pool.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class ParticlePlayer : StaticSingleton<ParticlePlayer>
{
	private const string ParticlePrefix = "ParticleSystem";
	
	private readonly GameObject _gameCanvasContentTransform;
	private readonly Dictionary<ParticleType, List<ParticleSystem>> _particleSystems;

	public ParticlePlayer()
	{
		// The parent is looked up only at construction, so it must exist when the singleton is
		// first created.
		_gameCanvasContentTransform = GameObjectCache.Find("GameCanvasContentTransform");
		_particleSystems = new Dictionary<ParticleType, List<ParticleSystem>>();
	}

	public void ReleaseAll()
	{
		foreach(var pair in _particleSystems)
		{
			pair.Value.ForEach(system => Object.Destroy(system.gameObject));

		}
		_particleSystems.Clear();
	}

	/// <summary>
	/// Only local x and y change; z keeps whatever value the system already had.
	/// </summary>
	public void PlayParticles(ParticleType type, float x, float y)
	{
		var particleSystem = GetFreeParticleSystem(type);
		
		var pos = particleSystem.transform.localPosition;
		pos.x = x;
		pos.y = y;
		particleSystem.transform.localPosition = pos;
		
		particleSystem.Play();
	}

	private ParticleSystem GetFreeParticleSystem(ParticleType type)
	{
		List<ParticleSystem> listParticleSystem;
		if(!_particleSystems.TryGetValue(type, out listParticleSystem))
		{
			return InstantiateParticleSystem(type);
		}

		// A system is free once isPlaying is false; when all are busy, the pool grows by one.
		var freeSystem = listParticleSystem.FirstOrDefault(system => !system.isPlaying);
		return freeSystem != null ? freeSystem : InstantiateParticleSystem(type);
	}

	private ParticleSystem InstantiateParticleSystem(ParticleType type)
	{
		// The prefab name is the prefix plus the enum name.
		string prefabName = ParticlePrefix + type;

		// Local position and scale are saved before reparenting and restored after, so the
		// prefab's values stay as local values under the canvas content.
		var obj = ViewManager.Instantiate(prefabName);
		var localPos = obj.transform.localPosition;
		var localScale= obj.transform.localScale;
		obj.transform.SetParent(_gameCanvasContentTransform.transform);
		obj.transform.localPosition = localPos;
		obj.transform.localScale = localScale;
		
		var particle = obj.GetComponent<ParticleSystem>();

		// The first instance of a type creates its list, which is how GetFreeParticleSystem's miss
		// path fills the pool.
		List<ParticleSystem> listParticleSystem;
		if(!_particleSystems.TryGetValue(type, out listParticleSystem))
		{
			listParticleSystem = new List<ParticleSystem>();
			_particleSystems[type] = listParticleSystem;
		}

		listParticleSystem.Add(particle);

		return particle;
	}
}
