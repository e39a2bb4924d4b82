/*
 * Lays out keyed item views in wrapped rows, like a flow layout. Item views come from a
 * PooledKeyedViewMapper, which resolves prefabs through the model's resolver. Render places each
 * view from the top-left corner, using sizes measured on the resolved prefab view, then sets its
 * own height to fit the rows. CalcSize applies the same wrapping rule without creating views and
 * returns the height the rows need.
 */
using DraneTro.Arch.View.Mappers;
using UnityEngine;

namespace DraneTro.Arch.View.Grids
{
	public class GridView : UIView<ICollectionViewModel>
	{
		public RectOffset m_offset;
		public Vector2 m_space;
		public HorizontalAlignment m_horizontalAlignment;

		private PooledKeyedViewMapper m_viewMapper;

		protected override void DidModelSet()
		{
			base.DidModelSet();
			// Created on the first model set and reused afterwards; the lambda reads the model
			// field at call time, so it follows later models.
			m_viewMapper = m_viewMapper ?? new PooledKeyedViewMapper(it => ResolveItemView(model, it), rectTransform, false);
		}

		protected override void Render()
		{
			base.Render();

			var items = model.items;

			// Usable row width: the rect width truncated to an int, minus the left and right
			// offsets.
			var maxWidth = (int)rectTransform.rect.size.x - m_offset.horizontal;

			int startIndex = 0;

			float x = 0;
			int rowEnd = 0;
			float y = m_offset.top;
			float? height = null;

			m_viewMapper.Render(items, (itemView, itemModel) =>
			{
				var itemSize = CalcItemSize(model, itemModel);
				// A new row starts on the first item and where the measured row ended; the loop
				// measures the whole row ahead for its width, tallest height and end.
				if (startIndex == rowEnd)
				{
					float maxHeight = itemSize.y, width = itemSize.x;
					rowEnd = startIndex + 1;

					for (var i = startIndex + 1; i < items.Length; i++)
					{
						var item = items[i];
						var size = CalcItemSize(model, item);
						var inc = size.x + m_space.x;

						// An item fits when the row width plus spacing plus its own width stays
						// within maxWidth. The row's first item is always placed, even when it is
						// wider than maxWidth.
						if (width + size.x + m_space.x <= maxWidth)
						{
							maxHeight = Mathf.Max(maxHeight, size.y);
							width += inc;
							rowEnd = i + 1;
						}
						else
						{
							break;
						}
					}
					// Moves down by the previous row's height plus vertical spacing; the first row
					// stays at the top offset.
					if (height != null) y += (float)height + m_space.y;
					height = maxHeight;

					float alignK;
					switch (m_horizontalAlignment)
					{
					case HorizontalAlignment.Left:
						alignK = 0f;
						break;
					case HorizontalAlignment.Right:
						alignK = 1f;
						break;
					default:
						alignK = 0.5f;
						break;
					}

					// Example: width 320, offsets 10/10 (maxWidth 300), row width 200, centered give x = 60.
					x = (maxWidth - width) * alignK + m_offset.left;
				}

				var pos = new Vector2(x, -y);
				var pivot = itemView.rectTransform.pivot;

				itemView.rectTransform.anchorMax = itemView.rectTransform.anchorMin = new Vector2(0f, 1f);
				itemView.rectTransform.anchoredPosition = RectTools.CornerPositionToAnchored(pos, pivot, itemSize, RectTools.Corner.TopLeft);
				startIndex++;
				x += itemSize.x + m_space.x;
			});

			// update height
			var sizeDelta = rectTransform.sizeDelta;
			// Height is the last row's top, plus its height, plus the bottom offset. With no
			// items, height stays null and the result is top plus bottom offset.
			sizeDelta.y = y + (height == null ? 0 : (float)height) + m_offset.bottom;
			rectTransform.sizeDelta = sizeDelta;
		}

		public override Vector2 CalcSize(ICollectionViewModel model)
		{
			var containerSize = rectTransform.rect.size;

			var x = containerSize.x;
			float y = 0;
			var maxWidth = (int)containerSize.x - m_offset.horizontal;
			var items = model.items;

			// An empty grid is full width and only the vertical offsets tall.
			if (items.Length == 0) return new Vector2(x, m_offset.vertical);

			var size = CalcItemSize(model, items[0]);
			var height = size.y;
			var width = size.x;
			for (int i = 1; i < items.Length; i++)
			{
				var item = items[i];
				size = CalcItemSize(model, item);
				if (width + size.x + m_space.x <= maxWidth)
				{
					width += size.x + m_space.x;
					height = Mathf.Max(height, size.y);
				}
				else
				{
					// Row break: add the finished row's height and spacing, then start a new row
					// with this item.
					y += height + m_space.y;
					width = size.x;
					height = size.y;
				}
			}

			y += height + m_offset.vertical;

			return new Vector2(x, y);
		}

		private static Vector2 CalcItemSize(ICollectionViewModel containerModel, IHasKey itemModel)
		{
			var view = ResolveItemView(containerModel, itemModel);
			return view.CalcSize(itemModel);
		}

		private static IView<IHasKey> ResolveItemView(ICollectionViewModel containerModel, IHasKey itemModel)
		{
			return Resolvers.ViewLoader.Load(itemModel, containerModel.resolver);
		}
	}
}
