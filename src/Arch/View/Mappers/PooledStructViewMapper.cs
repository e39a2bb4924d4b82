/*
 * Pooled view mapper for struct view models. Views are taken from GameObjectPool through the
 * prefab selector and return to it after hiding. Models match by value equality, so a changed
 * field counts as a different item.
 */
using System;
using DraneTro.Pools;
using UnityEngine;

namespace DraneTro.Arch.View.Mappers
{
	public class PooledStructViewMapper<TView, TViewModel> : ViewMapperBase<TView, TViewModel> where TView : IView<TViewModel> where TViewModel : struct
	{
		private readonly Func<TViewModel, TView> m_prefabSelector;
		private readonly Func<Transform> m_parentSelector;
		private readonly bool m_worldPositionStays;

		public PooledStructViewMapper(Func<TViewModel, TView> prefabSelector, Transform parent, bool worldPositionStays) : this(prefabSelector, () => parent, worldPositionStays) { }

		public PooledStructViewMapper(Func<TViewModel, TView> prefabSelector, Func<Transform> parentSelector, bool worldPositionStays)
		{
			m_prefabSelector = prefabSelector;
			m_parentSelector = parentSelector;
			m_worldPositionStays = worldPositionStays;
		}

		protected override bool AreModelsEquals(ref TViewModel a, ref TViewModel b)
		{
			// Struct Equals without an override compares every field, boxing b.
			return a.Equals(b);
		}

		protected override TView OnAdded(TViewModel model)
		{
			return PooledViewMapperUtils.Instantiate(model, m_prefabSelector, m_parentSelector, m_worldPositionStays);
		}

		protected override void OnRemoved(TView view)
		{
			PooledViewMapperUtils.Destroy(view);
		}
	}
}
