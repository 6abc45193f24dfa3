// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad service is reached. Once initialized,
// every placement is ready, and a shown ad plays to its end: the result callback gets Finished on the
// next frame.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public string gamerSid { get; set; }
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode = false)
		{
			isInitialized = true;
		}

		public static bool IsReady(string placementId = null)
		{
			return isInitialized;
		}

		public static void Show(string placementId = null, ShowOptions showOptions = null)
		{
			Action finish = null;
			finish = () =>
			{
				EngineHost.FrameUpdate -= finish;
				if (showOptions != null && showOptions.resultCallback != null)
					showOptions.resultCallback(isInitialized ? ShowResult.Finished : ShowResult.Failed);
			};
			EngineHost.FrameUpdate += finish;
		}
	}
}
