/*
 * Drives the PvP background: a normal background widget that can be tinted, and a
 * samurai-selection background that Awake hides. Other objects are added under the selection
 * background through AddSelectSamuraiBgObject.
 */
using Samurai.App.Common;
using Samurai.Network;

using UnityEngine;

namespace Samurai.App.PVP
{
	public class cMbPrefabControllerPVPUIPvPBackGround : cMbPrefabControllerPvPBase
	{ 
		[SerializeField]
		private UIWidget m_NormalBg;
		[SerializeField]
		private GameObject m_SelectSamuraiBg;
		
		public GameObject NormalBgObject { get { return m_NormalBg.gameObject; } }
		public GameObject SelectSamuraiBgObject { get { return m_SelectSamuraiBg; } }
		public override void Awake ()
		{
			base.Awake ();
			CSTransform.SetSafeActive( SelectSamuraiBgObject, false);
		}
		
		public void SetBackGroundColorMain( Color color )
		{
			m_NormalBg.color = new Color( color.r, color.g, color.b, color.a );
		}
		
		public void AddSelectSamuraiBgObject( GameObject child )
		{
			child.transform.parent = SelectSamuraiBgObject.transform;
			// Each child is placed at the parent's origin, while its local rotation and scale are
			// left as they were.
			child.transform.localPosition = Vector3.zero;
		}
	}
}
