// Stand-in for the ad network plug-in, not the real thing: a rewarded video is always ready and reports itself watched.
using System;

namespace UnityEngine
{
	public static class Ads
	{
		public static bool VideoReady => true;
		public static void PlayVideo(Action<bool> watched)
		{
			Engine.Output("Ads: video");
			watched?.Invoke(true);
		}
		public static void ShowInterstitial() => Engine.Output("Ads: interstitial");
	}
}
