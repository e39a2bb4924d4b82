/*
 * Exposes a pulled item list to views after dropping items that report themselves as not visible.
 * The pull function is wrapped in one atom, and a second atom derives the visible list from it, so
 * items reads the filtered result. The subclass only adds a scroll-count atom it is handed.
 */
using System;
using DraneTro.Async;
using System.Linq;

namespace DraneTro.Arch.View
{
    public class CollectionViewModel : ICollectionViewModel
    {
        private readonly IAtom<IHasKey[]> m_itemsMem;
        private readonly IAtom<IHasKey[]> m_visibleItemsMem;
        private readonly IViewResolver m_resolver;

        public IHasKey[] items => m_visibleItemsMem.value;
        public IViewResolver resolver => m_resolver;

        public CollectionViewModel(
            AtomPull<IHasKey[]> items,
            IViewResolver resolver = null)
        {
            m_itemsMem = Atom.Func(items);
            m_visibleItemsMem = Atom.Func(GetVisibleItems);
            m_resolver = resolver;
        }

        private IHasKey[] GetVisibleItems()
        {
            var items = m_itemsMem.value;
            // Example: [A, B hidden, C visible] gives [A, C]. When no item implements
            // IHasVisibility, the same array is returned without copying.
            if (items.Any(it => it is IHasVisibility))
            {
                return items
                    .Where(it => it is not IHasVisibility hasVisibility || hasVisibility.visible)
                    .ToArray();
            }
            else
                return items;
        }
    }

    public class CollectionViewModelWithScrollCount :
            CollectionViewModel,
            IWithScrollableItemsCount
    {
        private readonly IAtom<int> m_scrollableItemCount;
        
        public int scrollableItemsCount => m_scrollableItemCount.value;

        public CollectionViewModelWithScrollCount(
            AtomPull<IHasKey[]> items,
            IAtom<int> scrollableItemsCount,
            IViewResolver resolver = null)
            : base(items, resolver)
        {
            m_scrollableItemCount = scrollableItemsCount;
        }
    }
}
