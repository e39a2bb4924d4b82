/*
 * An advertisement provider that shows nothing. Every placement reports available, and
 * initialization and banner hiding return an immediate Future. Each Show call only raises the
 * matching shown event with placeholder ad data inside Future.Run.
 */
using DraneTro.Async;

namespace DraneTro.Advertisements.Providers
{
	public class EmptyAdvertisementProvider : IAdvertisementProvider
	{
		public string name { get { return "empty"; } }

		public event AdShown rewardedShown;
		public event AdShown interstitialShown;
		public event AdShown bannerShown;

		public Future Initialize()
		{
			return Future.Value();
		}

		/// <summary>
		/// Returns true for any placement, including null, so callers never get an unavailable
		/// answer from this provider.
		/// </summary>
		public bool IsBannerAvailable(string placement)
		{
			return true;
		}

		public bool IsInterstitialAvailable(string placement)
		{
			return true;
		}

		public bool IsRewardedAvailable(string placement)
		{
			return true;
		}

		public Future HideBanner(BannerHideOptions options)
		{
			return Future.Value();
		}

		public Future ShowBanner(string placement)
		{
			return Future.Run(() =>
			{
				bannerShown?.Invoke(CreateAdData(placement, "Banner"));
			});
		}

		public Future ShowInterstitial(string placement)
		{
			return Future.Run(() =>
			{
				interstitialShown?.Invoke(CreateAdData(placement, "Interstitial"));
			});
		}

		public Future ShowRewarded(string placement)
		{
			return Future.Run(() =>
			{
				rewardedShown?.Invoke(CreateAdData(placement, "Rewarded Video"));
			});
		}

		/// <summary>
		/// size defaults to empty, and none of the Show calls here pass one.
		/// </summary>
		private AdData CreateAdData(string placement, string adType, string size = "")
		{
			return new AdData
			{
				name = "Dummy",
				placement = placement,
				adType = adType,
				adNetwork = "Dummy",
				size = size
			};
		}
	}
}
