/*
 * Shared vocabulary for the advertisement layer: callback delegates keyed by ad type and
 * placement, string constants for the three ad types, banner hide flags, and the AdData record
 * that AdShown handlers receive.
 */
using System;

namespace DraneTro.Advertisements
{
	public delegate void AdvertisementNoFillHandler(string adType, string placement);
	public delegate void AdvertisementFailHandler(string adType, string placement, IAdvertisementProvider provider, Exception exception);
	public delegate void AdvertisementSuccessHandler(string adType, string placement, IAdvertisementProvider provider);
	public delegate void AdvertisementNotReadyHandler(string adType, string placement, IAdvertisementProvider provider, bool immediate);
	public delegate void AdvertisementCancelHandler(string adType, string placement, IAdvertisementProvider provider);

	public static class AdType
	{
		public const string Rewarded = "Rewarded";
		public const string Interstitial = "Interstitial";
		public const string Banner = "Banner";
	}

	/// <summary>
	/// Declared as flags, so options combine bitwise and None (0) means no option is set.
	/// </summary>
	[Flags]
	public enum BannerHideOptions
	{
		None = 0,
		Temporary = 1
	}

	public struct AdData
	{
		public string name;
		public string placement;
		public string size;
		public string adNetwork;
		public string adType;
	}

	public delegate void AdShown(AdData adData);
}
