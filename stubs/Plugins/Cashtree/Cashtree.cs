// Stand-in for the Cashtree SDK (com.vitiglobal.cashtree.sdk): reward/analytics events go nowhere.
namespace com.vitiglobal.cashtree.sdk
{
	public static class Cashtree
	{
		public static void Init(string appId, string appKey)
		{
		}

		public static void TrackEventCustom(string eventName, string[] values)
		{
		}
	}
}
