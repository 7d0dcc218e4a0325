/*
 * One row of the mission list. Set records the mission id and switches between the active and
 * inactive views. For an active row it refreshes texts through Reset and attaches an optional
 * thumbnail showing the first reward. Reset reads the title, reward count and state from the
 * shared mission manager. Update pulses a widget's alpha, and OnClick raises a click flag that
 * stays up until ClearClick.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Home
{

	//////////////////////////////////////////////////////////////////////////
	// スタート：　ゲーム専用のコード              　　　                                                   
	//////////////////////////////////////////////////////////////////////////

	/**
	 * HOMEゲーム専用：　ミッションアイテム.
	 */
	public class cMbPrefabControllerHomeUIPanelMissionItem : MonoBehaviour
	{
		[SerializeField]private GameObject	Active;
		[SerializeField]private GameObject	NoActive;
		[SerializeField]private UILabel		Title;
		[SerializeField]private GameObject	Clear;
		[SerializeField]private GameObject	Acquisition;
		[SerializeField]private GameObject	IconBase;
		[SerializeField]private GameObject	IsRewards;
		[SerializeField]private UILabel		RewardCount;
		[SerializeField]private UIWidget	FadeWidget;
		[SerializeField]private BoxCollider	Collider;

		private static readonly float		FadeTime	= 1.0f;

		private float m_Fade			= 1.0f;
		private int	  m_Add				= 1;

		public bool		IsClick		{ get; private set; }
		public uint		ID			{ get; private set; }

		public void Set( bool active, uint id, cPrefabControllerCommonItemThumb thumb = null )
		{
			ID = id;
			CSTransform.SetSafeActive( Active, active );
			CSTransform.SetSafeActive( NoActive, !active );
			if( active )
			{
				cMission manager = cGameManager.GetInstance().ParamManager.Mission;
				var list = manager.Rewards( id );
				Reset();

				if( thumb != null )
				{
					// A mission with no rewards gets a null item; the thumbnail is re-parented
					// under IconBase with position and scale reset.
					thumb.setItem( list.Count <= 0? null : list[0], eItemThumbType.Simple );
					thumb.setButtonMode( eBtnInputMode.NoInput );
					thumb.Object.transform.parent = IconBase.transform;
					thumb.Object.transform.localPosition = Vector3.zero;
					thumb.Object.transform.localScale    = Vector3.one;
				}
			}
		}
		
		public void Reset()
		{
			cMission manager = cGameManager.GetInstance().ParamManager.Mission;
			var list = manager.Rewards( ID );
			// Only the first reward's count is shown; the IsRewards marker appears when there are
			// two or more rewards.
			int count = list.Count <= 0? 0: list[0].Count ;
			Title.text = manager.GetTitle( ID );

			CSTransform.SetSafeActive( IsRewards, list.Count > 1 );
			RewardCount.text = string.Format("x{0}", count );

			CSTransform.SetSafeActive( Clear, false );
			CSTransform.SetSafeActive( Acquisition, false );
			Collider.enabled = true;

			// Acquisition takes precedence, so a mission both acquired and complete shows only the
			// acquisition mark.
			if( manager.GetAcquisition( ID ) )
			{
				CSTransform.SetSafeActive( Acquisition, true );
			}
			else if( manager.GetComplete( ID ) )
			{
				CSTransform.SetSafeActive( Clear, true );
			}
		}

		public void ClearClick() { IsClick = false; }
		public void OnClick() { IsClick = true; }

		public void Update()
		{
			// Ping-pongs alpha between 0 and 1, taking FadeTime seconds each way: at 60 fps each
			// frame moves it about 0.0167, and m_Add flips sign at either end.
			m_Fade += Time.deltaTime / FadeTime * m_Add;

			if( m_Fade >= 1.0f )
			{
				m_Fade  = 1.0f;
				m_Add  *= -1;
			}
			else if( m_Fade <= 0.0f )
			{
				m_Fade = 0.0f;
				m_Add *= -1;
			}

			FadeWidget.alpha = m_Fade;
		}
	}
}
