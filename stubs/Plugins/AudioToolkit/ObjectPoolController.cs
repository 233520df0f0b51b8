// Stand-in for the Audio Toolkit's ObjectPoolController and PoolableObject (outside library): pools of copies of a prefab.
using System.Collections.Generic;
using UnityEngine;

public class PoolableObject : MonoBehaviour
{
}

public static class ObjectPoolController
{
	static readonly Dictionary<PoolableObject, ObjectPool> pools = new Dictionary<PoolableObject, ObjectPool>();

	public static ObjectPool _GetPool(PoolableObject prefab)
	{
		if (!pools.TryGetValue(prefab, out var pool))
			pools[prefab] = pool = new ObjectPool(prefab);
		return pool;
	}

	public class ObjectPool
	{
		readonly PoolableObject prefab;
		readonly List<PoolableObject> objects = new List<PoolableObject>();

		internal ObjectPool(PoolableObject prefab) { this.prefab = prefab; }

		// An inactive copy, reused or new; the caller activates it.
		internal PoolableObject Take()
		{
			objects.RemoveAll(o => o == null);
			foreach (var o in objects)
			{
				if (!o.gameObject.activeSelf)
					return o;
			}
			var copy = Object.Instantiate(prefab);
			copy.gameObject.SetActive(false);
			objects.Add(copy);
			return copy;
		}

		public PoolableObject[] _GetAllObjects(bool includeInactiveObjects)
		{
			objects.RemoveAll(o => o == null);
			return objects.FindAll(o => includeInactiveObjects || o.gameObject.activeSelf).ToArray();
		}
	}
}
