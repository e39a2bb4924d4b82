/*
 * Loads view prefabs from Resources by name and caches each prefab's IView<IHasKey> component,
 * which mappers instantiate from and layouts measure with.
 */
using System.Collections.Generic;
using DraneTro.Pools;
using UnityEngine;

namespace DraneTro.Arch.View.Resolvers
{
	internal class PrefabViewLoader
	{
		private readonly Dictionary<string, IView<IHasKey>> m_viewCache = new Dictionary<string, IView<IHasKey>>();

		public IView<IHasKey> LoadView(string prefabName)
		{
			IView<IHasKey> cachedView;
			if (m_viewCache.TryGetValue(prefabName, out cachedView)) return cachedView;

			var prefab = Resources.Load(prefabName) as GameObject;
			// Every failure logs an error and returns null without caching, so a later call tries
			// the load again.
			if (prefab == null)
			{
				Debug.LogErrorFormat("Failed to load prefab '{0}'", prefabName);
				return null;
			}

			var view = prefab.GetComponent<IView>();
			if (view == null)
			{
				Debug.LogErrorFormat("Failed to get IView from prefab '{0}'", prefabName);
				return null;
			}

			cachedView = view as IView<IHasKey>;
			if (cachedView == null)
			{
				Debug.LogErrorFormat("Failed to get IView<IHasKey> from prefab '{0}'. Missing KeyedUIView?", prefabName);
				return null;
			}

			m_viewCache.Add(prefabName, cachedView);
			return cachedView;
		}
	}
}
