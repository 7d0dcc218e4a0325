/*
 * Plays the point-quest result screen. Create stores the result, builds thumbnails for the next
 * reward tier and instantiates the UI prefab, whose Awake binds the named widgets. Execute then
 * runs the whole sequence as one coroutine: it lists each point entry, counts the subtotal into
 * the total, shows any earned rewards in a dialog, reveals the next-reward panel, and waits for a
 * tap before hiding the screen and releasing the thumbnail atlases. Update turns a release of the
 * Touch button into m_TouchPress, which Execute clears before each wait.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.Network;
namespace Samurai.App.Field
{
	public class cPrefabControllerFieldUIPointResult : aPrefabController {
		private cPointQuestResultParam m_Param;
		private UIScrollView m_PointScrollView;
		private UIGrid m_PointGrid;
		private GameObject m_PointItem;
		private UILabel m_PointLabel;
		private UILabel m_PointPt;
		private UIScrollView m_RewardScrollView;
		private UIGrid m_RewardGrid;
		private UIPlayTween m_NextTween;
		private UILabel m_SubTotalPt;
		private UILabel m_TotalPt;
		private UILabel m_NextPt;
		private UILabel m_NextPt2;
		private cMbUIControlButton m_Touch;
		/// <summary>
		/// True only in a frame in which Update saw the Touch button released. Once initialization
		/// and playback are done, Update overwrites it every frame.
		/// </summary>
		private bool m_TouchPress;
		/// <summary>
		/// Null when there is no next reward, which also skips every next-reward step in Execute.
		/// </summary>
		private cPrefabControllerCommonItemThumb[] m_NextRewards;
		public cPrefabControllerFieldUIPointResult( aSceneController parentScene ) : base( parentScene ) {
		}
		public IEnumerator Execute() {
			// 初期化が終わるまで待つ
			while( !this.IsInitialize ) {
				yield return null;
			}
			// 初期化表示
			this.Show( 0.0f );
			// ポイントの追加
			AddPoints( m_Param.Base );
			AddPoints( m_Param.Bonus );
			AddPoints( m_Param.LimitedBonus );
			AddPoints( m_Param.Penalty );
			AddPoints( m_Param.Continue );
			// The template row only served as a source for clones, so it is hidden once all
			// entries are added.
			CSTransform.SetSafeActive( m_PointItem, false );
			m_PointGrid.Reposition();
			m_PointScrollView.ResetPosition();
			// ポイントの計算結果
			SetTotalPoint( 0.0f );
			// 次の報酬
			if( null != m_NextRewards ) {
				// The thumbnail array was sized from this reward's Items in Create, so the loop
				// below indexes both with the same n.
				var next = m_Param.GetNextReward();
				// Shows the points still missing. Example: a next tier at 1000 with TotalPoint 750
				// shows 250.
				m_NextPt.text = string.Format( Text.Get( "PointQuest018" ), next.Point - m_Param.TotalPoint );
				m_NextPt2.text = string.Format( Text.Get( "PointQuest009" ), next.Point );
				var corList = new ArrayList();
				int n;
				for( n = 0; n < m_NextRewards.Length; n ++ ) {
					m_NextRewards[ n ].setItem( next.Items[ n ], eItemThumbType.Simple );
					m_NextRewards[ n ].setStock( true, next.Items[ n ].Count, cPrefabControllerCommonItemThumb.StockPosition.BottomRight );
					m_NextRewards[ n ].setButtonMode( eBtnInputMode.NoInput );
					m_NextRewards[ n ].addTo( m_RewardScrollView, m_RewardGrid );
					var tr = m_NextRewards[ n ].Object.transform;
					tr.localPosition = Vector3.zero;
					tr.localScale = Vector3.one;
					cCoroutine.Pool( m_NextRewards[ n ].loadAtlas(), corList );
					m_NextRewards[ n ].Show( 0.0f );
				}
				// Yields each frame while cCoroutine.Run still reports pending atlas loads, and
				// only then lays out the grid.
				while( cCoroutine.Run( corList, 50 ) ) {
					yield return null;
				}
				m_RewardGrid.Reposition();
				m_RewardScrollView.ResetPosition();
			}
			while( this.IsPlaying ) {
				yield return null;
			}
			// ポイントを加算数
			if( 0 < m_Param.SubTotalPoint ) {
				// 30フレームで到達
				float frameMin = 15.0f;
				float frameMax = 90.0f;
				float point = (float)m_Param.SubTotalPoint;
				// The count's length in frames is the subtotal divided by 90, clamped to 15..90.
				// Because n advances by deltaTime*30/frame, the count takes frame/30 seconds.
				// Examples: 2700 points gives 30 frames (1 second); 900 gives 10, raised to 15
				// (0.5 seconds); 9000 gives 100, cut to 90 (3 seconds).
				float frame = point / frameMax;
				if( frame < frameMin ) {
					frame = frameMin;
				}
				else if( frameMax < frame ) {
					frame = frameMax;
				}
				float setFrame = 30.0f / frame;
				// Cleared so an earlier tap cannot skip the count. A tap during the count jumps
				// straight to the final value.
				m_TouchPress = false;
				SoundManager.PlaySE( "se316" );
				for( float n = 0.0f; n < 1.0f; ) {
					yield return null;
					SetTotalPoint( n );
					if( m_TouchPress ) {
						break;
					}
					n += Time.deltaTime * setFrame;
				}
				// Shows the final figures whether the loop ended by time or by a tap.
				SetTotalPoint( 1.0f );
				SoundManager.PlaySE( "se316_stop" );
			}
			// 報酬の生成
			var rewards = m_Param.GetRewards();
			if( null != rewards && 0 < rewards.Length ) {
				// The player must tap once before the reward dialog opens.
				m_TouchPress = false;
				while( !m_TouchPress ) {
					yield return null;
				}
				yield return GetRewards( rewards );
			}
			// 次へ
			if( null != m_NextRewards ) {
				// The tween is enabled just long enough to start, then disabled again, in line
				// with Awake keeping it off. A 0.15-second wait follows before taps are read.
				m_NextTween.enabled = true;
				m_NextTween.Play( true );
				m_NextTween.enabled = false;
				for( float n = 0.15f; n > 0.0f; n -= Time.deltaTime ) {
					yield return null;
				}
			}
			// タッチ待ち
			m_TouchPress = false;
			while( !m_TouchPress ) {
				yield return null;
			}
			// 終了
			this.Hide( 0.0f );
			while( this.IsPlaying ) {
				yield return null;
			}
			// After hiding, each thumbnail's atlas is released through the same pooled run used to
			// load it.
			if( null != m_NextRewards ) {
				var corList = new ArrayList();
				int n;
				for( n = 0; n < m_NextRewards.Length; n ++ ) {
					cCoroutine.Pool( m_NextRewards[ n ].releaseAtlas(), corList );
				}
				while( cCoroutine.Run( corList, 50 ) ) {
					yield return null;
				}
			}
		}
		/// <summary>
		/// Each entry writes its text into the template row's labels and then clones the template,
		/// so every clone keeps that entry's description and point text. A null array adds nothing.
		/// </summary>
		private void AddPoints( cPointQuestBonusEntityParam[] Params ) {
			if( null == Params ) {
				return;
			}
			foreach( var param in Params ) {
				m_PointLabel.text = param.Description;
				m_PointPt.text = param.Point;
				var item = GameObject.Instantiate( m_PointItem ) as GameObject;
				m_PointGrid.AddChild( item.transform );
				item.transform.localScale = Vector3.one;
			}
		}
		/// <summary>
		/// Must run before Execute, because it sets m_Param, which Execute and SetTotalPoint read.
		/// Thumbnails are created here only when a next reward exists.
		/// </summary>
		public IEnumerator Create( cPointQuestResultParam param ) {
			m_Param = param;
			// 次の報酬
			var next = m_Param.GetNextReward();
			if( null != next ) {
				m_NextRewards = new cPrefabControllerCommonItemThumb[ next.Items.Length ];
				yield return cGameManager.StartCoroutine( cPrefabControllerCommonItemThumb.createArray( this.ParentScene, m_NextRewards, eLayer.UI, 1.0f, 0, true ) );
			}
			// 作成
			var rm = this.ParentScene.ResourceManager;
			var ab = rm.Load( "UI/Field/UIPointResult", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload( false );
		}
		/// <summary>
		/// Ratio 0 shows TotalPoint minus the subtotal as the total and 0 as the subtotal; ratio 1
		/// shows TotalPoint and the full subtotal. Example: TotalPoint 500, SubTotalPoint 200 and
		/// ratio 0.5 show 400 and 100.
		/// </summary>
		private void SetTotalPoint( float ratio ) {
			int total = (int)( m_Param.TotalPoint - m_Param.SubTotalPoint * ( 1.0f - ratio ) );
			int sub = (int)( m_Param.SubTotalPoint * ratio );
			var fmt = Text.Get( "PointQuest007" );
			m_TotalPt.text = string.Format( fmt, total );
			m_SubTotalPt.text = string.Format( fmt, sub );
		}
		public override void Awake() {
			var index = this.Object.GetComponent<cMbUIControlIndexer>();
			m_PointScrollView = index.getGameObject( "PointScrollView" ).GetComponent<UIScrollView>();
			m_PointGrid = index.getGameObject( "PointGrid" ).GetComponent<UIGrid>();
			m_PointItem = index.getGameObject( "PointItem" );
			m_PointLabel = index.getGameObject( "PointLabel" ).GetComponent<UILabel>();
			m_PointPt = index.getGameObject( "PointPt" ).GetComponent<UILabel>();
			m_RewardScrollView = index.getGameObject( "RewardScrollView" ).GetComponent<UIScrollView>();
			m_RewardGrid = index.getGameObject( "RewardGrid" ).GetComponent<UIGrid>();
			m_NextTween = index.getGameObject( "Next" ).GetComponent<UIPlayTween>();
			m_SubTotalPt = index.getGameObject( "SubTotalPt" ).GetComponent<UILabel>();
			m_TotalPt = index.getGameObject( "TotalPt" ).GetComponent<UILabel>();
			m_NextPt = index.getGameObject( "NextPt" ).GetComponent<UILabel>();
			m_NextPt2 = index.getGameObject( "NextPt2" ).GetComponent<UILabel>();
			m_Touch = index.getGameObject( "Touch" ).GetComponent<cMbUIControlButton>();
			// Kept off so the next-reward tween plays only when Execute starts it.
			m_NextTween.enabled = false;
			// 標準の初期化
			this.ShowInit();
		}
		public override void Start() {
			// 初期化処理完了
			this.InitializeEnd();
		}
		public override void Update() {
			// 初期化できていない
			if( !this.IsInitialize ) {
				return;
			}
			// 再生中
			if( this.IsPlaying ) {
				return;
			}
			// Assigned rather than accumulated, so a release is seen only in the frame it happens.
			// Coroutines resume after Update in that same frame, so Execute sees it.
			m_TouchPress = m_Touch.State == eBtnState.Release;
		}
		public override void OnDestroy() {
			// スプライトのUV設定群の開放
			if( m_NextRewards != null )
			{
				for( int n = 0; n < m_NextRewards.Length; n ++ )
				{
					m_NextRewards[ n ].Destroy( true );
				}
			}
			// 標準的な破棄
			base.OnDestroy();
		}
		/// <summary>
		/// One dialog is created and reused for every reward tier, with each Execute run to
		/// completion in turn. The dialog is destroyed afterwards.
		/// </summary>
		private IEnumerator GetRewards( cPointQuestReward[] rewards ) {
			// 報酬獲得ダイアログ
			var prefab = new cPrefabControllerFieldUIClearedReward( ParentScene );
			yield return prefab.Create();
			foreach( var reward in rewards ) {
				yield return prefab.Execute( reward.Point, reward.Items );
			}
			prefab.Destroy( true );
		}
	}
}
