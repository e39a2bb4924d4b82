using System;
using System.Collections.Generic;
using DraneTro.Arch.View;
using DraneTro.Async;
using UnityEngine;
using Xunit;
using static DraneTro.Arch.View.MemImport;

namespace DraneTro.Tests
{
	public class LoadObjectTests
	{
		sealed class Row : IHasKey, IHasVisibility
		{
			public Key key { get; } = Key.Of(new object());
			public bool visible { get; set; }
		}

		[Fact]
		public void LoadObjectStatesAndTransform()
		{
			Assert.Equal(LoadObjectState.Undefined, LoadObject<string>.Undefined().state);
			Assert.True(LoadObject<string>.Loading().loading);
			var refresh = new LoadObject<string>(LoadObjectState.Refresh, "a", null).Transform(o => o.value + "!");
			Assert.True(refresh.hasValue && refresh.loading);
			Assert.Equal("a!", refresh.value);
			var error = LoadObject<string>.Error("e").Transform<string>(o => throw new Exception());
			Assert.Equal(LoadObjectState.Error, error.state);
			Assert.Equal("e", error.error);
			Assert.False(error.hasValue);
		}

		sealed class ItemNameView : UIView<ILoadObject<string>>
		{
			public readonly List<string> shown = new List<string>();

			protected override void Render()
			{
				shown.Add(model.hasValue ? model.value.ToUpper() : model.loading ? "..." : model.error);
			}
		}

		[Fact]
		public void ViewOverMutableLoadObjectRendersOnNextFrame()
		{
			var load = new MutableLoadObject<string>();
			var view = Helpers.Make<ItemNameView>();
			view.model = load;
			load.SetLoading();
			Host.Frame(0);
			load.SetValue("sword");
			Assert.Equal(new[] { null, "..." }, view.shown);
			Host.Frame(0);
			load.SetLoading();
			Assert.True(load.hasValue && load.loading);
			load.SetError("lost");
			Host.Frame(0);
			Assert.Equal(new[] { null, "...", "SWORD", "lost" }, view.shown);
			Assert.Null(load.value);
			Assert.Throws<ArgumentNullException>(() => load.SetValue(null));
			Assert.Throws<ArgumentNullException>(() => load.SetError(null));
		}

		[Fact]
		public void TransformFollowsTheSource()
		{
			var source = new MutableLoadObject<string>();
			var loud = source.Transform(o => o.value + "!");
			Assert.Null(loud.value);
			source.SetValue("a");
			Assert.Equal("a!", loud.value);
			source.SetValue("b");
			Assert.Equal("b!", loud.value);
			source.SetError("e");
			Assert.Null(loud.value);
			Assert.Equal("e", loud.error);
		}

		[Fact]
		public void MapUpdatesWhatGetGave()
		{
			var map = new LoadObjectMap<string, string>();
			var load = map.Get("k");
			Assert.Equal(LoadObjectState.Undefined, load.state);
			map.SetLoading("k");
			Assert.True(load.loading);
			map.SetValue("k", "v");
			Assert.Equal("v", load.value);
			map.SetError("k", "e");
			Assert.Equal("e", load.error);
			Assert.Throws<ArgumentNullException>(() => map.Get(null));
		}

		[Fact]
		public void MemReadsTheAtomNow()
		{
			var atom = Atom.Value(1);
			Mem<int> live = Mem(atom);
			var pulled = Mem(() => atom.value * 10);
			Mem<int> fixedValue = atom.value;
			atom.value = 2;
			Assert.Equal(2, (int)live);
			Assert.Equal(20, pulled.val);
			Assert.Equal(1, (int)fixedValue);
		}

		[Fact]
		public void CollectionViewModelShowsVisibleItems()
		{
			Row shown = new Row { visible = true }, hidden = new Row();
			var plain = new Item("plain");
			var items = Atom.Value(new IHasKey[] { shown, hidden, plain });
			var model = new CollectionViewModelWithScrollCount(() => items.value, Atom.Value(7));
			Assert.Equal(new IHasKey[] { shown, plain }, model.items);
			items.value = new IHasKey[] { hidden, plain };
			Assert.Equal(new IHasKey[] { plain }, model.items);
			Assert.Equal(7, model.scrollableItemsCount);
		}
	}
}
