/*
 * Lays out the turn-order menu. It borrows order items, status items and a cursor from the solo
 * loader and places the items into numbered slots by their Order value. A label shows the turn
 * number. Create must run first, because Cursor, OrderItem and StatusItem return null without a
 * loader. Setup rebuilds the slots on each call. The Exec coroutine ends once no tween is playing
 * and Update has seen the touch button released.
 */
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.UI;
using System;
using System.Collections;
using UnityEngine;

namespace Samurai.App.Battle 
{
	/// <summary>
	/// cPrefabControllerBattleUIMainOrderMenu
	/// 行動順選択メニューのプレハブのコントローラです。
	/// </summary>
	public class cPrefabControllerBattleUIMainOrderMenu : aPrefabController
	{
		/// <summary>
		/// Source of the cursor, order items and status items; stays null until Create runs.
		/// </summary>
		private cBattleUISoloLoader m_SoloLoader;

		//ターン表示ラベル
		private UILabel m_TurnLabel;

		//タッチ取得用
		private cMbUIControlButton m_Touch;

		//タッチ取得用
		private bool m_Press;

		//ターン数
		private int m_turn;

		//カーソルを合わせる行動順
		private int m_OrderIndex;

		//行動順アイテムのポジション
		private GameObject[] m_OrderPosition = new GameObject[cBattleUIUtility.CharaMax];

		//行動順アイテムが入っているポジションの番号
		private int[] m_OrderPositionIndex = new int[cBattleUIUtility.CharaMax];

		private const float ENEMY_Y_OFFSET = -10;

		private UIGrid m_Grid;

		private UIWidget[] m_enemyStatusPoint = new UIWidget[cBattleUIUtility.EnemyMax];

		public cPrefabControllerBattleUIMainOrderMenu( aSceneController parentScene )
			: base( parentScene )
		{
		}

		public void Create(cBattleUISoloLoader loader, cPrefabControllerBattleUIEnemyStatus[] _enemyStatus)
		{
			m_SoloLoader = loader;

			for (int i = 0; i < cBattleUIUtility.EnemyMax; i++)
			{
				cPrefabControllerBattleUIEnemyStatus item = _enemyStatus[i];
				cMbUIControlIndexer item_index = item.Object.GetComponent<cMbUIControlIndexer>();
				m_enemyStatusPoint[i] = item_index.getComponent<UIWidget>("TargetPoint");
			}

			//チャクラは一時非表示
			for (int i = 0; i < cBattleUIUtility.CharaMax; i++)
			{
				// Each order item starts with its chakra hidden and ignores button input. Each
				// status item is attached under the order item with the same index, so it follows
				// that item whenever the item is moved to another slot.
				OrderItem[i].hideChakra();
				OrderItem[i].ButtonInputMode = eBtnInputMode.NoInput;
				StatusItem[i].setRootObject(OrderItem[i].Object, false, true);
			}

			//オーダーメニュー設定
			var control_index = Object.GetComponent<cMbUIControlIndexer>();
			TweenAlpha blink, normal;
			// One blink/normal tween pair is built on the menu object and shared by every order
			// item's HP blink.
			cPrefabControllerBattleUIOrderItem.CreateGaugeBlinkTween(Object, out blink, out normal);
			for (int i = 0; i < cBattleUIUtility.CharaMax; i++)
			{
				m_OrderPosition[i] = control_index.getGameObject("Order" + i);
			}

			//カーソルを行動順の先頭にセット
			for (int i = 0; i < cBattleUIUtility.CharaMax; i++)
			{
				// The first layout puts item i into slot "Order"+i; Setup later reassigns the
				// slots by order value.
				this.OrderItem[i].Object.transform.parent = m_OrderPosition[i].transform;
				this.OrderItem[i].Object.transform.localPosition = new Vector3(0, 0);
				this.OrderItem[i].Object.transform.localScale = new Vector3(1, 1);
				this.OrderItem[i].SetHPBlinkTween(blink, normal);
            }

			// m_OrderPositionIndex is still all zeros at this point, so the cursor starts under
			// the "Order0" slot.
			Cursor.setRootObject(m_OrderPosition[m_OrderPositionIndex[0]], false, true);

			Cursor.Object.transform.localPosition = Vector3.zero;

			//ターン表示
			m_TurnLabel = control_index.getComponent<UILabel>("TurnLabel");

			m_Touch = control_index.getComponent<cMbUIControlButton>("Touch");

			m_Grid = control_index.getComponent<UIGrid>("Grid");
		}

		//ローダーからコンポーネントを読み込む

		//カーソル
		private cPrefabControllerBattleUIOrderCursor Cursor
		{
			get { return ( m_SoloLoader == null ) ? null : m_SoloLoader.TurnCursor; }
		}

		//行動順
		public cPrefabControllerBattleUIOrderItem[] OrderItem
		{
			get { return ( m_SoloLoader == null ) ? null : m_SoloLoader.TurnOrderItem; }
		}

		//ステータス
		public cPrefabControllerBattleUIStatusItem[] StatusItem
		{
			get { return ( m_SoloLoader == null ) ? null : m_SoloLoader.TurnStatusItem; }
		}

		//ターン数を受け取る
		public void SetTurn(int number )
		{
			m_turn = number;
		}

		/// <summary>
		/// 行動順アイテムとステータスを表示します。
		/// </summary>
		/// <param name="i"></param>
		private void ShowItem( int i )
		{
			OrderItem[ i ].Show( 0 );
			StatusItem[ i ].Show( 0 );
		}

		/// <summary>
		/// 行動順アイテムとステータスを非表示にします。
		/// </summary>
		/// <param name="i"></param>
		private void HideItem( int i )
		{
			OrderItem[ i ].Hide( 0 );
			StatusItem[ i ].Hide( 0 );
		}

		//行動順表示
		public void Setup(int index)
		{
			var panel = Object.GetComponent<UIPanel>();
			m_OrderIndex = index;
            // parentItems is indexed by order value, and itemIndex maps that order back to the
            // item's index in OrderItem.
            cPrefabControllerBattleUIOrderItem[] parentItems = new cPrefabControllerBattleUIOrderItem[cBattleUIUtility.CharaMax];
			int[] itemIndex = new int[cBattleUIUtility.CharaMax];
			int maxNumber = 0;
			for (int i = 0; i < cBattleUIUtility.CharaMax; i++)
			{
				int order = OrderItem[i].Order;
				// Only live items whose order lies in 0..CharaMax-1 are shown and placed; dead or
				// out-of-range items are hidden and deactivated. If two live items share an order,
				// only the later one stays in parentItems.
				if (order >= 0 && order < cBattleUIUtility.CharaMax)
				{
					if( OrderItem[i].Dead == false )
					{
						ShowItem( i );
						parentItems[order] = OrderItem[i];
						CSTransform.SetSafeActive( OrderItem[ i ].Object, true );
						itemIndex[order] = i;
					}
					else
					{
						HideItem( i );
						CSTransform.SetSafeActive( OrderItem[i].Object, false );
					}
				}
				else
				{
					HideItem( i );
					CSTransform.SetSafeActive( OrderItem[i].Object, false );
				}
			}

			// Walks the orders in ascending order and packs the placed items into consecutive
			// slots, skipping gaps. If live items have orders 0, 2 and 3, they land in slots 0, 1
			// and 2, and setOrderCount ends at 3.
			int setOrderCount = 0;
			for (int i = 0; i < cBattleUIUtility.CharaMax; i++)
			{
				if(parentItems[i]!= null )
				{
					int order = parentItems[i].Order;
					// Records, for each item index, the slot the item ended up in.
					m_OrderPositionIndex[itemIndex[i]] = setOrderCount;
					parentItems[i].Object.transform.parent = m_OrderPosition[setOrderCount].transform;
					parentItems[i].Object.transform.localPosition = new Vector3(0, 0, parentItems[i].Object.transform.localPosition.z );
					parentItems[i].Object.transform.localScale = new Vector3(1, 1);
					parentItems[i].setDepth( panel.depth + 10 );

					if (maxNumber < order)
					{
						maxNumber = order;
					}
					// The cursor is shown and moved only when a placed item has the requested
					// order; otherwise it keeps its previous parent and visibility.
					if( order == m_OrderIndex )
					{
						Cursor.Show( 0 );
						Cursor.setRootObject( m_OrderPosition[setOrderCount], false, true );
					}
					setOrderCount++;
				}
			}

			int turnCount = m_turn;
			// The turn is clamped to c_TurnMax and printed with at least two digits, so turn 7
			// shows as "07".
			if (turnCount > Constants.c_TurnMax) turnCount = Constants.c_TurnMax;
			m_TurnLabel.text = string.Format("{0:00}", turnCount);
			// Each row holds as many cells as there are placed items, so they all sit on one row
			// once Exec calls Reposition.
			m_Grid.maxPerLine = setOrderCount;
		}

		//入力更新
		public IEnumerator Exec()
		{
			m_Grid.Reposition();

			// 再生が終わるまで待つ
			while ( true )
			{
				// A release counts only once no tween is playing. Clearing m_Press stops the next
				// Exec from ending at once.
				if ( !this.IsPlaying )
				{
					if( m_Press)
					{
						this.Hide( 0 );
						SoundManager.PlaySE( ePermanentlySE.se003_Cancel, false );
						m_Press = false;
						yield break;
					}
				}
				yield return null;
			}
		}

		/// <summary>
		/// Awake関数です。
		/// </summary>
		public override void Awake()
		{
			ShowInit();
		}

		/// <summary>
		/// Start関数です。
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// Updateです。
		/// </summary>
		public override void Update()
		{
			if( !IsInitialize )
			{
				return;
			}

			if( this.IsPlaying )
			{
				return;
			}

			// m_Press is recomputed on every non-playing frame, so it is true only on a frame
			// where the button reports Release or HoldRelease; while a tween plays it keeps its
			// last value.
			if( (m_Touch.State == eBtnState.Release || m_Touch.State == eBtnState.HoldRelease) )
			{
				m_Press = true;
			}
			else
			{
				m_Press = false;
			}
		}
	}

}
