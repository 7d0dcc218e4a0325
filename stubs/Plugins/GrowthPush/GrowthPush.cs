// Stand-in for the GrowthPush SDK: push notification registration, tags and events; nothing is registered or sent.
public class GrowthPush
{
	public enum Environment
	{
		Development,
		Production,
	}

	static GrowthPush g_instance = new GrowthPush();

	public static GrowthPush GetInstance()
	{
		return g_instance;
	}

	public void RequestDeviceToken(string senderId, Environment environment)
	{
	}

	public void ClearBadge()
	{
	}

	public void TrackEvent(string name)
	{
	}

	public void SetDeviceTags()
	{
	}

	public void SetTag(string name, string value)
	{
	}
}
