/*
 * Reuses GameObjects instead of creating and destroying them. GameObjectPool holds inactive copies
 * of one prefab and hands them out from the front of its list, creating a new copy when the list
 * is empty. GameObjectPoolManager keeps one pool per prefab in static dictionaries and remembers
 * which pool issued each live instance, so Destroy can send it back. GameObjectPoolSpawner spawns
 * one pooled object at its own transform when enabled and returns it when disabled. Objects go
 * back to a pool only through GameObjectPoolManager.Destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPool
{
    /// <summary>
    /// Inactive instances waiting for reuse; an entry becomes null if its object is destroyed while
    /// pooled, and Fetch and Preallocate skip such entries.
    /// </summary>
    private List<GameObject> _objects = new List<GameObject>();

    private GameObject _prefab;
    private GameObject _instantiatedObj;

    public GameObjectPool(GameObject prefab)
    {
        // Copies the prefab and deactivates the copy, so the pool clones this inactive template
        // rather than the prefab passed in.
        _prefab = Object.Instantiate(prefab) as GameObject;
        _prefab.SetActiveRecursively(false);
    }

    public int Count
    {
        get { return _objects.Count; }
    }

    public GameObject Fetch()
    {
        GameObject obj = null;

        while (null == obj)
        {
            // Unity's null check also catches destroyed objects, so the loop keeps taking entries
            // until it finds a live one or the list runs out.
            if (_objects.Count == 0)
            {
                obj = Object.Instantiate(_prefab) as GameObject;
            }
            else
            {
                obj = _objects[0];
                _objects.RemoveAt(0);
                if (null == obj)
                {
                    continue;
                }
            }
            // Clones of the inactive template start inactive, so new and reused objects alike are
            // activated here.
            obj.SetActiveRecursively(true);
        }

        return obj;
    }

    public GameObject Fetch(Vector3 position, Quaternion rotation)
    {
        GameObject obj = null;

        while (null == obj)
        {
            if (_objects.Count == 0)
            {
                // create new one
                obj = Object.Instantiate(_prefab, position, rotation) as GameObject;
            }
            else
            {
                obj = _objects[0];
                _objects.RemoveAt(0);
                if (null == obj)
                {
                    continue;
                }
                // Only reused objects need moving; new ones are created at the given pose.
                obj.transform.position = position;
                obj.transform.rotation = rotation;
            }
            obj.SetActiveRecursively(true);
        }

        return obj;
    }

    public GameObject Fetch(Transform newTransform)
    {
        GameObject obj = null;

        while (null == obj)
        {
            if (_objects.Count == 0)
            {
                // create new one
                obj = Object.Instantiate(_prefab, newTransform.position, newTransform.rotation) as GameObject;
            }
            else
            {
                obj = _objects[0];
                _objects.RemoveAt(0);
                if (null == obj)
                {
                    continue;
                }
                obj.transform.position = newTransform.position;
                obj.transform.rotation = newTransform.rotation;
            }
            // The pose is set while obj has no parent, and the parent setter then keeps that world
            // pose; the scale is set under the parent, so it matches the spawner's.
            obj.transform.parent = newTransform.parent;
            obj.transform.localScale = newTransform.localScale;
            obj.SetActiveRecursively(true);
        }

        return obj;
    }

    public void Return(GameObject obj)
    {
        // Unparented so it is no longer tied to its last parent; it goes to the end of the list,
        // so the oldest returned object is reused first.
        obj.SetActiveRecursively(false);
        obj.transform.parent = null;
        _objects.Add(obj);
    }

    public void Preallocate(int amount, bool forceAllocate)
    {
        // check for destroyed objects and remove them
        List<GameObject> newObjects = new List<GameObject>(_objects.Count);
        foreach (var obj in _objects)
        {
            if (null != obj)
            {
                newObjects.Add(obj);
            }
        }

        if (newObjects.Count != _objects.Count)
        {
            Debug.Log("Removed " + (_objects.Count - newObjects.Count) + " null objects");
            _objects = newObjects;
        }

        // For example, 3 pooled and amount 5 creates 2; with forceAllocate it creates all 5
        // regardless; a zero or negative count creates nothing.
        int count = amount - _objects.Count;
        if (forceAllocate)
        {
            count = amount;
        }

        if (count > 0)
        {
            List<GameObject> newObjs = new List<GameObject>(count);
            for (int i = 0; i < count; ++i)
            {
                GameObject obj = Object.Instantiate(_prefab) as GameObject;
                _objects.Add(obj);
                newObjs.Add(obj);
            }

            // New objects are deactivated only after all of them have been created and added.
            foreach (var o in newObjs)
            {
                o.SetActiveRecursively(false);
            }
        }
    }

    public void Preallocate(int amount)
    {
        Preallocate(amount, false);
    }
}

#region Pool Manager

public class GameObjectPoolManager : MonoBehaviour
{
    /// <summary>
    /// Static, so shared by every manager instance; _poolsByInstance holds only instances currently
    /// handed out.
    /// </summary>
    protected static Dictionary<GameObject, GameObjectPool> _poolsByPrefab = new Dictionary<GameObject, GameObjectPool>();
    protected static Dictionary<GameObject, GameObjectPool> _poolsByInstance = new Dictionary<GameObject, GameObjectPool>();

    private void Awake()
    {
        // Each manager's Awake forgets every pool, so objects pooled earlier are no longer
        // reachable through the manager.
        ClearPools();
    }

    public static void ClearPools()
    {
        _poolsByPrefab.Clear();
        _poolsByInstance.Clear();
    }

    public static void Preallocate(GameObject prefab, int count, bool forceAllocate)
    {
        GameObjectPool pool = GetPoolByPrefab(prefab);
        pool.Preallocate(count, forceAllocate);
    }
    
    public static void Preallocate(GameObject prefab, int count)
    {
        Preallocate(prefab, count, false);
    }

    private static float _lastDebugOutput;
    public static void OutputStats()
    {
    }

    public static GameObject Instantiate(GameObject prefab)
    {
        GameObjectPool pool = GetPoolByPrefab(prefab);
        GameObject instance = pool.Fetch();
        // Dictionary.Add throws if the instance is already registered as handed out.
        _poolsByInstance.Add(instance, pool);
        OutputStats();
        return instance;
    }

    public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        GameObjectPool pool = GetPoolByPrefab(prefab);
        GameObject instance = pool.Fetch(position, rotation);
        _poolsByInstance.Add(instance, pool);
        OutputStats();
        return instance;
    }

    public static GameObject Instantiate(GameObject prefab, Transform newTransform)
    {
        GameObjectPool pool = GetPoolByPrefab(prefab);
        GameObject instance = pool.Fetch(newTransform);
        _poolsByInstance.Add(instance, pool);
        OutputStats();
        return instance;
    }

    public static void Destroy(GameObject instance)
    {
        GameObjectPool pool;
        // Objects not issued by the manager, or already returned, are left untouched and no
        // ObjectDestroyed message is sent.
        if (_poolsByInstance.TryGetValue(instance, out pool))
        {
            pool.Return(instance);
            _poolsByInstance.Remove(instance);

			Messenger<GameObject>.BroadcastToAllListeners("ObjectDestroyed", ref instance);
        }
        OutputStats();
    }

    public static void DestroyObject(GameObject instance) { Destroy(instance); }

    protected static GameObjectPool GetPoolByPrefab(GameObject prefab)
    {
        // if we dont have a pool, make a new pool entry for this prefab
        GameObjectPool pool;
        // Pools are created lazily and keyed by the prefab reference, so each prefab gets exactly
        // one pool.
        if (_poolsByPrefab.TryGetValue(prefab, out pool))
        {
            return pool;
        }

        pool = new GameObjectPool(prefab);
        _poolsByPrefab.Add(prefab, pool);
        return pool;
    }
}
#endregion

#region Pool Spawner

public class GameObjectPoolSpawner : MonoBehaviour
{
    public GameObject _Prefab;
    public GameObject[] _RandomPrefabs;

    private GameObject _myObj;

	public static bool sDelayedStart = false;

    private void OnEnable()
    {
        StartCoroutine(DelayedStart());
    }

    private System.Collections.IEnumerator DelayedStart()
    {
		// When sDelayedStart is set, spawns are spread over 0 to 14 frames, since Random.Range
		// with ints excludes the maximum.
		if(sDelayedStart)
		{
			int counter = UnityEngine.Random.Range(0, 15);
			while (counter-- > 0)
			{
				yield return null;
			}
		}

        // Spawns only when nothing is held, so re-enabling after OnDisable spawns a fresh object.
        if (null == _myObj)
        {
            if (null != _Prefab || (null != _RandomPrefabs && _RandomPrefabs.Length > 0))
            {
                _myObj = GetNewObject(this.transform);
            }
        }
    }

    private GameObject PickPrefab()
    {
        // A non-empty _RandomPrefabs takes precedence over _Prefab.
        if (null != _RandomPrefabs && _RandomPrefabs.Length > 0)
        {
            int index = UnityEngine.Random.Range(0, _RandomPrefabs.Length);
            return _RandomPrefabs[index];
        }

        return _Prefab;
    }

    private GameObject GetNewObject(Transform myTransform)
    {
        // The spawned object takes the spawner's position, rotation, parent and local scale.
        return GameObjectPoolManager.Instantiate(PickPrefab(), myTransform);
    }

    private void OnDisable()
    {
        if (null != _myObj)
        {
            // Sends the object back to its pool rather than destroying it.
            GameObjectPoolManager.Destroy(_myObj);
            _myObj = null;
        }
    }

    private void OnDrawGizmos()
    {
        // Marks the spawner in the editor with a sphere of radius 1.
        Gizmos.DrawSphere(this.transform.position, 1.0f);
    }    
}
#endregion
