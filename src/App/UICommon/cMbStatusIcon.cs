/*
 * Shows the icon for one battle status. setBattleStatus sets the sprite and stores the status only
 * when it is displayable and has an icon. Update fades that icon with the shared cMbStatusIconRoot
 * curve, so all such icons pulse together while the status has at most one active turn and no flag
 * icon. Otherwise the icon is fully opaque.
 */
using UnityEngine;


using Samurai.App.Common;


namespace Samurai.App.UICommon
{
	[RequireComponent(typeof(UISprite))]
	public class cMbStatusIcon : aMb
	{
		[SerializeField]
		private cMbStatusIconRoot m_Root;
		private cBattleStatus m_BattleStatus;
		
		/// <summary>
		/// 表示出来るステータスだったかを返す。
		/// </summary>
		public bool setBattleStatus(cBattleStatus status)
		{
			// The previous status is dropped first, so a rejected status leaves Update doing
			// nothing.
			m_BattleStatus = null;
			
			if(status.isDisplayableIcon)
			{
				cGameParamManager param = cGameManager.GetInstance().ParamManager;
				cBattleStatusData data = param.getBattleStatusData(status.ID);
				
				if( data.Icon != eBattleStatusIcon.None )
				{
					GetComponent<UISprite>().spriteName = global::Samurai.App.Battle.cBattleUIUtility.GetStatusIcon2(data.Icon);
					m_BattleStatus = status;
					return true;
				}
			}
			return false;
		}
		
		public void Update()
		{
			// Without a root or an accepted status, alpha is left unchanged.
			if( m_Root == null )
				return;
			
			if (m_BattleStatus == null)
				return;
			
			if (m_BattleStatus.ActiveTurn <= 1 && !m_BattleStatus.Data.FlagIcon)
			{
				GetComponent<UISprite>().alpha = m_Root.getIconAlpha();
			}
			else
			{
				GetComponent<UISprite>().alpha = 1.0f;
			}
		}
	}
}
