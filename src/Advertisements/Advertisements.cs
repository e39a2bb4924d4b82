/*
 * Static front for showing ads through providers registered once by Initialize, plus a direct
 * rewarded-video call on UE.ASDK. ShowRewarded and ShowInterstitial chain the same sequence of
 * futures: temporarily hide any active banner, run the pre hook, show through Waterfall, run the
 * post hook, then show the banner again at its stored placement. The current banner provider and
 * placement are shared static state, set by ShowBanner and cleared by HideBanner, and the pause
 * and restore steps read them. Hooks are optional and may return null.
 */
using System;
using DraneTro.Async;
using UE;

namespace DraneTro.Advertisements {
	public static class Advertisement {
		static IAdvertisementProvider[] m_providers;

		static bool m_initialized;

		static Func<Future> m_preRewardedHook;
		static Func<Future> m_postRewardedHook;
		static Func<Future> m_preInterstitialHook;
		static Func<Future> m_postInterstitialHook;
		static Func<Future> m_noFillRewardedHook;
		static Func<Future> m_noFillInterstitialHook;

		/// <summary>
		/// Set only after a provider's ShowBanner completes. While it is set, ShowBanner returns at
		/// once, so a later call with another placement does nothing until HideBanner.
		/// </summary>
		static IAdvertisementProvider m_currentBannerProvider;
		static string m_currentBannerPlacement;

		public static Future Initialize(IAdvertisementProvider[] providers)
		{
			return Future.Run(() => {
				// The flag is set before any provider starts, so even a failed first
				// initialization blocks a later call.
				if(m_initialized)
					throw new InvalidOperationException("Advertisement.Initialize(...) must be called only once");
				m_initialized = true;
				m_providers = providers;
				// initialize every provider simultaneously
				return Future.All(Array.ConvertAll(m_providers, p => p.Initialize()));
			});
		}

		/// <summary>
		/// Each setter replaces any earlier hook. Passing null removes it, since RunHook turns a
		/// null hook into an already-completed future.
		/// </summary>
		public static void SetPreRewardedHook(Func<Future> hook)
		{
			m_preRewardedHook = hook;
		}
		public static void SetPostRewardedHook(Func<Future> hook)
		{
			m_postRewardedHook = hook;
		}
		public static void SetPreInterstitialHook(Func<Future> hook)
		{
			m_preInterstitialHook = hook;
		}
		public static void SetPostInterstitialHook(Func<Future> hook)
		{
			m_postInterstitialHook = hook;
		}
		public static void SetNoFillRewardedHook(Func<Future> hook)
		{
			m_noFillRewardedHook = hook;
		}
		public static void SetNoFillInterstitialHook(Func<Future> hook)
		{
			m_noFillInterstitialHook = hook;
		}

		/// <summary>
		/// Returns the negation of UE.ASDK's no-ad check; the placement argument is not read.
		/// </summary>
		public static bool IsRewardedReady(string placement)
		{

			return !ASDK.instance.check_isNoAd();
		}

		public static bool IsInterstitialReady(string placement)
		{
			return !ASDK.instance.check_isNoAd();
		}

		/// <summary>
		/// Reports no banner as ready, whatever the placement.
		/// </summary>
		public static bool IsBannerReady(string placement)
		{
			return false;
		}

		/// <summary>
		/// Of these events, Waterfall raises onAdShown and onAdCanceled, passing the ad type, the
		/// placement and the provider.
		/// </summary>
		public static event AdvertisementNoFillHandler onNoFill;
		public static event AdvertisementNotReadyHandler onNotReady;
		public static event AdvertisementSuccessHandler onAdShown;
		public static event AdvertisementCancelHandler onAdCanceled;
		public static event AdvertisementFailHandler onAdFailed;

		/// <summary>
		/// Shows rewarded advertisement.
		/// </summary>
		public static Future ShowRewarded(string placement)
		{
			// Future.Value() starts an already-completed chain, so the banner pause runs as the
			// first step. The ad type label passed to Waterfall is the literal "Rewarded".
			return Future.Value()
				.Then(() => PauseBannerInternal())
				.WhenComplete(() => RunHook(m_preRewardedHook))
				.Then(() => Waterfall("Rewarded",
						placement, p => p.IsRewardedAvailable(placement), p => p.ShowRewarded(placement),
						() => RunHook(m_noFillRewardedHook)
					))
				.WhenComplete(() => RunHook(m_postRewardedHook))
				.WhenComplete(() => RestoreBannerInternal());
		}

		/// <summary>
		/// Shows interstitial advertisement.
		/// </summary>
		public static Future ShowInterstitial(string placement)
		{
			return Future.Value()
				.Then(() => PauseBannerInternal())
				.WhenComplete(() => RunHook(m_preInterstitialHook))
				.Then(() => Waterfall(AdsValues.InterstitialType,
						placement, p => p.IsInterstitialAvailable(placement), p => p.ShowInterstitial(placement),
						() => RunHook(m_noFillInterstitialHook)
					))
				.WhenComplete(() => RunHook(m_postInterstitialHook))
				.WhenComplete(() => RestoreBannerInternal());
		}

		public static Future ShowBanner(string placement)
		{
			return Future.Run(() => {
				// The placement is stored before the show starts and stays stored even if that
				// show fails.
				if(m_currentBannerProvider != null) return Future.Value();
				m_currentBannerPlacement = placement;

				// The provider is recorded inside Then, only after its ShowBanner future has run
				// on.
				return Waterfall(AdsValues.BannerType,
					placement, p => p.IsBannerAvailable(placement),
					p => p.ShowBanner(placement).Then(() => { m_currentBannerProvider = p; }),
					() => Future.Value());
			});
		}

		/// <summary>
		/// Hides banner.
		/// </summary>
		public static Future HideBanner()
		{
			return Future.Run(() => {
				if(m_currentBannerProvider == null) return Future.Value();
				// A non-temporary hide is started before the fields are cleared, and its future is
				// returned so the caller waits for the provider.
				var result = m_currentBannerProvider.HideBanner(BannerHideOptions.None);
				m_currentBannerProvider = null;
				m_currentBannerPlacement = null;
				return result;
			});
		}

		/// <summary>
		/// Hides banner with temporary option.
		/// </summary>
		private static Future PauseBannerInternal()
		{
			// The Temporary hide leaves m_currentBannerProvider set, so RestoreBannerInternal can
			// show the banner again at the saved placement after the ad.
			return m_currentBannerProvider != null
				? m_currentBannerProvider.HideBanner(BannerHideOptions.Temporary)
				: Future.Value();
		}

		private static Future RestoreBannerInternal()
		{
			return m_currentBannerProvider != null
				? m_currentBannerProvider.ShowBanner(m_currentBannerPlacement)
				: Future.Value();
		}

		/// <summary>
		/// Runs the hook and return non-null Future.
		/// </summary>
		private static Future RunHook(Func<Future> hook)
		{
			// A null hook and a hook that returns null both become Future.Value(), so later chain
			// steps never receive null.
			var result = hook != null ? hook() : null;
			if(result == null) {
				result = Future.Value();
			}
			return result;
		}

		private static Future Waterfall(
			string adType, string placement, Func<IAdvertisementProvider, bool> ready, Func<IAdvertisementProvider, Future> show, Func<Future> noFill) {
				// Shows through m_providers at 0, so Initialize must have run with at least one
				// provider or this throws. Only a completed show completes the future; a failed one
				// raises onAdCanceled and fails it with AdCanceledException.
				var completer = new Completer();
				Action<int> loop = (int index) => {

					var shown = show(m_providers[index]);
					shown.WhenComplete(() => {
						// Success needs TryGetOutcome to return true and the error to be null. Any
						// other result goes to the cancel branch.
						if(shown.TryGetOutcome(out var error) && error == null)
						{
							if (Advertisement.onAdShown != null)
								Advertisement.onAdShown(adType, placement, m_providers[index]);
							completer.Complete();
						}
						else
						{
							if (Advertisement.onAdCanceled != null)
								Advertisement.onAdCanceled(adType, placement, m_providers[index]);
							completer.CompleteException(new AdCanceledException());
						}
						return null;
					});
				};
				loop(0);

				return completer.future;
			}

		public static Future ShowAd(string placement)
		{
			return Future.Run(() => {
				var completer = new Completer();
				UE.ASDK.instance.showRewardVideo(placement, result => {
					if("success".Equals(result))
					{
						completer.Complete();
					}
					else
					{
						completer.CompleteException(new AdCanceledException());
					}
				});
				return completer.future;
			});
		}
	}

	/// <summary>
	/// Ad type labels. ShowBanner and ShowInterstitial pass BannerType and InterstitialType to
	/// Waterfall as adType.
	/// </summary>
	public class AdsValues {
		public const string BannerType = "Banner";
		public const string RewardedType = "Rewarded Video";
		public const string InterstitialType = "Interstitial";
	}

	/// <summary>
	/// Derives from OperationCanceledException, so handlers that catch cancellation also catch
	/// canceled ad shows.
	/// </summary>
	public class AdCanceledException : OperationCanceledException { }

	public class AdNotAvailableException : OperationCanceledException
	{
		/// <summary>
		/// For example, type "Banner" and placement "menu" give the message "Banner ad not
		/// available at menu placement".
		/// </summary>
		public AdNotAvailableException(string type, string placement) : base(string.Format("{0} ad not available at {1} placement", type, placement)) { }
	}
}
