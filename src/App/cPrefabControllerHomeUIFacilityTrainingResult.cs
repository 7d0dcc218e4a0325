/*
 * Shows training results as pages of up to ten per-samurai result items, moved forward with a Next
 * button. Create instantiates this panel, CreateListObject builds one item controller per samurai
 * and gives it its samurai, SetOldExp then hands each item its pre-training experience, and
 * Execute drives a phase loop. Execute runs the handler for the current phase; PhaseShow swaps the
 * grid contents and starts the item animations, then waits in None until Update sees the button
 * released and switches to Next. PhaseNext either moves to the next page or ends the loop, after
 * which all items are destroyed and the panel is hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App
{
	namespace Home
	{
		public class cPrefabControllerHomeUIFacilityTrainingResult : aPrefabController
		{
			/// <summary>
			/// Page size. With 23 results the pages hold items 0-9, 10-19 and 20-22.
			/// </summary>
			private const int MAXITEM = 10;

			private cMbUIControlIndexer m_Indexer;

			/// <summary>
			/// Awake sets this to Init. None means the panel is waiting for the player, and
			/// Execute's loop ends on Exit.
			/// </summary>
			private ePhase m_Phase;

			private enum ePhase
			{
				None,
				Init,
				Show,
				Next,
				Exit
			}

			private UIGrid m_Grid;
			private cMbUIControlButton m_BtnNext;
			private GameObject m_BtnNextObj;
			
			/// <summary>
			/// m_ListObj owns every result item in input order, while m_GridObj holds only the
			/// items parented to the grid for the current page.
			/// </summary>
			private ArrayList m_ListObj = new ArrayList();
			private ArrayList m_GridObj = new ArrayList();
			/// <summary>
			/// Board1 and Board2 are shown together when there are more than five results;
			/// otherwise Board3 is shown alone.
			/// </summary>
			private GameObject[] m_Board = new GameObject[3];

			/// <summary>
			/// m_index is the list position of the first item on the current page, and m_count is
			/// the result count taken in CreateListObject.
			/// </summary>
			private int m_index;
			private int m_count;

			public cPrefabControllerHomeUIFacilityTrainingResult( aSceneController parentScene ) : base( parentScene ){}

			public override void Awake()
			{
				m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
				m_BtnNext = m_Indexer.getUIController<cMbUIControlButton>("BtNext");
				m_BtnNextObj = m_Indexer.getGameObject("BtNext");
				m_Board[0] = m_Indexer.getGameObject("Board1");
				m_Board[1] = m_Indexer.getGameObject("Board2");
				m_Board[2] = m_Indexer.getGameObject("Board3");

				CSTransform.SetSafeActive( m_BtnNextObj, false );

				m_Phase = ePhase.Init;

				ShowInit();
			}

			public override void Start()
			{
				InitializeEnd();
			}

			public override void Update()
			{
				// まだ初期化中。
				if ( !IsInitialize )
					return;
							
				// まだ遷移中。
				if ( IsPlaying )
					return;
					
				CheckButton();
			}

			private void CheckButton()
			{
				// The Next button object stays inactive until the first page has been shown, so no
				// press is read before then.
				if( m_BtnNextObj.activeInHierarchy == false )
				{
					return;
				}
				
				//ユーザー操作を受けていいところでのみボタンの状態をチェックする
				if( m_Phase != ePhase.None )
				{
					return;
				}
				
				//ボタンチェック
				if( m_BtnNext.State == eBtnState.Release )
				{
					//次へ
					m_Phase = ePhase.Next;
				}
			}
			
			/// <summary>
			/// プレハブを読み込んでインスタンスを作る。
			/// </summary>
			public IEnumerator Create()
			{
				// リソースマネージャーを取得。
				cResourceManager rm = ParentScene.ResourceManager;
				// プレハブのバンドルをロード。
				cAssetBundle ab = rm.Load( "UI/Home/UIFacilityTrainingResult" );
				// 非同期処理なので完了待ち。
				while ( ab.IsLoading ) yield return null;

				// プレハブからインスタンスを作って、コントローラーと結びつける。
				rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );

				// コピー完了したので、プレハブのバンドルをアンロードして解放。
				ab.Unload( false );
			}
			
			public IEnumerator CreateListObject(List<cSamurai> list)
			{
				// リソースマネージャーを取得。
				cResourceManager rm = ParentScene.ResourceManager;
				cAssetBundle ab		= null;
				
				{
					// m_count is set from the input list even when the bundle fails to load and no
					// items are created.
					m_count = list.Count;
					ab = rm.Load( "UI/Home/UIFacilityTrainingResultItem" );
					if ( ab != null )
					{
						// 非同期処理なので完了待ち。
						while ( ab.IsLoading ) yield return null;
						for( int i = 0 ; i < m_count ; i++)
						{
							cSamurai sam = list[i];
							
							cPrefabControllerHomeUIFacilityTrainingResultItem item = new cPrefabControllerHomeUIFacilityTrainingResultItem(ParentScene);
							// プレハブからインスタンスを作って、コントローラーと結びつける。
							rm.InstantiatePrefabUI( ab.Object, item, eLayer.UI );
							// Items keep input order, and SetOldExp relies on that order to pair
							// them with experience values.
							m_ListObj.Add( item );
							item.SetData(sam);
						}
						//最後にリソースを開放
						ab.Unload( false );
					}
				}
			}
			
			/// <summary>
			/// Pairs values with items by position, so oldexp must have at least as many entries as
			/// there are items. This must run after CreateListObject, because each item reads its
			/// samurai's current experience from the data given there.
			/// </summary>
			public void SetOldExp(List<int> oldexp)
			{
				int i = 0;
				foreach( cPrefabControllerHomeUIFacilityTrainingResultItem item in m_ListObj )
				{
					item.SetOldExp(oldexp[i++]);
				}
			}
			
			private void ReleaseListObject()
			{
				//一つ一つの要素を開放しに行く
				foreach( cPrefabControllerHomeUIFacilityTrainingResultItem item in m_ListObj )
				{
					item.Destroy(true);
				}
			
				m_ListObj.Clear();
			}
			
			private void AddItem()
			{
				// Counts the items left from m_index. If more than ten remain, ten go to Grid1;
				// otherwise all remaining go to Grid2. With 23 items, index 0 leaves 23 and Grid1
				// gets 10, and index 20 leaves 3 and Grid2 gets 3. Exactly 10 remaining also goes
				// to Grid2.
				int add = m_ListObj.Count - m_index;
				if( add > MAXITEM )
				{
					m_Grid = m_Indexer.getComponent<UIGrid>("Grid1");
					add = MAXITEM;
				}
				else
				{
					m_Grid = m_Indexer.getComponent<UIGrid>("Grid2");
				}
				
				for( int i = m_index; i < ( m_index + add ); i++ ){
					cPrefabControllerHomeUIFacilityTrainingResultItem item = (cPrefabControllerHomeUIFacilityTrainingResultItem)m_ListObj[i];

					m_Grid.AddChild(item.Object.transform);
					m_GridObj.Add(m_ListObj[i]);
				}
			}
			
			private void RemoveItem( )
			{
				// On the first page nothing has been added to a grid yet, so there is nothing to
				// detach.
				if( m_Grid == null )
				{
					return;
				}
				
				foreach( cPrefabControllerHomeUIFacilityTrainingResultItem item in m_GridObj )
				{
					if( m_Grid != null )
					{
						m_Grid.RemoveChild(item.Object.transform);
					}
				}
				m_GridObj.Clear();
				// Cleared so that the next AddItem can pick whichever grid fits the remaining
				// count.
				m_Grid = null;
			}

			public IEnumerator Execute()
			{
				Show(0);

				while (m_Phase != ePhase.Exit) {
					// In the None phase no case matches, so the loop only yields a frame while
					// Update watches the button.
					switch ( m_Phase ) {
						case ePhase.Init:
							yield return cGameManager.StartCoroutine( PhaseInit() );
							break;

						case ePhase.Show:
							yield return cGameManager.StartCoroutine( PhaseShow() );
							break;
						
						case ePhase.Next:
							yield return cGameManager.StartCoroutine( PhaseNext() );
							break;
					}
					yield return null;
				}
				
				//巻数リストを開放し終わったら自身を消す
				ReleaseListObject();
				Hide(0);
				
				yield return null;
			}
			
			private IEnumerator PhaseInit()
			{
				m_index = 0;
				m_Phase = ePhase.Show;

				yield return null;
			}

			private IEnumerator PhaseShow()
			{
				// The previous page is detached before the next one is attached. The yield that
				// follows gives one frame before the boards and items are shown.
				RemoveItem();
				AddItem();
				yield return null;
				
				//5以下ならBoard3
				if(m_ListObj.Count > 5)
				{
					CSTransform.SetSafeActive( m_Board[0], true );
					CSTransform.SetSafeActive( m_Board[1], true );
					CSTransform.SetSafeActive( m_Board[2], false );
				}
				else
				{
					CSTransform.SetSafeActive( m_Board[0], false );
					CSTransform.SetSafeActive( m_Board[1], false );
					CSTransform.SetSafeActive( m_Board[2], true );
				}
				
				CSTransform.SetSafeActive( m_BtnNextObj, true );
				
				foreach( cPrefabControllerHomeUIFacilityTrainingResultItem itm in m_GridObj )
				{
					itm.Show(0);
					itm.StartAnim();
				}
				
				// None hands control to CheckButton, which is the only code that moves out of this
				// phase.
				m_Phase = ePhase.None;
			}
			
			private IEnumerator PhaseNext()
			{
				// With 23 items the index goes 0, 10, 20 and then 30, which reaches the count and
				// ends the loop; any smaller index shows the next page.
				m_index += MAXITEM;
				
				//全件表示し終わったら終了
				if(m_index >= m_count )
				{
					m_Phase = ePhase.Exit;
					yield break;
				}
				
				//残りがあればphaseをshow
				m_Phase = ePhase.Show;

				yield return null;
			}
		}

	} // namespace Home
} // namespace Samurai.App
