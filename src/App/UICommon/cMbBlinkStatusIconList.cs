/*
 * Blinks through a unit's battle status icons on a single sprite. Statuses are taken from
 * whichever of the samurai, the kunoichi status list or the enemy is set, checked in that order.
 * They are filtered to displayable ones with an icon and the configured trend, and duplicate icons
 * are collapsed. Each time the alpha curve finishes, Update calls SyncIconList again to rebuild
 * the list and show the next icon. So status changes show only after the current blink ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



using Samurai.App.Common;
using Samurai.App.Battle;


namespace Samurai.App.UICommon
{

	[RequireComponent(typeof(UISprite))]
	public class cMbBlinkStatusIconList : aMb
	{
		[SerializeField]
		private AnimationCurve m_AlphaCurve;

		/// <summary>
		/// Selects Positive trends when true and Negative trends when false; m_ignoreNegaPosi
		/// bypasses this filter.
		/// </summary>
		[SerializeField]
		private bool m_isPositive;

		// true: ポジティブ/ネガティブを見ない
		[SerializeField]
		private bool m_ignoreNegaPosi;

		private bool m_isPlay;
		private float m_Time;

		private cSamurai m_Samurai;
		private cKunoichi m_Kunoichi;
		private cEnemy m_Enemy;
		private ArrayList m_KunoichiStatus;
		/// <summary>
		/// Advances after each icon shown and wraps to 0 when it falls outside the rebuilt list.
		/// </summary>
		private int m_Index;				// 次に表示するアイコンの位置
		/// <summary>
		/// Reused for every sync instead of allocating a new list.
		/// </summary>
		private List<eBattleStatusIcon> m_SyncIconList_temp = new List<eBattleStatusIcon>();
		public cSamurai Samurai
		{
			get { return this.m_Samurai; }
			set { this.m_Samurai = value; }
		}
		public cKunoichi Kunoichi
		{
			get { return this.m_Kunoichi; }
			set { this.m_Kunoichi = value; }
		}
		public cEnemy Enemy
		{
			get { return this.m_Enemy; }
			set { this.m_Enemy = value; }
		}
		public ArrayList KunoichiStatus
		{
			get { return this.m_KunoichiStatus; }
			set { this.m_KunoichiStatus = value; }
		}
		
		public void Update()
		{
			if (m_isPlay)
			{
				this.m_Time += Time.deltaTime;
				GetComponent<UISprite>().alpha = this.m_AlphaCurve.Evaluate(this.m_Time);
				// Playback ends once the time passes the curve's last key; the next frame resyncs.
				if (this.m_Time > this.m_AlphaCurve.keys[this.m_AlphaCurve.length-1].time)
				{
					this.m_isPlay = false;
				}
			}
			else
			{
				SyncIconList();
			}
		}

		/// <summary>
		/// 戦闘ステータス列をリストと同期
		/// </summary>
		private void SyncIconList()
		{
			// ステータスリスト取得
			ArrayList statuses = null;
			if (m_Samurai != null)
			{
				statuses = m_Samurai.BattleStatus;
			}
			else if (m_Kunoichi != null)
			{
				// The kunoichi's statuses come from the separately assigned KunoichiStatus list,
				// not from the kunoichi object.
				statuses = m_KunoichiStatus;
			}
			else if (m_Enemy != null)
			{
				statuses = m_Enemy.BattleStatus;
			}
			if(statuses == null){
				return;
			}
			// パラメータ取得
			if (cGameManager.GetInstance() == null) {
				return;
			} 
			cGameParamManager param = cGameManager.GetInstance().ParamManager;
			// 判定用アイコンリスト				
			List<eBattleStatusIcon> iconList = m_SyncIconList_temp;
			m_SyncIconList_temp.Clear();				
			foreach( cBattleStatus status in statuses )
			{
				//表示されていない場合は次へ
				if(!status.isDisplayableIcon){
					continue;
				}
				
				cBattleStatusData data = param.getBattleStatusData(status.ID);

				// 非表示のアイコンは設定がない
				if(data.Icon == eBattleStatusIcon.None){
					continue;
				}

				//条件に合わせてポジティブ・ネガティブを判定
				bool is_match_nega_posi = !this.m_isPositive ? data.StatusTrend == eStatusTrend.Negative 
													: data.StatusTrend == eStatusTrend.Positive;
				//上記の判定を無視するフラグが立っていなかったら次へ
				if(!m_ignoreNegaPosi && !is_match_nega_posi){
					continue;
				}
					
				//追加済みでなければ追加
				if(!iconList.Contains(data.Icon) ){
					iconList.Add(data.Icon);
				}
			}
			
			// With no icons to show, the sprite is made invisible, and SyncIconList runs again
			// next frame.
			if (iconList.Count <= 0) {
				GetComponent<UISprite>().alpha = 0.0f;
				return;
			}
			
			// 範囲外なら先頭に戻す
			if( m_Index < 0 || iconList.Count <= m_Index )
			{
				m_Index = 0;
			}
			// For example, with two icons and an index of 2, the index wraps to 0, the first icon
			// shows and the index becomes 1.
			GetComponent<UISprite>().spriteName = cBattleUIUtility.GetStatusIcon2(iconList[m_Index]);
			m_isPlay = true;
			m_Index++;
			m_Time = 0.0f;
		}

		
		//-----------------------------------------------
		/// <summary>
		/// アイコンを消す
		/// </summary>
		//-----------------------------------------------
		public void HideBattleStatusIcon()
		{
			// Also stops any blink in progress; the following Update resyncs and may show icons
			// again.
			GetComponent<UISprite>().alpha = 0.0f;
			m_isPlay = false;
		}
		
	}
}
