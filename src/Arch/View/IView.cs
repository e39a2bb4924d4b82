/*
 * Core view contracts: show and hide that return Futures, horizontal alignment options, a global
 * slot for the current tree element, and an optional scrollable item count that ScrollListView
 * reads.
 */
using DraneTro.Async;
using UnityEngine;

namespace DraneTro.Arch.View
{
	public static class UIView
	{
		public static IViewTreeElement currentElement;
	}

	public enum HorizontalAlignment
	{
		Left,
		Center,
		Right
	}

	public interface IView
	{
		RectTransform rectTransform { get; }
		GameObject gameObject { get; }
		void ResetModel();
		Future Show();
		Future Hide();
	}

	public interface IAnimatedView
	{
	}

	public interface IWithScrollableItemsCount
	{
		int scrollableItemsCount { get; }
	}
}
