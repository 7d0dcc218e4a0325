/*
 * Lists the slots of one training course in a scroll view, one cell per slot up to the course's
 * maximum capacity. Each cell is marked as holding a samurai, empty, or locked with the facility
 * level that unlocks it. Create instantiates the panel. CreateItem reads the course's samurai and
 * maximum capacity, instantiates and parents the cells, fills them through SetUpCellItem and lays
 * them out with RepositionItem. SetInfo fills the summary labels, PressItem reports which cell was
 * tapped, and Init detaches and destroys the cells so CreateItem can run again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.UICommon;

namespace Samurai.App
{
	namespace Home
	{
		public class cPrefabControllerHomeUIFacilityTrainingStatus : aPrefabController
		{
			private cMbUIControlIndexer m_Indexer;
			private Samurai.App.Common.eTraining m_Train;//どの修行を
			private int m_MaxCapacity;//いくつまで入るのか
			private List<cSamurai> m_SamuraiList = new List<cSamurai>();//誰が入っているのか
			/// <summary>
			/// Cells in slot order; the index returned by PressItem is a position in this list.
			/// </summary>
			private List<cPrefabControllerHomeUIFacilityTrainingStatusItem> m_CellItem = new List<cPrefabControllerHomeUIFacilityTrainingStatusItem>();

			public cPrefabControllerHomeUIFacilityTrainingStatus( aSceneController parentScene ) : base( parentScene ){}
			
			//リセットしたり
			public void Init()
			{
				//Gridの子になっているアイテムを解放する
				GameObject grid = SearchObjectFromName("Center/StatusItemList/scrollview/Grid");
				// Only cells currently parented to the grid are detached, have their icon released
				// and are destroyed. Both lists are cleared in every case.
				for(int i = 0 ; i < m_CellItem.Count ; i++)
				{
					if(CSTransform.GetParent(m_CellItem[i].Object) == grid)
					{
						grid.GetComponent<UIGrid>().RemoveChild(m_CellItem[i].Object.transform);
						//iconを解放
						m_CellItem[i].releaseIcon();
						m_CellItem[i].Destroy(true);
					}
				}
				m_SamuraiList.Clear();
				m_CellItem.Clear();
			}
			
			public IEnumerator Create()
			{
				
				// リソースマネージャーを取得。
				cResourceManager rm = ParentScene.ResourceManager;
				// プレハブのバンドルをロード。
				cAssetBundle ab = rm.Load( "UI/Home/UIFacilityTrainingStatus");
				// 非同期処理なので完了待ち。
				while ( ab.IsLoading ) yield return null;

				// プレハブからインスタンスを作って、コントローラーと結びつける。
				rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );

				// コピー完了したので、プレハブのバンドルをアンロードして解放。
				ab.Unload( false );
			}
			

			
			public IEnumerator CreateItem(eTraining train)
			{
				//誰が乗ってるのかが知りたい。。。
				cFacilityTraining training = GameManager.ParamManager.Training;
				m_Train = train;
				m_SamuraiList = training.SamuraiListFromCourse(m_Train);
				m_MaxCapacity = training.getMaxCapacity(m_Train);

				// リソースマネージャーを取得。
				cResourceManager rm = ParentScene.ResourceManager;
				// プレハブのバンドルをロード。
				cAssetBundle ab = rm.Load( "UI/Home/UIFacilityTrainingStatusItem" );
				// 非同期処理なので完了待ち。
				while ( ab.IsLoading ) yield return null;

				{
					// プレハブからインスタンスを作って、コントローラーと結びつける。
					for(int i = 0 ; i < m_MaxCapacity ; i++)
					{
						// One cell is created per slot up to the maximum capacity, including slots
						// not yet unlocked.
						cPrefabControllerHomeUIFacilityTrainingStatusItem item = new cPrefabControllerHomeUIFacilityTrainingStatusItem(ParentScene);
						rm.InstantiatePrefabUI( ab.Object, item, eLayer.UI );
						m_CellItem.Add(item);
					}
				}
				// コピー完了したので、プレハブのバンドルをアンロードして解放。
				ab.Unload( false );

				//全部追加したら
				//親子関係を追加
				string strings = "Center/StatusItemList/scrollview";
				GameObject grid = SearchObjectFromName( strings + "/Grid");
				GameObject scrollview = SearchObjectFromName( strings );
				for(int i = 0 ; i < m_CellItem.Count ; i++)
				{
					// For each cell, in this order: set it up against the scroll view, register it
					// as a child controller, then parent it under the grid.
					cListPanelUtility.Initialize( scrollview, m_CellItem[i].Object );
					AddChildPrefabController(m_CellItem[i]);//この瞬間から自分の子になった
					m_CellItem[i].Object.transform.parent = grid.transform;
				}
				
				// The grid orders cells by their sibling index whenever it repositions them.
				grid.GetComponent<UIGrid>().onCustomSort = sortCustom;
				//中身を設定してリポジション
				SetUpCellItem();
				RepositionItem();
			}
			
			public void RepositionItem()
			{
				string strings = "Center/StatusItemList/scrollview";
				UIGrid grid = SearchObjectFromName( strings + "/Grid").GetComponent<UIGrid>();
				UIScrollView sclv = SearchObjectFromName( strings ).GetComponent<UIScrollView>();
				// The grid is laid out before the scroll view is reset, so the reset and the new
				// bounds see the final positions.
				grid.Reposition();
				sclv.ResetPosition();
				sclv.InitScrollBounds(false,true);
			}
			
			//兄弟順をキーにして表示順序を並び替える
			private int nameToKey( int id)
			{
				int seed = 0;
				//その子のIDを引ける
				if(m_CellItem.Count > id)
				{
					// A sibling index below the cell count maps to itself and any other maps to 0.
					// With five cells, siblings 2 and 7 give keys 2 and 0, so the second sorts
					// first.
					seed = id;
				}
				return seed;
			}
			private int sortCustom(Transform a, Transform b)
			{
				int ainum = nameToKey( a.GetSiblingIndex() );
				int binum = nameToKey( b.GetSiblingIndex() );
				// A negative result puts a before b.
				return ( ainum - binum );
			}
			
			
			//SetUpを使って
			//中身を設定しましょう
			public void SetUpCellItem()
			{
				cFacilityTraining training = GameManager.ParamManager.Training;
				// The samurai list is read again so the cells reflect the course's current
				// members.
				m_SamuraiList = training.SamuraiListFromCourse(m_Train);
				
				// With maximum capacity 5, current capacity 3 and one samurai, cell 0 holds the
				// samurai, cells 1 and 2 are empty, and cells 3 and 4 are locked.
				for(int i = 0 ; i < m_CellItem.Count ; i++)
				{
					//対象者がいるか いないか
					if(i < m_SamuraiList.Count)
					{
						// -1 is passed as the unlock level for cells that are not locked.
						m_CellItem[i].SetUp(eHomeTrainingStatusMode.Contain, m_SamuraiList[i],-1);
					}
					else
					{
						if( i < training.getCapacity(m_Train))
						{
							//ここまではあくスロット
							m_CellItem[i].SetUp(eHomeTrainingStatusMode.Empty, null,-1);
						}
						else
						{
							//ロックされている場合
							int nlv = training.Level;
							int nlvnum = 0;
							while(i < m_CellItem.Count)
							{
								// Starting from the facility's level, each call gives the next
								// unlocking level and how many slots it opens. That many following
								// cells are marked locked with that level, and this repeats until
								// the cells run out.
								training.NextUnLockLvAndNum( m_Train, nlv, out nlv, out nlvnum);
								for(int j = 0 ; j < nlvnum ; j++)
								{
									m_CellItem[i].SetUp(eHomeTrainingStatusMode.Lock, null, nlv);
									i++;
								}
							}
						}
					}
				}
			}
			
			public void SetInfo()
			{
				// Relies on m_Train and m_SamuraiList set by CreateItem or SetUpCellItem, and on
				// m_Indexer from Awake.
				cFacilityTraining training = GameManager.ParamManager.Training;
				
				//訓練可能人数
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "bunbo",( UILabel text )=>
				{
					text.text = string.Format(Text.Get("HomeTrainingCountBunbo"), training.getCapacity(m_Train));
				});
				
				//参加者人数
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "bunsi",( UILabel text )=>
				{
					text.text = string.Format(Text.Get("HomeTrainingCountBunsi"), m_SamuraiList.Count);
				});
				
				//消費ゴールド
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "money",( UILabel text )=>
				{
					text.text = string.Format(Text.Get("HomeTrainingCost"), training.getBaseCost(m_Train));
				});
				
				//所要時間
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "time",( UILabel text )=>
				{
					text.text = string.Format(Text.Get("HomeTrainingTimenum1"), training.getTime(m_Train));
				});
			}
			//ボタンが押された
			public int PressItem()
			{
				// Returns the first cell that reports a press, or -1 if none does.
				int ret = -1;
                for(int i = 0 ; i < m_CellItem.Count ; i++)
                {
                    //ボタンが押されていたらが返事を返す
                    if(m_CellItem[i].PressButton())
                    {
						ret = i;
                        break;
                    }
                }
				
				return ret;
			}
			
			public eHomeTrainingStatusMode GetCellItemMode( int index )
			{
				// The index must be a valid cell position, so check PressItem's result against -1
				// before passing it here.
				return m_CellItem[index].Mode;
			}
			
			public cSamurai GetCellSamurai( int index )
			{
				return m_CellItem[index].Samurai;
			}
			
			//AwakeでDefault初期化したい      
			public override void Awake()
			{
				m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
				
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
			}

		}

		
	} // namespace Home
} // namespace Samurai.App
