using System;
using System.Collections.Generic;
using System.Linq;
using DraneTro.Arch.View;
using DraneTro.Arch.View.Grids;
using DraneTro.Arch.View.Lists;
using DraneTro.Arch.View.Mappers;
using DraneTro.Async;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Dir = DraneTro.Arch.View.Lists.ScrollListView.ScrollDirection;
using Anchor = DraneTro.Arch.View.Lists.ScrollListView.ChildrenAnchor;
using H = DraneTro.Arch.View.HorizontalAlignment;

namespace DraneTro.Tests
{
	public class ListCellView : UIView<int>
	{
	}

	public sealed class ListSlowHide : ViewAnimationDriver
	{
		public Completer hide;

		public override Future Hide(IView view)
		{
			hide = new Completer();
			return hide.future;
		}
	}

	public sealed class ListResolver : IViewResolver
	{
		public string name;

		public string Resolve(IHasKey model) => name;
	}

	public class ListTests
	{
		static IHasKey[] Items(string keys) =>
			keys.Split(',').Select(k => (IHasKey)new Item(k)).ToArray();

		static string Keys(Transform t) =>
			string.Join(",", Enumerable.Range(0, t.childCount).Select(i => ((ObjectKey)t.GetChild(i).GetComponent<ItemView>().model.key).value));

		static Vector2 Pos(Transform t, int i) => ((RectTransform)t.GetChild(i)).anchoredPosition;

		static ScrollListView List(float width, float height, Dir direction)
		{
			_ = ItemView.prefab;
			var scroll = Helpers.Make<ScrollRect>("list", null, false);
			scroll.Rect(width, height);
			var content = (RectTransform)new GameObject("content", typeof(RectTransform)).transform;
			content.SetParent(scroll.transform, false);
			content.anchorMin = content.anchorMax = content.pivot = new Vector2(0, 1);
			scroll.content = content;
			var list = scroll.gameObject.AddComponent<ScrollListView>();
			list.m_offset = new RectOffset(10, 20, 10, 20);
			list.m_direction = direction;
			scroll.gameObject.SetActive(true);
			return list;
		}

		[Fact]
		public void KeyedMapperKeepsViewsOfUnchangedKeys()
		{
			Assert.Throws<ArgumentNullException>(() => new KeyedViewMapper(null, v => { }));
			Assert.Throws<ArgumentNullException>(() => new KeyedViewMapper(m => null, null));
			var removed = new List<IView<IHasKey>>();
			var got = new List<IView<IHasKey>>();
			var index = "";
			var mapper = new KeyedViewMapper(m => Helpers.Make<ItemView>(), removed.Add);
			mapper.Render(Items("a,b,c"), (v, m) => got.Add(v));
			var models = Items("a,c,d");
			Action<IView<IHasKey>, IHasKey> add = (v, m) => { got.Add(v); index += ViewContext.ChildIndex; };
			mapper.Render(models, add);
			Assert.Equal(new[] { got[0], got[2] }, got.GetRange(3, 2));
			Assert.Same(models[0], got[0].model);
			Assert.Equal(new[] { got[1] }, removed);
			Assert.False(((ItemView)got[1]).hasModel);
			mapper.Render(models, 1, 5, add);
			Assert.Equal(new[] { got[2], got[5] }, got.GetRange(6, 2));
			Assert.Equal(new[] { got[1], got[0] }, removed);
			Assert.Equal("01201", index);
		}

		[Fact]
		public void StructMapperMatchesEachViewOnce()
		{
			Assert.Throws<ArgumentNullException>(() => new StructViewMapper<ListCellView, int>(null, v => { }));
			Assert.Throws<ArgumentNullException>(() => new StructViewMapper<ListCellView, int>(m => null, null));
			var removed = new List<ListCellView>();
			var got = new List<ListCellView>();
			var mapper = new StructViewMapper<ListCellView, int>(m => Helpers.Make<ListCellView>(), removed.Add);
			mapper.Render(new[] { 1, 1, 2 }, (v, m) => got.Add(v));
			mapper.Render(new[] { 2, 1, 3 }, (v, m) => got.Add(v));
			Assert.NotSame(got[0], got[1]);
			Assert.Equal(new[] { got[2], got[0] }, got.GetRange(3, 2));
			Assert.Equal(new[] { got[1] }, removed);
		}

		[Fact]
		public void PooledMappersRecycleAfterHide()
		{
			var parent = new GameObject().transform;
			var prefab = Helpers.Make<ItemView>("slow");
			Helpers.Set(prefab, "m_animationDriver", prefab.gameObject.AddComponent<ListSlowHide>());
			var keyed = new PooledKeyedViewMapper(m => prefab, parent, false);
			var got = new List<IView<IHasKey>>();
			keyed.Render(Items("a,b"), (v, m) => got.Add(v));
			keyed.Render(Items("b,c"), (v, m) => got.Add(v));
			Assert.Same(got[1], got[2]);
			Assert.Same(parent, got[0].gameObject.transform.parent);
			got[0].gameObject.GetComponent<ListSlowHide>().hide.Complete();
			Assert.NotSame(parent, got[0].gameObject.transform.parent);
			keyed.Render(Items("b,c,d"), (v, m) => got.Add(v));
			Assert.Same(got[0], got[6]);

			var cell = Helpers.Make<ListCellView>("cell");
			var cells = new List<ListCellView>();
			var structs = new PooledStructViewMapper<ListCellView, int>(m => cell, parent, false);
			structs.Render(new[] { 1, 2 }, (v, m) => cells.Add(v));
			structs.Render(new[] { 2 }, (v, m) => cells.Add(v));
			Assert.Same(cells[1], cells[2]);
			Assert.NotSame(parent, cells[0].transform.parent);
		}

		[Fact]
		public void VerticalListRendersOnlyVisibleItems()
		{
			var list = List(100, 120, Dir.Vertical);
			var content = list.scroll.content;
			var items = Items("0,1,2,3,4,5");
			list.model = new CollectionViewModel(() => items);
			Assert.Equal("0,1,2", Keys(content));
			Assert.Equal(new Vector2(0, -35), Pos(content, 0));
			Assert.Equal(330, content.sizeDelta.y);
			var first = content.GetChild(0);
			list.scroll.verticalNormalizedPosition = 0;
			Host.Frame(0);
			Assert.Equal("3,4,5", Keys(content));
			Assert.Equal(new Vector2(0, -185), Pos(content, 0));
			Assert.Same(first, content.GetChild(2));
			list.model = new CollectionViewModelWithScrollCount(() => items, Atom.Value(2));
			Assert.Equal(Vector2.zero, content.anchoredPosition);
			Assert.Equal("0,1,2", Keys(content));
			Assert.Equal(130, content.sizeDelta.y);
		}

		[Fact]
		public void HorizontalListRendersOnlyVisibleItems()
		{
			var list = List(250, 100, Dir.Horizontal);
			var content = list.scroll.content;
			list.model = new CollectionViewModel(() => Items("0,1,2,3,4,5"));
			Assert.Equal("0,1,2", Keys(content));
			Assert.Equal(new Vector2(60, 0), Pos(content, 0));
			Assert.Equal(630, content.sizeDelta.x);
			list.scroll.horizontalNormalizedPosition = 1;
			Host.Frame(0);
			Assert.Equal("3,4,5", Keys(content));
			Assert.Equal(new Vector2(360, 0), Pos(content, 0));
		}

		[Fact]
		public void ListSetsChildAnchors()
		{
			foreach (var name in new[] { "ListWide", "ListCorner" })
			{
				var prefab = Helpers.Make<ItemView>(name).rectTransform;
				prefab.anchorMin = Vector2.zero;
				prefab.anchorMax = name == "ListWide" ? Vector2.one : Vector2.zero;
				Host.AddResource(name, prefab.gameObject);
			}
			(Vector2, Vector2) Anchors(string prefab, Anchor anchor, Dir direction)
			{
				var list = List(100, 100, direction);
				list.m_childrenAnchor = anchor;
				list.model = new CollectionViewModel(() => Items("a"), new ListResolver { name = prefab });
				var rect = (RectTransform)list.scroll.content.GetChild(0);
				return (rect.anchorMin, rect.anchorMax);
			}
			Assert.Equal((new Vector2(0, 1), new Vector2(1, 1)), Anchors("ListWide", Anchor.Inherit, Dir.Vertical));
			Assert.Equal((new Vector2(0.5f, 1), new Vector2(0.5f, 1)), Anchors("ListCorner", Anchor.Inherit, Dir.Vertical));
			Assert.Equal((new Vector2(0, 1), new Vector2(1, 1)), Anchors("ListCorner", Anchor.Stretch, Dir.Vertical));
			Assert.Equal((new Vector2(0, 0.5f), new Vector2(0, 0.5f)), Anchors("ListWide", Anchor.Center, Dir.Horizontal));
		}

		static GridView Grid(H align, IHasKey[] items, float width = 320)
		{
			_ = ItemView.prefab;
			var grid = Helpers.Make<GridView>("grid");
			grid.Rect(width, 0);
			grid.m_offset = new RectOffset(10, 10, 7, 3);
			grid.m_space = new Vector2(10, 5);
			grid.m_horizontalAlignment = align;
			grid.model = new CollectionViewModel(() => items);
			return grid;
		}

		[Fact]
		public void GridWrapsAndAlignsRowsWithinPadding()
		{
			var items = Items("0,1,2,3,4");
			foreach (var (align, row, last) in new[] { (H.Left, 10, 10), (H.Center, 55, 110), (H.Right, 100, 210) })
			{
				var grid = Grid(align, items);
				var t = grid.transform;
				Assert.Equal(new Vector2(row + 50, -32), Pos(t, 0));
				Assert.Equal(new Vector2(row + 160, -32), Pos(t, 1));
				Assert.Equal(new Vector2(row + 50, -87), Pos(t, 2));
				Assert.Equal(new Vector2(last + 50, -142), Pos(t, 4));
				Assert.Equal(170, grid.rectTransform.sizeDelta.y);
				Assert.Equal(170, grid.CalcSize(grid.model).y);
			}
			var split = Grid(H.Left, new IHasKey[] { new Item("x", 145.25f), new Item("y", 145.25f) }, 320.5f);
			Assert.Equal(115, split.rectTransform.sizeDelta.y);
			Assert.Equal(115, split.CalcSize(split.model).y);
			foreach (var (width, last, lastY, height) in new[] { (76.4f, 40, -75, 89), (57.2f, 57.2f, -16, 60) })
			{
				var row = new IHasKey[] { new Item("a", width, 30), new Item("b", width, 30), new Item("c", width, 50), new Item("d", last, 20) };
				var exact = Grid(H.Left, row, 250.7f);
				exact.m_offset = new RectOffset(12, 8, 6, 4);
				exact.m_space = new Vector2(0.4f, 9);
				exact.model = new CollectionViewModel(() => row);
				Assert.Equal(lastY, Pos(exact.transform, 3).y);
				Assert.Equal(height, exact.rectTransform.sizeDelta.y);
				Assert.Equal(height, exact.CalcSize(exact.model).y);
			}
			var empty = Grid(H.Left, new IHasKey[0]);
			Assert.Equal(10, empty.rectTransform.sizeDelta.y);
			Assert.Equal(10, empty.CalcSize(empty.model).y);
		}
	}
}
