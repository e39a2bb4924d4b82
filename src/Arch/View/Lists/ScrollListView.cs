/*
 * Virtualized scrolling list. Only items inside the viewport get pooled views; items before and
 * after are only measured and passed to OnRenderItem, so positions and content size still cover
 * the whole list. A reaction atom depends on the scroll position, which OnScrollChanged exports
 * into an integer atom, and recomputes two counters: how many items lie before the viewport and
 * how many are visible. Render uses these counters to pick the slice it gives the view mapper.
 * Items stack along the scroll axis from the top or left offset.
 */
using DraneTro.Arch.View.Mappers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Pool = DraneTro.Pools.GameObjectPool;
using DraneTro.Async;
using SC = System.Collections;

namespace DraneTro.Arch.View.Lists
{
	[RequireComponent(typeof(ScrollRect))]
	public class ScrollListView : UIView<ICollectionViewModel>
	{
		public enum ScrollDirection
		{
			Vertical,
			Horizontal
		}

		public enum ChildrenAnchor
		{
			Inherit,
			Center,
			Stretch,
		}

		[Header("Layout")]
		public RectOffset m_offset;
		[Tooltip("Spacing not implemented yet")]
		public float m_spacing;
		public ChildrenAnchor m_childrenAnchor = ChildrenAnchor.Inherit;
		public ScrollDirection m_direction = ScrollDirection.Vertical;

		/// <summary>
		/// Filled by the reaction: items wholly before the viewport, and items from there up to the
		/// viewport's end.
		/// </summary>
		private IMutableAtom<int> m_hiddenCount = Atom.Value(0);
		private IMutableAtom<int> m_visibleCount = Atom.Value(0);
		private IMutableAtom<int> m_scrollValue = Atom.Value(0);

		private ScrollRect m_scroll;
		private RectTransform m_content;
		private PooledKeyedViewMapper m_viewMapper;
		private ReactionAtom m_countersUpdater;
		private bool m_vertical;

		private Vector2 listSize { get { return rectTransform.rect.size; } }
		public ScrollRect scroll { get { return m_scroll; } }
		public RectOffset offset { get { return m_offset; } }

		protected override void Awake()
		{
			base.Awake();
			m_scroll = GetComponent<ScrollRect>();
			m_vertical = m_direction == ScrollDirection.Vertical;

			m_content = m_scroll.content;

			m_scroll.onValueChanged.AddListener(OnScrollChanged);

			m_countersUpdater = Atom.Reaction(
				() =>
				{
					// Read only to create the dependency, so each scroll change exported by
					// OnScrollChanged reruns this reaction.
					m_scrollValue.Get();

					int top = 0, bottom = 0;

					float size, pos, left;
					if (m_vertical)
					{
						size = listSize.y;
						pos = m_content.anchoredPosition.y;
						left = m_offset.top;
					}
					else
					{
						size = listSize.x;
						// Horizontal content moves left as it scrolls, so x is negated to get an
						// offset that grows with scrolling.
						pos = -m_content.anchoredPosition.x;
						left = m_offset.left;
					}

					foreach (var item in model.items)
					{
						var itemSize = CalcSize(model, item);
						var sz = m_vertical ? itemSize.y : itemSize.x;
						// Example: viewport 100, position 150, items 60 long starting at 0. The
						// items at 0 and 60 end by 120, before 150, so top is 2. The items
						// starting below 250 (0, 60, 120, 180, 240) give bottom 5, so 3 are
						// visible.
						if (pos > left + sz) top++;
						if (left < pos + size) bottom++;
						left += sz;
					}

					m_hiddenCount.value = top;
					m_visibleCount.value = bottom - top;
				}
			);
		}

		private void OnScrollChanged(Vector2 value)
		{
			// exports content anchored position to atom to track changes in reaction
			var pos = m_content.anchoredPosition;
			m_scrollValue.value = (int)(m_vertical ? pos.y : pos.x);
		}

		protected override void DidModelSet()
		{
			base.DidModelSet();

			// reset to start position
			m_scroll.horizontalNormalizedPosition = 0.0f;
			// In a ScrollRect, vertical 1 is the top and horizontal 0 is the left, so both reset
			// to the start.
			m_scroll.verticalNormalizedPosition = 1.0f;

			m_viewMapper = m_viewMapper ?? new PooledKeyedViewMapper(it => ResolveViewInternal(model, it), m_content, false);
			// Runs the reaction now, so the counters reflect the new model.
			m_countersUpdater.Update();
		}

		protected override void WillModelReset()
		{
			base.WillModelReset();
			// Stops the reaction tracking while the model resets; DidModelSet runs it again
			// through Update.
			m_countersUpdater.Unlink();
		}

		/// <summary>
		/// Subclass hook, called for every item in order with its start offset along the scroll
		/// axis and its size, whether or not it gets a view.
		/// </summary>
		protected virtual void OnRenderItem(IHasKey itemModel, float y, float size) { }

		protected override void Render()
		{
			base.Render();

			int visibleBefore = m_hiddenCount.value;
			int visibleCount = m_visibleCount.value;

			// When the model supplies scrollableItemsCount, only that many leading items add to
			// the content length; later items are still positioned but extend past it.
			float contentHeight = m_vertical ? m_offset.top : m_offset.left;

			var itemsContainerModel = model as IWithScrollableItemsCount;
			int? scrollableCount = itemsContainerModel?.scrollableItemsCount;

			float y = m_vertical ? m_offset.top : m_offset.left;
			var items = model.items;
			int index = 0;
			for (; index < visibleBefore; index++)
			{
				var size = CalcSize(model, items[index]);
				var itemSize = m_vertical ? size.y : size.x;
				OnRenderItem(items[index], y, itemSize);
				y += itemSize;
				if (scrollableCount == null || (index < scrollableCount)) contentHeight += itemSize;
			}

			var dir = m_vertical ? Vector2.down : Vector2.right;

			// Only the visible slice gets views. index keeps counting inside the callback so that
			// the scrollable cutoff applies to the right items.
			m_viewMapper.Render(items, visibleBefore, visibleCount, (itemView, itemModel) =>
			{
				SetChildAnchor(itemView.rectTransform);

				var objSize = CalcSize(model, itemModel);
				var vy = m_vertical ? objSize.y : objSize.x;
				OnRenderItem(itemModel, y, vy);
				// Vertical items go down (negative y) and horizontal items go right; FixPosition
				// turns the leading-edge position into an anchored position for the item's pivot
				// and size.
				itemView.rectTransform.anchoredPosition = FixPosition(dir * y, itemView.rectTransform.pivot, objSize);
				y += vy;

				if (scrollableCount == null || (index < scrollableCount))
				{
					contentHeight += vy;
				}

				index++;
			});

			for (; index < items.Length; index++)
			{
				var size = CalcSize(model, items[index]);
				var itemSize = m_vertical ? size.y : size.x;
				OnRenderItem(items[index], y, itemSize);
				y += itemSize;
				if (scrollableCount == null || (index < scrollableCount)) contentHeight += itemSize;
			}

			var contentDelta = m_content.sizeDelta;
			if (m_vertical) { contentDelta.y = contentHeight + m_offset.bottom; }
			else { contentDelta.x = contentHeight + m_offset.right; }

			m_content.sizeDelta = contentDelta;
		}

		protected void SetChildAnchor(RectTransform rect)
		{
			float min = m_vertical ? rect.anchorMin.x : rect.anchorMin.y;
			float max = m_vertical ? rect.anchorMax.x : rect.anchorMax.y;

			switch (m_childrenAnchor)
			{
			case ChildrenAnchor.Inherit:
				// Inherit keeps stretched cross-axis anchors from the prefab and otherwise centers
				// the item.
				if (!RectTools.IsStretchAnchors(min, max)) { RectTools.SetCenterAnchors(out min, out max); }
				break;
			case ChildrenAnchor.Center: RectTools.SetCenterAnchors(out min, out max); break;
			case ChildrenAnchor.Stretch: RectTools.SetStretchAnchors(out min, out max); break;
			}

			if (m_direction == ScrollDirection.Vertical)
			{
				// Main-axis anchors are pinned to the start edge: the top for vertical lists, the
				// left for horizontal ones.
				rect.anchorMin = new Vector2(min, 1);
				rect.anchorMax = new Vector2(max, 1);
			}
			else
			{
				rect.anchorMin = new Vector2(0, min);
				rect.anchorMax = new Vector2(0, max);
			}
		}

		private Vector2 FixPosition(Vector2 position, Vector2 pivot, Vector2 size)
		{
			if (m_direction == ScrollDirection.Vertical)
			{
				return RectTools.CornerPositionToAnchored(position, pivot, size, RectTools.Corner.TopCenter);
			}
			else
			{
				return RectTools.CornerPositionToAnchored(position, pivot, size, RectTools.Corner.MiddleLeft);
			}
		}

		private static IView<IHasKey> ResolveViewInternal(ICollectionViewModel containerModel, IHasKey itemModel)
		{
			return Resolvers.ViewLoader.Load(itemModel, containerModel.resolver);
		}

		private static Vector2 CalcSize(ICollectionViewModel containerModel, IHasKey itemModel)
		{
			var view = ResolveViewInternal(containerModel, itemModel);
			return view.CalcSize(itemModel);
		}
	}
}
