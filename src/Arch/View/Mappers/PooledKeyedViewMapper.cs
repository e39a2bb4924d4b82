/*
 * Keyed view mapper backed by GameObjectPool. A new model gets an instance of the prefab its
 * selector picks, placed under the transform the parent selector returns. A removed view is hidden
 * and then recycled to the pool.
 */
using System;
using DraneTro.Pools;
using UnityEngine;

namespace DraneTro.Arch.View.Mappers
{
	public class PooledKeyedViewMapper : ViewMapperBase<IView<IHasKey>, IHasKey>
	{
		private readonly Func<IHasKey, IView<IHasKey>> m_prefabSelector;
		private readonly Func<Transform> m_parentSelector;
		private readonly bool m_worldPositionStays;

		/// <summary>
		/// Fixed-parent overload that wraps the transform in a selector returning it on every call.
		/// </summary>
		public PooledKeyedViewMapper(Func<IHasKey, IView<IHasKey>> prefabSelector, Transform parent, bool worldPositionStays) : this(prefabSelector, () => parent, worldPositionStays) { }

		public PooledKeyedViewMapper(Func<IHasKey, IView<IHasKey>> prefabSelector, Func<Transform> parentSelector, bool worldPositionStays)
		{
			m_prefabSelector = prefabSelector;
			m_parentSelector = parentSelector;
			m_worldPositionStays = worldPositionStays;
		}

		protected override bool AreModelsEquals(ref IHasKey a, ref IHasKey b)
		{
			// Null keys match nothing, as in KeyedViewMapper.
			if (a.key == null || b.key == null) return false;
			return a.key == b.key;
		}

		protected override IView<IHasKey> OnAdded(IHasKey model)
		{
			return PooledViewMapperUtils.Instantiate(model, m_prefabSelector, m_parentSelector, m_worldPositionStays);
		}

		protected override void OnRemoved(IView<IHasKey> view)
		{
			PooledViewMapperUtils.Destroy(view);
		}
	}
}
