// Stand-in for the Metaps Analytics plug-in: its component and event tracking; nothing is sent.
using UnityEngine;

public class MetapsAnalyticsScript : MonoBehaviour
{
	public static void SetLogEnabled(bool enabled)
	{
	}

	public static void TrackEvent(string category, string name)
	{
	}

	public static void TrackEvent(string category, string name, int value)
	{
	}

	public static void TrackPurchase(string productId, double price, string currency)
	{
	}

	public static void TrackSpend(string category, string name, int value)
	{
	}
}
