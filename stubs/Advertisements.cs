// Stand-in for Unity Ads, an ad service that is not rebuilt: it prints that an ad was shown and
// reports the ad as finished once initialized, as failed before.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool initialized;

		public static void Initialize(string gameId) { initialized = true; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.Log(initialized ? "ad: shown" : "ad: not initialized");
			if (showOptions.resultCallback != null) showOptions.resultCallback(initialized ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
