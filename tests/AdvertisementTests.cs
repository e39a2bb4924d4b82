/*
 * Tests the advertisement front end and its providers with scripted providers and with the SDK
 * flags reached through ASDK.instance and Monetization. One provider's initialization waits on a
 * completer, and another can be made to fail. The front end, its providers and the futures are
 * created once for the class and shared by every test. So each test that flips a flag, subscribes
 * a handler or sets a hook undoes it in finally. The Outcome helper then reads each returned
 * future, which must already have settled.
 */
using System;
using System.Collections.Generic;
using DraneTro.Advertisements;
using DraneTro.Advertisements.Providers;
using DraneTro.Async;
using UE;
using UnityEngine.Monetization;
using Xunit;
using Ads = DraneTro.Advertisements.Advertisement;

namespace DraneTro.Tests
{
	public class AdvertisementTests
	{
		/// <summary>
		/// Initialization finishes only when a test calls s_slow.Complete, so the shared Initialize
		/// future stays pending until then.
		/// </summary>
		class Slow : EmptyAdvertisementProvider, IAdvertisementProvider
		{
			Future IAdvertisementProvider.Initialize() => s_slow.future;
		}

		/// <summary>
		/// Re-lists the interface so its three show methods replace the inherited mapping. With
		/// fail set, each returns a future holding AdNotAvailableException; otherwise it calls the
		/// inherited public method of the same name.
		/// </summary>
		class First : EmptyAdvertisementProvider, IAdvertisementProvider
		{
			public bool fail;
			Future IAdvertisementProvider.ShowRewarded(string placement) => fail ? Failed() : ShowRewarded(placement);
			Future IAdvertisementProvider.ShowInterstitial(string placement) => fail ? Failed() : ShowInterstitial(placement);
			Future IAdvertisementProvider.ShowBanner(string placement) => fail ? Failed() : ShowBanner(placement);
			static Future Failed() => Future.Sync(() => throw new AdNotAvailableException("ad", "here"));
		}

		static readonly Completer s_slow = new Completer();
		static readonly First s_first = new First();
		static readonly Future s_init = Ads.Initialize(new IAdvertisementProvider[] { s_first, new Slow() });
		static readonly IAdvertisementProvider s_unity = new UnityAdsAdvertisementProvider("app", true);
		static readonly Future s_unityInit = s_unity.Initialize();

		/// <summary>
		/// An explicit static constructor, even an empty one, makes these fields initialize on the
		/// class's first use instead of at a time the runtime chooses.
		/// </summary>
		static AdvertisementTests()
		{
		}

		/// <summary>
		/// Asserts that the future has already settled and returns its exception; the tests read
		/// null as success.
		/// </summary>
		static Exception Outcome(Future future)
		{
			Assert.True(future.TryGetOutcome(out var e));
			return e;
		}

		[Fact]
		public void InitializeWaitsForEveryProviderAndRunsOnce()
		{
			// Pending because Slow has not finished. Completing it settles Initialize with no
			// error, and a second Initialize fails with InvalidOperationException instead of
			// running again.
			Assert.False(s_init.TryGetOutcome(out _));
			s_slow.Complete();
			Assert.Null(Outcome(s_init));
			Assert.IsType<InvalidOperationException>(Outcome(Ads.Initialize(new[] { s_first })));
		}

		[Fact]
		public void ReadinessFollowsNoAdFlag()
		{
			try
			{
				// With noAd clear, both formats report ready; setting it turns off rewarded,
				// interstitial and banner readiness.
				Assert.True(Ads.IsRewardedReady("r") && Ads.IsInterstitialReady("i"));
				ASDK.instance.noAd = true;
				Assert.False(Ads.IsRewardedReady("r") || Ads.IsInterstitialReady("i"));
				Assert.False(Ads.IsBannerReady("b"));
			}
			finally
			{
				ASDK.instance.noAd = false;
			}
		}

		/// <summary>
		/// Runs one successful and one failing show and checks the full sequence in log. For p1 the
		/// order is: pre hook, the provider's own shown event (shownAd), onAdShown, post hook. For
		/// p2 the provider event is missing, onAdCanceled takes the place of onAdShown, and both
		/// hooks still run.
		/// </summary>
		static void CheckShow(string type, string shownAd, Func<string, Future> show, Action<Func<Future>> pre, Action<Func<Future>> post)
		{
			var log = new List<string>();
			AdvertisementSuccessHandler shown = (t, p, by) => log.Add($"shown {t} {p} {by == s_first}");
			AdvertisementCancelHandler canceled = (t, p, by) => log.Add($"canceled {t} {p} {by == s_first}");
			AdShown ad = d => log.Add(d.adType);
			s_first.rewardedShown += ad;
			s_first.interstitialShown += ad;
			// The pre hook returns a null future and the post hook a completed one, so both are
			// accepted.
			pre(() => { log.Add("pre"); return null; });
			post(() => { log.Add("post"); return Future.Value(); });
			Ads.onAdShown += shown;
			Ads.onAdCanceled += canceled;
			try
			{
				Assert.Null(Outcome(show("p1")));
				s_first.fail = true;
				// A provider failure with AdNotAvailableException comes back from the front end as
				// AdCanceledException.
				Assert.IsType<AdCanceledException>(Outcome(show("p2")));
				Assert.Equal(new[] { "pre", shownAd, $"shown {type} p1 True", "post", "pre", $"canceled {type} p2 True", "post" }, log);
			}
			finally
			{
				s_first.fail = false;
				s_first.rewardedShown -= ad;
				s_first.interstitialShown -= ad;
				Ads.onAdShown -= shown;
				Ads.onAdCanceled -= canceled;
				pre(null);
				post(null);
			}
		}

		[Fact]
		public void ShowRewardedRunsHooksAroundTheAd()
		{
			CheckShow("Rewarded", "Rewarded Video", Ads.ShowRewarded, Ads.SetPreRewardedHook, Ads.SetPostRewardedHook);
		}

		[Fact]
		public void ShowInterstitialRunsHooksAroundTheAd()
		{
			CheckShow("Interstitial", "Interstitial", Ads.ShowInterstitial, Ads.SetPreInterstitialHook, Ads.SetPostInterstitialHook);
		}

		[Fact]
		public void BannerFollowsTheProviderAndShowAdTheSdk()
		{
			var events = 0;
			AdvertisementSuccessHandler shown = (t, p, by) => events++;
			AdvertisementCancelHandler canceled = (t, p, by) => events++;
			Ads.onAdShown += shown;
			Ads.onAdCanceled += canceled;
			try
			{
				// ShowAd follows ASDK.instance.result: "success" completes and "failed" gives
				// AdCanceledException. Neither raises onAdShown or onAdCanceled, so events stays
				// zero.
				Assert.Null(Outcome(Ads.ShowAd("ad1")));
				ASDK.instance.result = "failed";
				Assert.IsType<AdCanceledException>(Outcome(Ads.ShowAd("ad2")));
				Assert.Equal(0, events);
				s_first.fail = true;
				// Banners follow s_first's fail flag: a failure comes back as AdCanceledException,
				// and once the flag is cleared both show and hide succeed.
				Assert.IsType<AdCanceledException>(Outcome(Ads.ShowBanner("banner1")));
				s_first.fail = false;
				Assert.Null(Outcome(Ads.ShowBanner("banner2")));
				Assert.Null(Outcome(Ads.HideBanner()));
			}
			finally
			{
				ASDK.instance.result = "success";
				s_first.fail = false;
				Ads.onAdShown -= shown;
				Ads.onAdCanceled -= canceled;
			}
		}

		[Fact]
		public void EmptyProviderShowsEveryAdAtOnce()
		{
			var empty = new EmptyAdvertisementProvider();
			var shown = new List<string>();
			AdShown record = d => shown.Add(d.adType + "@" + d.placement);
			empty.rewardedShown += record;
			empty.interstitialShown += record;
			empty.bannerShown += record;
			// The empty provider reports every format as available and completes each show at
			// once, raising the matching event with its ad type and placement.
			Assert.True(empty.IsRewardedAvailable("e") && empty.IsInterstitialAvailable("e") && empty.IsBannerAvailable("e"));
			Assert.Null(Outcome(empty.ShowRewarded("er")));
			Assert.Null(Outcome(empty.ShowInterstitial("ei")));
			Assert.Null(Outcome(empty.ShowBanner("eb")));
			Assert.Equal(new[] { "Rewarded Video@er", "Interstitial@ei", "Banner@eb" }, shown);
		}

		[Fact]
		public void UnityAdsNeedsAppIdAndInitializesOnce()
		{
			Assert.Throws<ArgumentException>(() => new UnityAdsAdvertisementProvider("", false));
			Assert.Null(Outcome(s_unityInit));
			Assert.IsType<InvalidOperationException>(Outcome(s_unity.Initialize()));
		}

		[Fact]
		public void UnityAdsFallsBackToDefaultPlacements()
		{
			IAdvertisementProvider unity = new UnityAdsAdvertisementProvider("app", false);
			string banner = null;
			unity.bannerShown += d => banner = d.placement;
			// Marks the default placements as not ready, so a null placement falls back to
			// "rewardedVideo" for rewarded and "video" for interstitial, names that the errors
			// then carry.
			Monetization.notReady.UnionWith(new[] { "rewardedVideo", "video" });
			try
			{
				Assert.False(unity.IsRewardedAvailable(null) || unity.IsInterstitialAvailable(null));
				Assert.Contains("rewardedVideo", Assert.IsType<AdNotAvailableException>(Outcome(unity.ShowRewarded(null))).Message);
				Assert.Contains(" video", Assert.IsType<AdNotAvailableException>(Outcome(unity.ShowInterstitial(null))).Message);
				// The banner call is expected to fail with AdNotAvailableException, while
				// bannerShown still records the default placement "banner".
				Assert.IsType<AdNotAvailableException>(Outcome(unity.ShowBanner(null)));
				Assert.Equal("banner", banner);
			}
			finally
			{
				Monetization.notReady.Clear();
			}
		}

		[Fact]
		public void UnityAdsShowResults()
		{
			var shown = new List<string>();
			IAdvertisementProvider unity = new UnityAdsAdvertisementProvider("app", false);
			unity.rewardedShown += d => shown.Add(d.adType + "@" + d.placement);
			unity.interstitialShown += d => shown.Add(d.adType + "@" + d.placement);
			try
			{
				Assert.Null(Outcome(unity.ShowRewarded("ur")));
				Assert.Null(Outcome(unity.ShowInterstitial("ui")));
				// Finished maps to success, Skipped to AdCanceledException and Failed to
				// AdNotAvailableException. Only the two Finished shows raise the provider's shown
				// events.
				Monetization.showResult = ShowResult.Skipped;
				Assert.IsType<AdCanceledException>(Outcome(unity.ShowRewarded("ur")));
				Assert.IsType<AdCanceledException>(Outcome(unity.ShowInterstitial("ui")));
				Monetization.showResult = ShowResult.Failed;
				Assert.IsType<AdNotAvailableException>(Outcome(unity.ShowRewarded("ur")));
				Assert.IsType<AdNotAvailableException>(Outcome(unity.ShowInterstitial("ui")));
				Assert.Equal(new[] { "Rewarded Video@ur", "Interstitial@ui" }, shown);
			}
			finally
			{
				Monetization.showResult = ShowResult.Finished;
			}
		}
	}
}
