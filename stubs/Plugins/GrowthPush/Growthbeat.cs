// Stand-in for the Growthbeat SDK: its start and stop; no service is contacted.
public class Growthbeat
{
	static Growthbeat g_instance = new Growthbeat();

	public static Growthbeat GetInstance()
	{
		return g_instance;
	}

	public void Initialize(string applicationId, string credentialId)
	{
	}

	public void Start()
	{
	}

	public void Stop()
	{
	}
}
