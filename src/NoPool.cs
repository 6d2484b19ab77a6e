using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of the prefabs in a Resources folder, subfolders included. Instances are handed back
/// inactive at the scene root and return through their NoPoolInstance. A pool placed in a scene is
/// set up from mResourcePath when it wakes.
/// </summary>
public class NoPool : MonoBehaviour
{
	public string mResourcePath = string.Empty;

	List<string> mNames = new List<string>();
	Dictionary<string, GameObject> mPrefabs = new Dictionary<string, GameObject>();
	Dictionary<string, List<NoPoolInstance>> mInstances = new Dictionary<string, List<NoPoolInstance>>();

	void Awake()
	{
		if (mResourcePath != string.Empty)
		{
			Init(mResourcePath);
		}
	}

	public void Init(string inResourcePath)
	{
		Object[] assets = Resources.LoadAll(inResourcePath);
		for (int i = 0; i < assets.Length; ++i)
		{
			GameObject prefab = assets[i] as GameObject;
			if (prefab != null && !mPrefabs.ContainsKey(prefab.name))
			{
				mNames.Add(prefab.name);
				mPrefabs[prefab.name] = prefab;
				mInstances[prefab.name] = new List<NoPoolInstance>();
			}
		}
	}

	public List<string> GetPrefabNames()
	{
		return new List<string>(mNames);
	}

	/// <summary>
	/// A free instance of the named prefab, inactive and at the scene root; when none is free, a
	/// new one if inIsGrow, else null.
	/// </summary>
	public GameObject GetGameObject(string inName, bool inIsGrow)
	{
		List<NoPoolInstance> instances = mInstances[inName];
		for (int i = 0; i < instances.Count; ++i)
		{
			if (!instances[i].mIsInUse)
			{
				instances[i].mIsInUse = true;
				return instances[i].gameObject;
			}
		}

		if (!inIsGrow)
		{
			return null;
		}

		GameObject go = Instantiate(mPrefabs[inName]);
		go.SetActive(false);
		NoPoolInstance instance = go.AddComponent<NoPoolInstance>();
		instance.mIsInUse = true;
		instances.Add(instance);
		return go;
	}
}
