/*
 * Instantiate and destroy steps shared by the pooled view mappers.
 */
using System;
using DraneTro.Pools;
using UnityEngine;

namespace DraneTro.Arch.View.Mappers
{
	internal static class PooledViewMapperUtils
	{
		public static TView Instantiate<TView, TViewModel>(TViewModel model, Func<TViewModel, TView> prefabSelector, Func<Transform> parentSelector, bool worldPositionStays) where TView : IView<TViewModel>
		{
			var prefab = prefabSelector(model);
			var view = GameObjectPool.Instantiate(prefab.gameObject, parentSelector(), worldPositionStays).GetComponent<TView>();
			// Anchored position is reset to zero; mappers' callers place the view afterwards.
			view.rectTransform.anchoredPosition = Vector2.zero;
			view.Show();
			return view;
		}

		public static void Destroy(IView view)
		{
			// Recycling waits for the hide Future, so the object stays in place until hiding
			// finishes.
			view.Hide().Then(() => GameObjectPool.Recycle(view.gameObject, false, false, true));
		}
	}
}
