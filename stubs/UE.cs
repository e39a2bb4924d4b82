// Plain stand-in for the UE ad SDK that DraneTro.Advertisements.Advertisement calls: the SDK
// can't be had on this machine. No ad is shown; the host sets whether ads are available
// (noAd) and the result string that every show reports (result, "success" unless set).
using System;

namespace UE
{
	public class ASDK
	{
		public static readonly ASDK instance = new ASDK();

		public bool noAd;
		public string result = "success";

		public bool check_isNoAd()
		{
			return noAd;
		}

		public void showRewardVideo(string placement, Action<string> callback)
		{
			callback(result);
		}
	}
}
