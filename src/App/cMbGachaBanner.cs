/*
 * Turns the gacha banner's New marker on or off.
 */
using UnityEngine;

namespace Samurai.App
{
	public class cMbGachaBanner : MonoBehaviour
	{
		public GameObject m_New;

		public void SetNewEnable(bool enable)
		{
			CSTransform.SetSafeActive(m_New, enable);
		}
	}
}
