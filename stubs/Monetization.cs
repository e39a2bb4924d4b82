// Plain stand-in for Unity Ads' UnityEngine.Monetization members that
// UnityAdsAdvertisementProvider calls: the SDK can't be had on this machine. No ad is shown.
// Placements are ready once initialized unless the host marks them not ready (notReady); every
// show reports showResult, Finished unless the host sets another.
using System;
using System.Collections.Generic;

namespace UnityEngine.Monetization
{
	public enum ShowResult
	{
		Finished,
		Skipped,
		Failed
	}

	public class PlacementContent
	{
	}

	public class ShowAdPlacementContent : PlacementContent
	{
		public void Show(Action<ShowResult> callback)
		{
			callback(Monetization.showResult);
		}
	}

	public static class Monetization
	{
		public static readonly HashSet<string> notReady = new HashSet<string>();
		public static ShowResult showResult = ShowResult.Finished;

		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			isInitialized = true;
		}

		public static bool IsReady(string placementId)
		{
			return isInitialized && !notReady.Contains(placementId);
		}

		public static PlacementContent GetPlacementContent(string placementId)
		{
			return IsReady(placementId) ? new ShowAdPlacementContent() : null;
		}
	}
}
