/*
 * Keeps one component of type T. The instance getter creates a host GameObject on first use, and
 * Awake adopts the first copy, destroying and throwing on a second.
 */
using UnityEngine;

public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>{

	private static T mInstance;

	public static T instance
	{
		get
		{
			if (mInstance == null) {
				mInstance = new GameObject("MyClassContainer").AddComponent<T>();
			}
		    return mInstance;
		}

	}

	void Awake()
	{
		if (mInstance != null && mInstance != this) {
			Destroy(this);
			throw new System.Exception("An instance of this singleton already exists.");
		}
		else {
			mInstance = (T)this;
			DontDestroyOnLoad(this);
		}
	}

}
