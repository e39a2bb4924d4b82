/*
 * View mapper for keyed models that hands view creation and removal to two callbacks, both
 * required at construction.
 */
using System;

namespace DraneTro.Arch.View.Mappers
{
	public class KeyedViewMapper : ViewMapperBase<IView<IHasKey>, IHasKey>
	{
		public delegate IView<IHasKey> ItemAdded(IHasKey model);
		public delegate void ItemRemoved(IView<IHasKey> view);

		private readonly ItemAdded m_onAdded;
		private readonly ItemRemoved m_onRemoved;

		public KeyedViewMapper(ItemAdded onAdded, ItemRemoved onRemoved)
		{
			if (onAdded == null) throw new ArgumentNullException("onAdded");
			if (onRemoved == null) throw new ArgumentNullException("onRemoved");
			m_onAdded = onAdded;
			m_onRemoved = onRemoved;
		}

		protected override bool AreModelsEquals(ref IHasKey a, ref IHasKey b)
		{
			// A null key on either side matches nothing, not even another null key; other keys are
			// compared with ==.
			if (a.key == null || b.key == null) return false;
			return a.key == b.key;
		}

		protected override IView<IHasKey> OnAdded(IHasKey model)
		{
			return m_onAdded(model);
		}

		protected override void OnRemoved(IView<IHasKey> view)
		{
			m_onRemoved(view);
		}
	}
}
