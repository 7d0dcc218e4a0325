// Stand-in for the SmartBeat crash reporting plug-in: nothing is recorded or sent.
using UnityEngine;

namespace SmartBeat
{
	public class SmartBeat
	{
		public static void addExtraData(string key, string value)
		{
		}

		public static void leaveBreadcrumb(string breadcrumb)
		{
		}
	}

	public class SmartBeatBehaviour : MonoBehaviour
	{
		public void setUserID(string userId)
		{
		}
	}
}
