/*
 * Shows the bonus items that training produced, one row per non-null bonus, in a grid until the
 * exit button is released. Create instantiates the panel. CreateListObject builds a row controller
 * for each bonus and passes it the bonus, its samurai and its training course, all taken from the
 * same position in three parallel lists. Execute shows the panel and, while waiting for the
 * button, parents every row to the grid and shows the rows once on the first pass. After the
 * button is released it detaches and destroys the rows and hides the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App
{
	namespace Home
	{
		public class cPrefabControllerHomeUIFacilityTrainingResultGetBonus : aPrefabController
		{
			private cMbUIControlIndexer m_Indexer;
			private cMbUIControlButton m_ButtonExit;
			private UIGrid m_Grid;
			
			/// <summary>
			/// Stays Init until Execute has shown the rows once, then becomes None.
			/// </summary>
			private ePhase m_Phase;
			
			private enum ePhase
			{
				None,
				Init
			}
			
			/// <summary>
			/// Row controllers owned by this panel; ReleaseListObject detaches and destroys them.
			/// </summary>
			private ArrayList m_ListObj = new ArrayList();

			public cPrefabControllerHomeUIFacilityTrainingResultGetBonus( aSceneController parentScene ) : base( parentScene ){}

			public override void Awake()
			{
				m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
				m_ButtonExit = m_Indexer.getUIController<cMbUIControlButton>("BtNext");
				
				m_Grid = m_Indexer.getComponent<UIGrid>("Grid");
				
				ShowInit();
			}

			public override void Start()
			{
				InitializeEnd();
			}

			/// <summary>
			/// Update only waits for initialisation, because Execute polls the exit button itself.
			/// </summary>
			public override void Update()
			{
				// まだ初期化中。
				if ( !IsInitialize )
					return;
							
				// まだ遷移中。
				if ( IsPlaying )
					return;
			}

			/// <summary>
			/// プレハブを読み込んでインスタンスを作る。
			/// </summary>
			public IEnumerator Create()
			{
				// リソースマネージャーを取得。
				cResourceManager rm = ParentScene.ResourceManager;
				// プレハブのバンドルをロード。
				cAssetBundle ab = rm.Load( "UI/Home/UIFacilityTrainingResultGetBonus" );
				// 非同期処理なので完了待ち。
				while ( ab.IsLoading ) yield return null;

				// プレハブからインスタンスを作って、コントローラーと結びつける。
				rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );

				// コピー完了したので、プレハブのバンドルをアンロードして解放。
				ab.Unload( false );
			}
			
			public IEnumerator CreateListObject(List<cItem> list, List<cSamurai> listsam, List<eTraining> training)
			{
				// リソースマネージャーを取得。
				cResourceManager rm = ParentScene.ResourceManager;
				cAssetBundle ab		= null;
				
				{
					// The count comes from the bonus list, so listsam and training must be at
					// least as long. Positions with a null bonus are skipped, but the other two
					// lists are still read at that index.
					int count = list.Count;
					ab = rm.Load( "UI/Home/UIFacilityTrainingResultGetBonusItem" );
					if ( ab != null )
					{
						// 非同期処理なので完了待ち。
						while ( ab.IsLoading ) yield return null;
						for( int i = 0 ; i < count ; i++)
						{
							cItem bonu = list[i];
							cSamurai sam = listsam[i];
							eTraining train = training[i];
							
							if( bonu == null )
							{
								continue;
							}
							
							cPrefabControllerHomeUIFacilityTrainingResultGetBonusItem item = new cPrefabControllerHomeUIFacilityTrainingResultGetBonusItem(ParentScene);
							// プレハブからインスタンスを作って、コントローラーと結びつける。
							rm.InstantiatePrefabUI( ab.Object, item, eLayer.UI );
							m_ListObj.Add( item );
							item.setData(bonu, sam, train);
						}
						//最後にリソースを開放
						ab.Unload( false );
					}
				}
			}
			
			private void ReleaseListObject()
			{
				//一つ一つの要素を開放しに行く
				foreach( cPrefabControllerHomeUIFacilityTrainingResultGetBonusItem item in m_ListObj )
				{
					// The grid comes from Awake and may be absent, in which case the rows are only
					// destroyed.
					if( m_Grid != null )
					{
						m_Grid.RemoveChild(item.Object.transform);
					}
					item.Destroy(true);
				}
			
				m_ListObj.Clear();
			}

			public IEnumerator Execute()
			{
				//最初にデフォルト値に設定しよう。
				m_Phase = ePhase.Init;
				
				Show(0);
				
				// The button state is checked only at the top of each pass, and each pass yields
				// three or four frames.
				while (m_ButtonExit.State != eBtnState.Release) {
					yield return null;
					
					foreach( cPrefabControllerHomeUIFacilityTrainingResultGetBonusItem itm in m_ListObj )
					{
						if( m_Grid != null )
						{
							// While the button is not released, every pass parents the rows to the
							// grid again.
							m_Grid.AddChild(itm.Object.transform);
						}
					}
					yield return null;
					// The rows are shown only on the first pass.
					if( m_Phase == ePhase.Init )
					{
						foreach( cPrefabControllerHomeUIFacilityTrainingResultGetBonusItem itm in m_ListObj )
						{
							itm.Show(0);
						}
						yield return null;
						m_Phase = ePhase.None;
					}
					yield return null;
				}
				
				//巻数リストを開放し終わったら自身を消す
				ReleaseListObject();
				// The rows are released before the panel is hidden.
				Hide(0);
				
				yield return null;
			}
		}
	} // namespace Home
} // namespace Samurai.App
