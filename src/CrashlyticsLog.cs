/*
 * Forwards key-values, log messages and custom exceptions to Crashlytics only while the server's
 * CrashLog setting equals 1; any other value silently drops them.
 */
using Fabric.Crashlytics;

public static class CrashlyticsLog
{
	
	public static void SetKeyValue(string key, string value)
	{
        if (ServerManager.Instance.CrashLog == 1)
        {
            Crashlytics.SetKeyValue(key, value);

        }
	}

    public static void Log(string message)
    {
        if (ServerManager.Instance.CrashLog == 1)
        {
            Crashlytics.Log(message);
        }
		      
    }

   public static void RecordCustomException(string name, string reason, string stackTraceString)
   {
        if (ServerManager.Instance.CrashLog == 1)
        {
            Crashlytics.RecordCustomException(name, reason, stackTraceString);
        }
    }
}
