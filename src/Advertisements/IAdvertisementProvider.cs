/*
 * Contract for one ad backend: Future-returning initialization, show and hide calls, per-placement
 * availability checks, and one event per ad type that reports shown ads as AdData.
 */
using DraneTro.Async;

namespace DraneTro.Advertisements
{
	public interface IAdvertisementProvider
	{
		string name { get; }
		event AdShown rewardedShown;
		event AdShown interstitialShown;
		event AdShown bannerShown;
		Future Initialize();

		bool IsBannerAvailable(string placement);
		bool IsRewardedAvailable(string placement);
		bool IsInterstitialAvailable(string placement);

		Future ShowRewarded(string placement);
		Future ShowInterstitial(string placement);
		Future ShowBanner(string placement);
		Future HideBanner(BannerHideOptions options);
	}
}
