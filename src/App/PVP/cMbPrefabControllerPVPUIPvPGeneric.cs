/*
 * Controls the shared PvP header, which exposes its menu, back, BP and full-touch objects to other
 * screens. It holds a title sprite chosen by TitlePattern and a row of BP icons that Update
 * refreshes every frame from ApiInfo.Bp. Screens register callbacks with AddOnButton, and each
 * menu or back press runs every registered callback in the order it was added.
 */
using System.Collections.Generic;
using Samurai.App.Common;
using UnityEngine;

namespace Samurai.App.PVP
{
	public class cMbPrefabControllerPVPUIPvPGeneric : cMbPrefabControllerPvPBase
	{
		/// <summary>
		/// The member values index TitlePatternName, so this order must match the order of the
		/// sprite names.
		/// </summary>
		public enum TitlePattern
		{
			Top			= 0,
			Ranking,
			Title,
			Result,
		}
		
		[SerializeField]
		private GameObject m_Menu;
		[SerializeField]
		private GameObject m_Back;
		[SerializeField]
		private GameObject m_Bp;
		[SerializeField]
		private GameObject m_FullTouch;
		[SerializeField]
		private UISprite m_TitleSprite;
		
		[SerializeField]
		private GameObject[]	m_BpDisable;

		[SerializeField]
		private GameObject[]	m_BpEnable;
		
		[SerializeField]
		private UIWidget		m_BpAtRecovery;
		[SerializeField]
		private UILabel			m_BpAtLabel;
		private cTime	m_BpAt;
		private List<System.Action> m_OnMenuList		= new List<System.Action>();
		private List<System.Action> m_OnBackList		= new List<System.Action>();
				
		private string[] TitlePatternName = { "pvp_title01", "pvp_title02", "pvp_title03", "fdf_title03" };
		
		public GameObject MenuObject	{ get { return m_Menu; } }
		public GameObject BackObject	{ get { return m_Back; } }
		public GameObject BpObject		{ get { return m_Bp; } }
		public GameObject TitleObject	{ get { return m_TitleSprite.gameObject; } }
		public GameObject FullTouchObject { get { return m_FullTouch; } }
		
		public void Update()
		{
			for( int i = 0; i < m_BpDisable.Length; i++ )
			{
				// Slot i shows as filled while Bp exceeds i. With Bp 2 and five slots, slots 0 and
				// 1 are enabled and slots 2 to 4 are disabled. m_BpEnable needs at least as many
				// entries as m_BpDisable.
				CSTransform.SetSafeActive( m_BpDisable[ i ], ApiInfo.Bp <= i );
				CSTransform.SetSafeActive( m_BpEnable[ i ], ApiInfo.Bp > i );
			}
		}
		
		public void AddOnButton( System.Action actMenu, System.Action actBack )
		{
			// The two actions are stored in separate lists at the same position, and both are kept
			// even if only one is used.
			m_OnMenuList.Add( actMenu );
			m_OnBackList.Add( actBack );
		}
		
		public void OnMenuButton()
		{
			foreach( System.Action act in m_OnMenuList )
			{
				act();
			}
		}
		
		public void OnBackButton()
		{
			foreach( System.Action act in m_OnBackList )
			{
				act();
			}
		}
		
		public void ChangeTitleMain( TitlePattern pattern )
		{
			m_TitleSprite.spriteName = TitlePatternName[(int)pattern];
		}
	}
}
