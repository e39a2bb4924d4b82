using System;
using System.Collections.Generic;
using DraneTro.Arch.View;
using DraneTro.Arch.View.AnimationDrivers;
using DraneTro.Async;
using DraneTro.Tweens;
using UnityEngine;
using Xunit;

namespace DraneTro.Tests
{
	public class TweenTests
	{
		sealed class FadeView : UIAnimatedView<string>
		{
		}

		static bool Done(Future future)
		{
			return future.TryGetOutcome(out var error) && error == null;
		}

		static TweenAsset Fade(float from, float to)
		{
			var asset = ScriptableObject.CreateInstance<TweenAsset>();
			Helpers.Set(asset, "m_from", from);
			Helpers.Set(asset, "m_to", to);
			Helpers.Set(asset, "m_duration", 0.5f);
			return asset;
		}

		static (FadeView, CanvasGroup) Make(string name, bool active = true)
		{
			var view = Helpers.Make<FadeView>(name, active: active);
			var group = view.gameObject.AddComponent<CanvasGroup>();
			Helpers.Set(view, "m_rectTransform", view.rectTransform);
			Helpers.Set(view, "m_canvasGroup", group);
			return (view, group);
		}

		[Fact]
		public void StartTweenFillsTheSlot()
		{
			var go = new GameObject("tween-slot");
			go.SetActive(false);
			var inner = Tween.delay(1f);
			var plain = go.StartTweenAsFuture(inner);
			TweenBase slot = null;
			var first = go.StartTweenAsFuture(Tween.delay(1f), ref slot);
			var second = go.StartTweenAsFuture(Tween.delay(0.1f), ref slot);
			Assert.True(Done(first));
			Assert.False(Done(second));
			inner.Cancel();
			Host.Frame(0.2f);
			Assert.True(Done(plain));
			Assert.True(Done(second));
			var third = go.StartTweenAsFuture(Tween.delay(1f), ref slot);
			slot.Cancel();
			Assert.True(Done(third));

			var started = 0;
			var canceled = 0;
			var a = Tween.delay(1f);
			a.externStart = () => started++;
			a.externCancel = () => canceled++;
			go.StartTween(a, ref slot);
			Assert.Equal(1, started);
			var b = Tween.delay(1f);
			go.StartTween(b, ref slot);
			Assert.Equal(1, canceled);
			Assert.Same(b, slot);
		}

		[Fact]
		public void AnimatedViewFadesInAndOut()
		{
			var (view, group) = Make("fade", false);
			Helpers.Set(view, "m_showAnimation", Fade(0f, 1f));
			Helpers.Set(view, "m_hideAnimation", Fade(1f, 0f));
			var shown = new List<bool>();
			var onShown = new ViewShownEvent();
			onShown.AddListener(shown.Add);
			Helpers.Set(view, "m_onShown", onShown);

			var show = view.Show();
			Assert.True(view.gameObject.activeSelf);
			Assert.Equal(0f, group.alpha);
			Host.Frame(0.3f);
			Assert.False(Done(show));
			Host.Frame(0.3f);
			Assert.Equal(1f, group.alpha);
			Assert.True(Done(show));

			var hide = view.Hide();
			Host.Frame(0.3f);
			Assert.True(view.gameObject.activeSelf);
			Host.Frame(0.3f);
			Assert.False(view.gameObject.activeSelf);
			Assert.Equal(0f, group.alpha);
			Assert.True(Done(hide));
			Assert.Equal(new[] { true, false }, shown);
		}

		[Fact]
		public void ViewsWithoutAssetsActAtOnce()
		{
			var (plain, _) = Make("plain");
			var (driven, _) = Make("driven");
			Helpers.Set(driven, "m_animationDriver", driven.gameObject.AddComponent<SequenceAnimationDriver>());
			foreach (var view in new[] { plain, driven })
			{
				Assert.True(Done(view.Hide()));
				Assert.False(view.gameObject.activeSelf);
				Assert.True(Done(view.Show()));
				Assert.True(view.gameObject.activeSelf);
			}
		}

		[Fact]
		public void InjectorsHandOutTheirParts()
		{
			var (view, group) = Make("injector");
			var driver = view.gameObject.AddComponent<SequenceAnimationDriver>();
			foreach (var injector in new ITweenAssetInjector[] { view, driver })
			{
				Assert.Same(view.transform, injector.GetInjection<RectTransform>("rect"));
				Assert.Same(view.transform, injector.GetInjection<Transform>("transform"));
				Assert.Same(group, injector.GetInjection<CanvasGroup>("group"));
				Assert.Throws<UnityException>(() => injector.GetInjection<GameObject>("other"));
			}
		}

		static (FadeView, CanvasGroup, Future) FirstShow(string name)
		{
			var (view, group) = Make(name);
			var driver = view.gameObject.AddComponent<SequenceAnimationDriver>();
			driver.m_firstRenderAnimation = Fade(0f, 0.5f);
			Helpers.Set(view, "m_animationDriver", driver);
			try
			{
				using (ViewContext.FirstRenderScope())
				{
					ViewContext.ChildIndex = 4;
					return (view, group, view.Show());
				}
			}
			finally
			{
				ViewContext.ChildIndex = 0;
			}
		}

		[Fact]
		public void FirstRenderWaitsForItsTurn()
		{
			var (view, group, shown) = FirstShow("first-render");
			Host.Frame(0.15f);
			Assert.False(view.gameObject.activeSelf);
			Host.Frame(0.1f);
			Assert.True(view.gameObject.activeSelf);
			Assert.Equal(0.05f, group.alpha, 3);
			Host.Frame(0.5f);
			Assert.Equal(0.5f, group.alpha);
			Assert.True(Done(shown));
		}

		[Fact]
		public void HideEndsTheFirstRenderAnimation()
		{
			var (view, group, shown) = FirstShow("first-render-hide");
			Assert.True(Done(view.Hide()));
			Assert.True(Done(shown));
			Assert.Equal(0.5f, group.alpha);
			Host.Frame(0.5f);
			Assert.False(view.gameObject.activeSelf);
			var (disabled, _, cut) = FirstShow("first-render-disable");
			Host.Frame(0.25f);
			disabled.gameObject.SetActive(false);
			Assert.True(Done(cut));
		}
	}
}
