using System;
using System.Collections.Generic;
using System.IO;
using DraneTro.Arch.View;
using DraneTro.Arch.View.Primitives;
using DraneTro.Arch.View.Resolvers;
using DraneTro.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DraneTro.Tests
{
	public class ViewTests
	{
		[Fact]
		public void UIViewRendersModelAndSource()
		{
			var view = Helpers.Make<VmView>(active: false);
			var a = new Vm("a");
			view.model = a;
			Assert.Empty(view.firsts);
			view.gameObject.SetActive(true);
			Assert.Single(view.firsts);
			view.model = new Vm("a");
			Assert.Same(a, view.model);
			Assert.Equal(1, a.attached);
			var atom = Atom.Value(new Vm("b"));
			view.source = new Mem<Vm>(atom);
			var c = atom.value = new Vm("c");
			Host.Frame(0);
			atom.value = null;
			Host.Frame(0);
			Assert.Same(c, view.model);
			Assert.Equal(1, a.detached);
			Assert.Equal(4, view.firsts.Count);
		}

		[Fact]
		public void ResetModelStopsRendersAndResetsChildren()
		{
			var view = Helpers.Make<VmView>();
			view.child = Helpers.Make<VmView>("child");
			var atom = Atom.Value(new Vm("a"));
			view.source = new Mem<Vm>(atom);
			var a = atom.value;
			view.model = null;
			Assert.False(view.child.hasModel);
			Assert.Equal(2, a.detached);
			atom.value = new Vm("b");
			Host.Frame(0);
			Assert.Single(view.firsts);
		}

		[Fact]
		public void KeyedViewsTakeIHasKeyModels()
		{
			foreach (IView<IHasKey> view in new IView<IHasKey>[] { Helpers.Make<ItemView>(), Helpers.Make<AnimItemView>() })
			{
				var a = new Item("a", 30, 40);
				view.model = a;
				Assert.Same(a, view.model);
				var b = new Item("b");
				var atom = Atom.Value<IHasKey>(b);
				view.source = new Mem<IHasKey>(atom);
				Assert.Same(b, view.model);
				var c = atom.value = new Item("c");
				Host.Frame(0);
				Assert.Same(c, view.model);
				Assert.Equal(new Vector2(30, 40), view.CalcSize(a));
				Assert.Throws<InvalidCastException>(() => view.model = new Vm("x"));
			}
		}

		[Fact]
		public void ViewLoaderResolvesPrefabs()
		{
			var a = Helpers.Make<ItemView>();
			var b = Helpers.Make<ItemView>();
			Host.AddResource("views.A", a.gameObject);
			Host.AddResource("views.B", b.gameObject);
			Assert.Same(a, ViewLoader.Load(new LoaderA()));
			Host.AddResource("views.A", null);
			Assert.Same(a, ViewLoader.Load(new LoaderA()));
			Assert.Same(b, ViewLoader.Load(new Keyed { key = "views.B" }));
			Assert.Same(a, ViewLoader.Load(new Keyed { key = "views.A" }));
			Assert.Same(b, ViewLoader.Load(new LoaderA(), new Fixed { name = "views.B" }));
			Assert.Same(a, ViewLoader.Load(new LoaderA(), new Fixed()));
		}

		[Fact]
		public void ViewLoaderFailures()
		{
			Assert.Throws<Exception>(() => ViewLoader.Load(new Vm("x")));
			Host.AddResource("views.D", Helpers.Make<VmView>().gameObject);
			Host.AddResource("views.E", new GameObject());
			var error = new StringWriter();
			var old = Console.Error;
			Console.SetError(error);
			try
			{
				Assert.Null(ViewLoader.Load(new Vm("x"), new Fixed { name = "views.none" }));
				Assert.Null(ViewLoader.Load(new Vm("x"), new Fixed { name = "views.D" }));
				Assert.Null(ViewLoader.Load(new Vm("x"), new Fixed { name = "views.E" }));
			}
			finally
			{
				Console.SetError(old);
			}
			Assert.Contains("'views.none'", error.ToString());
			Assert.Contains("'views.D'. Missing KeyedUIView", error.ToString());
			Assert.Contains("IView from prefab 'views.E'", error.ToString());
		}

		[Fact]
		public void TextButtonViewFollowsTextAndTaps()
		{
			var view = Helpers.Make<TextButtonView>(active: false);
			var text = Helpers.Make<TMP_Text>("text", view.transform);
			var button = Helpers.Make<Button>("button", view.transform);
			Helpers.Set(view, "m_text", text);
			Helpers.Set(view, "m_button", button);
			view.gameObject.SetActive(true);
			var label = Atom.Value("Play");
			var taps = 0;
			view.model = new TextButton(label, () => taps++);
			label.value = "Stop";
			Host.Frame(0);
			Assert.Equal("Stop", text.text);
			button.onClick.Invoke();
			Assert.Equal(1, taps);
		}

		[Fact]
		public void LoadObjectViewHolderShowsPanelsByState()
		{
			var holder = new LoadObjectViewHolder();
			var names = new[] { "m_loadingPanel", "m_valuePanel", "m_errorPanel", "m_undefinedPanel" };
			var panels = Array.ConvertAll(names, n => new GameObject(n));
			for (var i = 0; i < 4; i++) Helpers.Set(holder, names[i], panels[i]);
			var text = Helpers.Make<TMP_Text>();
			Helpers.Set(holder, "m_errorText", text);
			Func<ILoadObject, bool[]> show = m =>
			{
				holder.Set(m);
				return Array.ConvertAll(panels, p => p.activeSelf);
			};
			Assert.Equal(new[] { false, false, false, true }, show(LoadObject<string>.Undefined()));
			Assert.Equal(new[] { true, true, false, false }, show(new LoadObject<string>(LoadObjectState.Refresh, "v", null)));
			Assert.Equal(new[] { false, false, true, false }, show(LoadObject<string>.Error("boom")));
			Assert.Equal("boom", text.text);
		}

		[Fact]
		public void FirstRenderScopeMarksFirstRenderOnly()
		{
			var view = Helpers.Make<VmView>();
			var atom = Atom.Value(new Vm("a"));
			using (ViewContext.FirstRenderScope())
			{
				view.source = new Mem<Vm>(atom);
				atom.value = new Vm("b");
				Host.Frame(0);
				Assert.True(ViewContext.FirstRender);
			}
			Assert.False(ViewContext.FirstRender);
			Assert.Equal(new[] { true, false }, view.firsts);
		}

		[Fact]
		public void KeysCompareByValueOrType()
		{
			Key a = "a", none = null;
			Assert.True(a == Key.Of("a") && Key.Of(1).Equals((object)Key.Of(1)));
			Assert.Equal(Key.Of(1).GetHashCode(), Key.Of(1).GetHashCode());
			Assert.True(a != "b" && a != none && none != a && none == null);
			Assert.False(none == a);
			Assert.True(GlobalKey.Of<Item>() == GlobalKey.Of<Item>());
			Assert.False(GlobalKey.Of<Item>() == GlobalKey.Of<Vm>() || a.Equals(GlobalKey.Of<Item>()));
			Assert.Throws<ArgumentNullException>(() => Key.Of(null));
		}

		public sealed class Vm : ViewModel
		{
			public int attached, detached;

			public Vm(string key) : base(key)
			{
			}

			public override void DidViewAttached() { attached++; }
			public override void DidViewDetached() { detached++; }
			public override bool Equals(object other) { return other is Vm vm && vm.key == key; }
			public override int GetHashCode() { return key.GetHashCode(); }
		}

		public sealed class VmView : UIView<Vm>
		{
			public readonly List<bool> firsts = new List<bool>();
			public VmView child;

			protected override void Render()
			{
				firsts.Add(ViewContext.FirstRender);
				if (child != null) child.model = model;
			}
		}

		public sealed class AnimItemView : UIAnimatedKeyedView<Item>
		{
			public override Vector2 CalcSize(Item model) { return model.size; }
		}

		[AttachView("views.A")]
		public sealed class LoaderA : IHasKey
		{
			public Key key => "a";
		}

		[AttachViewResolver(typeof(KeyName))]
		public sealed class Keyed : IHasKey
		{
			public Key key { get; set; }
		}

		public sealed class KeyName : IViewResolver
		{
			public string Resolve(IHasKey model) { return (string)((ObjectKey)model.key).value; }
		}

		public sealed class Fixed : IViewResolver
		{
			public string name;
			public string Resolve(IHasKey model) { return name; }
		}
	}
}
