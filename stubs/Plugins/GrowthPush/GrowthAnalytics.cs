// Stand-in for the GrowthAnalytics SDK: its tags; nothing is sent.
public class GrowthAnalytics
{
	static GrowthAnalytics g_instance = new GrowthAnalytics();

	public static GrowthAnalytics GetInstance()
	{
		return g_instance;
	}

	public void SetBasicTags()
	{
	}
}
