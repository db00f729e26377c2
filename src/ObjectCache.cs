/*
 * Keeps pools of inactive prefab copies and a factory that hands them out, falling back to plain
 * instantiation. ObjectCache fills its pool in Initialize. ObjectFactory.Create finds a cache by
 * prefab reference, takes an object from it, positions and activates it, and records it in
 * activeCachedObjects. ObjectFactory.Destroy disposes of objects through Unity's destroy calls
 * rather than returning them to a cache.
 */
using UnityEngine;

class ObjectCache {
	CyvaNor.Generic.PoolList<GameObject> objectPool;
	public GameObject prefab;
	GameObject[] objects;
	int cacheIndex;
	public int cacheSize = 10;

	public ObjectCache() {
	}

	/// <summary>
	/// Must run after prefab and cacheSize are set, since both are read here. Each of the cacheSize
	/// slots instantiates two inactive copies of the prefab, one kept in objects and one added to
	/// the pool, and each gets its slot index appended to its name. So a cacheSize of 10 makes 20
	/// instances.
	/// </summary>
	public void Initialize() {
		objectPool = new CyvaNor.Generic.PoolList<GameObject>();
		objects = new GameObject[cacheSize];

		GameObject createObject = null;

		for (int i = 0; i < cacheSize; ++i) {
			objects[i] = Object.Instantiate(prefab) as GameObject;
			objects[i].SetActive(false);
			objects[i].name += i;

			createObject = Object.Instantiate(prefab) as GameObject;
			createObject.SetActive(false);
			createObject.name += i;

			objectPool.Add(createObject);
		}
	}

	public void CollectCache(GameObject obj) {
		if (obj == null)
			return;

		objectPool.Collect(obj);		
	}

	public GameObject UseCache() {
		GameObject obj = objectPool.Use();
		if (obj == null) {
		}
		return obj;
	}
};

//------------------------------------------------------------
//------------------------------------------------------------
//------------------------------------------------------------
//------------------------------------------------------------
public sealed class ObjectFactory : CyvaNor.Pattern.Singleton<ObjectFactory>
{
	ObjectCache[] caches;
	System.Collections.Hashtable activeCachedObjects;

    public ObjectFactory() {
	}

   	public void Initialize() {
	}

    public void Terminate() {
	}
	
	public GameObject Create(GameObject prefab, Vector3 position, Quaternion rotation) {
		// find object cache
		ObjectCache findCache = null;
		if (caches != null) {
			foreach (ObjectCache objCache in caches) {
				// Matching is by prefab reference and the loop keeps scanning, so when several
				// caches share a prefab the last one wins.
				if (objCache.prefab == prefab) {
					findCache = objCache;
				}
			}
		}

		GameObject obj = null;

		if (findCache == null) {
			obj = Object.Instantiate(prefab, position, rotation) as GameObject;
		}
		else {
			// get cached object 
			obj = findCache.UseCache();

			// An empty pool falls back to a fresh instance at the requested pose; only a reused
			// object needs its pose set here.
			if (obj == null) {
				obj = Object.Instantiate(prefab, position, rotation) as GameObject;
			}
			else {
				obj.transform.position = position;
				obj.transform.rotation = rotation;
			}

			obj.SetActive(true);
			activeCachedObjects[obj] = true;
		}

		return obj;
	}

	public GameObject Create(GameObject prefab) {
		// find object cache
		ObjectCache findCache = null;

		GameObject obj = null;

		// findCache stays null in this overload, so it instantiates at the world origin with
		// identity rotation.
		if (findCache == null) {
			obj = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		}
		else {
			// get cached object 
			obj = findCache.UseCache();

			obj.transform.position = Vector3.zero;
			obj.transform.rotation = Quaternion.identity;

			obj.SetActive(true);
			activeCachedObjects[obj] = true;
		}

		return obj;
	}

	public void Destroy(int objectID) {

	}

	public void Destroy(GameObject objectToDestroy) {
		if (objectToDestroy == null)
			return;

		// An object with an Ability component is hidden at once and destroyed 0.1 seconds later
		// through the timed overload. Any other object is destroyed directly.
		if (objectToDestroy.GetComponent<Ability>() != null) {
			objectToDestroy.SetActive(false);
			Destroy(objectToDestroy, 0.1f);
		}
		else {
			Object.Destroy(objectToDestroy);	
		}
	}

	public void Destroy(GameObject objectToDestroy, float t) {
		if (objectToDestroy == null)
			return;

		Object.Destroy(objectToDestroy, t);
	}
};
