/*
 * Adapts Unity's Monetization API to the provider interface. Availability checks ask
 * Monetization.IsReady, substituting a default placement when the caller passes null. Rewarded and
 * interstitial shows fetch the placement's ShowAdPlacementContent and show it. The show callback
 * goes to HandleAdFinished, which completes a Completer whose future the caller ends up waiting
 * on. Banners are not supported here: availability is always false and ShowBanner fails.
 */
using DraneTro.Async;
using System;
using UnityEngine.Monetization;

namespace DraneTro.Advertisements.Providers
{
	public class UnityAdsAdvertisementProvider : IAdvertisementProvider
	{
		private readonly string m_appID;
		private readonly bool m_testMode;

		private const string defaultRewardedPlacement = "rewardedVideo";
		private const string defaultInterstitialPlacement = "video";
		private const string defaultBannerPlacement = "banner";

		public string name { get { return "unityads"; } }

		public event AdShown rewardedShown;
		public event AdShown interstitialShown;
		public event AdShown bannerShown;

		/// <summary>
		/// An appID that is null or empty is rejected at construction; testMode goes unchanged to
		/// Monetization.Initialize.
		/// </summary>
		public UnityAdsAdvertisementProvider(string appID, bool testMode)
		{
			if (string.IsNullOrEmpty(appID))
				throw new ArgumentException("appID is null or empty", "appID");

			m_appID = appID;
			m_testMode = testMode;
		}

		public Future Initialize()
		{
			return Future.Sync(() =>
			{
				// A second Initialize throws InvalidOperationException instead of starting the SDK
				// again.
				if (Monetization.isInitialized)
					throw new InvalidOperationException(
						"UnityAds must be initialized only once");
				Monetization.Initialize(m_appID, m_testMode);
			});
		}

		public bool IsBannerAvailable(string placement)
		{
			return false;
		}

		public bool IsRewardedAvailable(string placement)
		{
			return Monetization.IsReady(placement ?? defaultRewardedPlacement);
		}

		public bool IsInterstitialAvailable(string placement)
		{
			return Monetization.IsReady(placement ?? defaultInterstitialPlacement);
		}

		public Future HideBanner(BannerHideOptions options)
		{
			return Future.Value();
		}

		public Future ShowBanner(string placement)
		{
			return Future.Run(() =>
			{
				placement = placement ?? defaultBannerPlacement;

				// bannerShown is raised first, then the call fails with AdNotAvailableException
				// for the resolved placement.
				bannerShown?.Invoke(CreateAdData(placement, "Banner"));
				throw new AdNotAvailableException("Banner", placement);
			});
		}

		Future IAdvertisementProvider.ShowRewarded(string placement)
		{
			return Future.Run(() =>
			{
				placement = placement ?? defaultRewardedPlacement;

				if (!IsRewardedAvailable(placement))
					throw new AdNotAvailableException("Rewarded", placement);

				// The cast yields null when the placement's content is not a showable ad, which is
				// reported the same way as a placement that is not ready.
				var adPlacement = Monetization.GetPlacementContent(placement) as ShowAdPlacementContent;
				if (adPlacement == null)
					throw new AdNotAvailableException("Rewarded", placement);

				var completer = new Completer();
				
				// completer.future is what the Run body returns; it completes only when the ad's
				// show callback reaches HandleAdFinished.
				adPlacement.Show(result => HandleAdFinished("Rewarded", placement, completer, result));				
				return completer.future;
			});
		}

		Future IAdvertisementProvider.ShowInterstitial(string placement)
		{
			return Future.Run(() =>
			{
				placement = placement ?? defaultInterstitialPlacement;

				if (!IsInterstitialAvailable(placement))
					throw new AdNotAvailableException("Interstitial", placement);

				var adPlacement = Monetization.GetPlacementContent(placement) as ShowAdPlacementContent;
				if (adPlacement == null)
					throw new AdNotAvailableException("Interstitial", placement);

				var completer = new Completer();

				adPlacement.Show(result => HandleAdFinished("Interstitial", placement, completer, result));
				// Unlike rewarded ads, whose event fires inside HandleAdFinished, the interstitial
				// event is chained with Then on the completer's future.
				return completer.future.Then(() =>
				{
					interstitialShown?.Invoke(CreateAdData(placement, "Interstitial"));
				});
			});
		}

		/// <summary>
		/// Finished completes the future, first raising rewardedShown when type is "Rewarded".
		/// Skipped fails it with AdCanceledException. Any other result, such as Failed, fails it
		/// with AdNotAvailableException.
		/// </summary>
		private void HandleAdFinished(string type, string placement, Completer completer, ShowResult result)
		{
			switch (result)
			{
				case ShowResult.Finished:
				{
					if (type == "Rewarded")
					{
						rewardedShown?.Invoke(CreateAdData(placement, "Rewarded Video"));
					}
					completer.Complete();
				}
				break;

				case ShowResult.Skipped:
				{
					completer.CompleteException(new AdCanceledException());
				}
				break;

				default:
				{
					completer.CompleteException(new AdNotAvailableException(type, placement));
				}
				break;
			}
		}

		private AdData CreateAdData(string placement, string adType, string size = "")
		{
			return new AdData
			{
				name = "UnityAds",
				placement = placement,
				adType = adType,
				adNetwork = "UnityAds",
				size = size
			};
		}
	}
}
