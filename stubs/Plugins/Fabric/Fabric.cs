// Stand-in for Fabric's Crashlytics (crash reports) and Answers (analytics): nothing is sent.
using System.Collections.Generic;

namespace Fabric.Crashlytics
{
	/// <summary>
	/// Every call returns at once, ignoring its arguments.
	/// </summary>
	public static class Crashlytics
	{
		public static void SetKeyValue(string key, string value)
		{
		}

		public static void Log(string message)
		{
		}

		public static void RecordCustomException(string name, string reason, string stackTraceString)
		{
		}

		public static void SetUserIdentifier(string identifier)
		{
		}

		public static void SetUserName(string name)
		{
		}
	}
}

namespace Fabric.Answers
{
	public static class Answers
	{
		public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
		{
		}
	}
}
