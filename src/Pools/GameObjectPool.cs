using System;
using System.Collections.Generic;
using UnityEngine;

namespace DraneTro.Pools
{
	public static class GameObjectPool
	{
		public sealed class Pool
		{
			private readonly Stack<GameObject> m_stack = new Stack<GameObject>();
			private readonly GameObject m_prefab;
			private readonly Transform m_root;

			public int count { get { return m_stack.Count; } }

			public GameObject prefab { get { return m_prefab; } }

			public Transform root { get { return m_root; } }

			public Pool(GameObject prefab)
			{
				if (prefab == null)
					throw new ArgumentNullException("prefab");

				m_prefab = prefab;
				m_root = new GameObject().transform;
				UnityEngine.Object.DontDestroyOnLoad(m_root);
				
				EditorUpdateName();
			}

			public GameObject Get(Transform parent = null, bool worldPositionStays = true)
			{
				GameObject obj;

				// An object destroyed with the parent it was left under reads as null: skip it.
				while (m_stack.Count > 0 && m_stack.Peek() == null)
					m_stack.Pop();

				if (m_stack.Count > 0)
				{
					obj = m_stack.Pop();
					obj.transform.SetParent(parent, worldPositionStays);
				}
				else
				{
					obj = UnityEngine.Object.Instantiate(m_prefab, parent, worldPositionStays);
				}

				if (obj.activeSelf == false)
					obj.SetActive(true);

				EditorUpdateName();

				return obj;
			}

			public void Return(GameObject gameObject, bool deactivate,
				bool worldPositionStays = false, bool resetParent = true)
			{
				if (gameObject == null)
					return;

				if (deactivate)
					gameObject.SetActive(false);

				if (resetParent)
					gameObject.transform.SetParent(m_root, worldPositionStays);

				m_stack.Push(gameObject);

				EditorUpdateName();
			}

			private void EditorUpdateName()
			{
#if UNITY_EDITOR
				root.name = string.Format("{0} ({1})", prefab.name, count);
#endif
			}
		}

		private static Dictionary<int, Pool> m_pools = new Dictionary<int, Pool>();

		public static Pool GetPool(GameObject prefab)
		{
			if (prefab == null)
				throw new ArgumentNullException("prefab");

			var id = prefab.GetInstanceID();
			Pool pool;

			m_pools.TryGetValue(id, out pool);
			if (pool == null)
			{
				pool = new Pool(prefab);
				m_pools.Add(id, pool);
			}

			return pool;
		}

		public static GameObject Instantiate(GameObject prefab, Transform parent = null,
			bool worldPositionStays = true)
		{
			if (prefab == null)
				throw new ArgumentNullException("prefab");

			var id = prefab.GetInstanceID();
			var pool = GetPool(prefab);
			var obj = pool.Get(parent, worldPositionStays);

			var poolID = obj.GetComponent<PoolID>();
			if (poolID == null)
				poolID = obj.AddComponent<PoolID>();
			poolID.prefabInstanceID = id;

			return obj;
		}

		public static void Recycle(GameObject obj, bool deactivate = true,
			bool worldPositionStays = false, bool resetParent = true)
		{
			if (obj == null)
				return;

			var poolID = obj.GetComponent<PoolID>();
			if (poolID == null)
			{
				Debug.LogError("Cannot recycle object: PoolID component not attached", obj);
				return;
			}

			if (poolID.prefabInstanceID == 0) // already recycled
				return;

			Pool pool;
			if (m_pools.TryGetValue(poolID.prefabInstanceID, out pool) == false)
			{
				Debug.LogErrorFormat(obj, "Cannot recycle object: pool for object not exists", poolID.prefabInstanceID);
				return;
			}
			
			poolID.prefabInstanceID = 0;
			pool.Return(obj, deactivate, worldPositionStays, resetParent);
		}
	}

	internal sealed class PoolID : MonoBehaviour
	{
		[SerializeField]
		private int m_prefabInstanceID;

		public int prefabInstanceID { get { return m_prefabInstanceID; } set { m_prefabInstanceID = value; } }
	}
}
