/*
 * One tab of the mission panel. Set stores the tab number, shows the arrow if asked, and sets
 * Active. The Active setter swaps the active and inactive panels and points both number sprites at
 * the tab's number. OnClick raises IsClick until ClearClick lowers it.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Home
{

	//////////////////////////////////////////////////////////////////////////
	// スタート：　ゲーム専用のコード              　　　                                                   
	//////////////////////////////////////////////////////////////////////////

	/**
	 * HOMEゲーム専用：　ミッションタブ.
	 */
	public class cMbPrefabControllerHomeUIPanelMissionTab : MonoBehaviour
	{
		[SerializeField]private UISprite	ActiveNumber;
		[SerializeField]private UISprite	NoActiveNumber;
		[SerializeField]private GameObject	ActivePanel;
		[SerializeField]private GameObject	NoActivePanel;
		[SerializeField]private GameObject	Arrow;

		private int		 m_Id;
		private bool	 m_Active;

		public bool Active
		{
			get { return m_Active; }
			set 
			{
				m_Active = value;

				CSTransform.SetSafeActive( ActivePanel, m_Active );
				CSTransform.SetSafeActive( NoActivePanel, !m_Active );

				// Tab 2 selects sprites No2 and NoN2; both are set whatever the active state.
				ActiveNumber.spriteName = string.Format( "No{0}", m_Id );
				NoActiveNumber.spriteName = string.Format( "NoN{0}", m_Id );
			}
		}

		public bool IsClick { get; private set; }
		public void Set( bool active, bool arrow, int id )
		{
			 // m_Id must be stored before Active is assigned, because the setter builds the sprite
			 // names from it.
			 m_Id = id;
			Active = active;

			CSTransform.SetSafeActive( Arrow, arrow );
		}
		public void ClearClick() { IsClick = false; }
		public void OnClick() { IsClick = true; }
	}
}
