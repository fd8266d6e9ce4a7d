// ObjectPool replacement: the pooling component and its Spawn/Recycle extensions, written from
// the game's calls. Spawn hands back a recycled copy of the prefab or a new one; Recycle puts a
// spawned copy back, inactive under the pool.
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    public static ObjectPool _instance;
    internal readonly Dictionary<Object, List<GameObject>> _Free = new Dictionary<Object, List<GameObject>>();
    internal readonly Dictionary<GameObject, Object> _Spawned = new Dictionary<GameObject, Object>();

    public ObjectPool()
    {
        _instance = this;
    }

    public static ObjectPool instance { get { return _instance; } }
}

public static class ObjectPoolExtensions
{
    public static T Spawn<T>(this T prefab, Transform parent) where T : Component
    {
        return Spawn(prefab, parent, prefab.transform.localPosition);
    }

    public static T Spawn<T>(this T prefab, Transform parent, Vector3 localPosition) where T : Component
    {
        ObjectPool pool = ObjectPool._instance;
        if (!pool._Free.TryGetValue(prefab, out List<GameObject> free))
        {
            pool._Free[prefab] = free = new List<GameObject>();
        }
        T spawned;
        if (free.Count > 0)
        {
            spawned = free[free.Count - 1].GetComponent<T>();
            free.RemoveAt(free.Count - 1);
        }
        else
        {
            spawned = Object.Instantiate(prefab);
            pool._Spawned[spawned.gameObject] = prefab;
        }
        spawned.transform.SetParent(parent, false);
        spawned.transform.localPosition = localPosition;
        spawned.gameObject.SetActive(true);
        return spawned;
    }

    /// <summary>An object the pool did not spawn is destroyed; one already back stays as it is.</summary>
    public static void Recycle(this GameObject obj)
    {
        ObjectPool pool = ObjectPool._instance;
        if (!pool._Spawned.TryGetValue(obj, out Object prefab))
        {
            Object.Destroy(obj);
            return;
        }
        if (pool._Free[prefab].Contains(obj))
        {
            return;
        }
        obj.SetActive(false);
        obj.transform.SetParent(pool.transform, false);
        pool._Free[prefab].Add(obj);
    }

    public static void Recycle<T>(this T obj) where T : Component
    {
        obj.gameObject.Recycle();
    }
}
