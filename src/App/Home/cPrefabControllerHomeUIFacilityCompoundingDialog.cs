/*
 * Runs the pharmacy compounding dialog: it shows one craftable item, its materials with owned and
 * needed counts, cost, money and remaining make count, and it gates the exec button. Create loads
 * three bundles in turn: the dialog, one item icon prefab built six times (left, right and four
 * material icons), and a stage panel template kept inactive for cloning. SetUp(slot) must run
 * after Awake, because Awake fetches the indexer and pharmacy data that every fill step reads. The
 * mode methods toggle named groups, while PressItem or PressMaterials choose m_StageInfoItem,
 * whose drop quests CreateStagePanel lists and ClearStagePanel frees. Update latches button
 * presses for the one-shot Press methods and polls the stage panels for a chosen quest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.UICommon;
using Samurai.App.Common;
using Samurai.App.Home;
/// <summary>
/// 調合ダイアログ
/// モード1 : 役立つアイテムの情報   純粋に情報を見る    何も押させない
/// モード3 : 調合する情報    調合する情報を見る   調合する     調合出来ない(ボタンない)
/// モード2 : 調合アイテムの情報   調合アイテムの情報を見る  素材のアイテムを押せば素材アイテム情報に移行   ステージ出現情報を押せば出現ステージを見れる(ボタン有)
/// </summary>
namespace Samurai.App.Home
{	
	public class cPrefabControllerHomeUIFacilityCompoundingDialog
			: aPrefabController
	{
		/// <summary>
		/// Number of material slots; the indexer names "Material1" to "Material4", "Count1" to
		/// "Count4" and "mThumb1" to "mThumb4" match it, and the material arrays are sized from it.
		/// </summary>
		private const int MATERIALS_MAX = 4;
		/// <summary>
		/// Local Y that RepositionMaterials gives to both the Composition and MaterialInfo objects.
		/// </summary>
		private const float FIRSTPOSITION_Y1 = 0.0f;
		private const float FIRSTPOSITION_Y2 = 0.0f;
		/// <summary>
		/// Shown as the denominator beside the owned count via the "CommonDenominator" text format.
		/// </summary>
		private const int ITEM_MAX = 999;
		private cMbUIControlIndexer			m_Indexer;
		private GameObject					m_ExecButtonObj;
		private	cMbUIControlButton			m_ExecButton;
		private	bool						m_pressExec;
		private	cMbUIControlButton			m_CloseButton;
		private	bool						m_pressClose;
		private	cMbUIControlButton			m_BackButton;
		private	bool						m_pressBack;
		private cMbUIInOutAnimationTween	m_WindowAnim;
		
		private cFacilityPharmacy			m_Pharmacy;
		private	cItem						m_Item;
		/// <summary>
		/// Filled by SetMaterials for the first materialCount slots; ShowUpdate reads these
		/// entries, so SetUp must have run first.
		/// </summary>
		private	cItem[]						m_Materials = new cItem[MATERIALS_MAX];
		/// <summary>
		/// Item whose drop quests CreateStagePanel lists; set by PressItem or PressMaterials and
		/// cleared by CompositeMode.
		/// </summary>
		private cItem						m_StageInfoItem;
		/// <summary>
		/// Index of the selected material icon, or -1 when no material is selected; PressMaterials
		/// sets it and CompositeMode resets it.
		/// </summary>
		private	int							m_StageInfoSlot = -1;
		/// <summary>
		/// 0 means no stage panel has been chosen; PressStagePanel sets it and isGotoQuest tests
		/// it.
		/// </summary>
		private int 						m_questID	= 0;
		private int 						m_stageQuestID	= 0;
		/// <summary>
		/// Both large icons show m_Item; the right one is drawn at 0.8 scale and is the one
		/// PressItem polls.
		/// </summary>
		private cPrefabControllerHomeUIFacilityPharmacyItemIcon	m_ItemThumb_L;
		private cPrefabControllerHomeUIFacilityPharmacyItemIcon	m_ItemThumb_R;
		private cPrefabControllerHomeUIFacilityPharmacyItemIcon[]	m_MaterialThumb = new cPrefabControllerHomeUIFacilityPharmacyItemIcon[MATERIALS_MAX];
		
		/// <summary>
		/// Panel controllers built by CreateStagePanel; ClearStagePanel destroys those still
		/// parented to the grid and empties the list.
		/// </summary>
		private ArrayList					m_StagePanel;
		/// <summary>
		/// Inactive template instance from Create; each stage panel in CreateStagePanel is
		/// instantiated from it.
		/// </summary>
		private GameObject					stagePanel;
		// ------------------------------------------------------------------------
		public cPrefabControllerHomeUIFacilityCompoundingDialog( aSceneController parentScene )
				: base( parentScene )
		{
		}
		
		// 次のオブジェクトを生成する
		public System.Collections.IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIFacilityCompoundingDialog", false);
			// ロードが終わるまでここで待つ
			while (ab.IsLoading)
			{
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);
			// アイテムアイコンの生成
			ab = rm.Load("UI/Home/UIFacilityPharmacyItemIcon", false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			// One loaded icon object serves all six icons, so every instantiation happens before
			// the bundle is unloaded.
			m_ItemThumb_L = new cPrefabControllerHomeUIFacilityPharmacyItemIcon(ParentScene);
			rm.InstantiatePrefabUI(ab.Object, m_ItemThumb_L, eLayer.UI, string.Empty);
			m_ItemThumb_R = new cPrefabControllerHomeUIFacilityPharmacyItemIcon(ParentScene);
			rm.InstantiatePrefabUI(ab.Object, m_ItemThumb_R, eLayer.UI, string.Empty);
			for ( int i = 0; i < m_MaterialThumb.Length; i++ )
			{
				m_MaterialThumb[i] = new cPrefabControllerHomeUIFacilityPharmacyItemIcon(ParentScene);
				rm.InstantiatePrefabUI(ab.Object, m_MaterialThumb[i], eLayer.UI, string.Empty);
			}
			ab.Unload(false);
			
			
			// ステージパネル
			ab			= rm.Load("UI/Home/UIFacilityPharmacyStagePanel", false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			// Built with a plain Object.Instantiate instead of InstantiatePrefabUI and then
			// deactivated, so it serves only as a template for the stage panels.
			stagePanel	= (GameObject)UnityEngine.Object.Instantiate(ab.Object);
			CSTransform.SetSafeActive(stagePanel, false);
			ab.Unload(false);
		}
		
		public void SetUp(int slot)
		{
			// slot is zero-based, so slot 0 gives the mobile item with ID 1.
			cItem item = new cItem(eItemCategory.Mobile, (uint)(slot+1));
			m_Item = item;
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Name_L", delegate(UILabel text)
			{
				text.text = m_Item.Name;
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Name_R", delegate(UILabel text)
			{
				text.text = m_Item.Name;
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Info_L", delegate(UILabel text)
			{
				text.text = m_Item.Flavor;
			} );
			
			// A discount of 0 hides the "Discount" badge; any other value shows it, and
			// DiscountNum shows the value fetched again inside the delegate.
			int discount = m_Pharmacy.getDiscount((eMobileItem)(int)m_Item.ID);
			if(discount == 0)
			{
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Discount"), false);
			}else{
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Discount"), true);
				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "DiscountNum", delegate(UILabel text)
				{
					text.text = m_Pharmacy.getDiscount((eMobileItem)(int)m_Item.ID).ToString();
				} );
			}
			
			// SetMaterials fills m_Materials and the count labels before the remaining labels, the
			// exec button state and the thumbnails are set.
			SetMaterials();
			
			//所持数
			SetPossessionNum();
			
			// 所持金字表記
			SetMoney();
			
			//残り作成回数設定
			SetRestCount();
			
			//値段設定
			SetPrice();
			
			EnableExecButton();
			
			// アイテムアイコン
			SetThumbnails();
		}
		
		// 素材の数を設定する
		public void SetMaterials()
		{
			// composit gives the item ID and required count for each material index;
			// getMaterialsNum gives how many indices are used.
			cCompositeMaterials composit = m_Pharmacy.getMaterials((eMobileItem)(int)m_Item.ID);
			int materialCount = m_Pharmacy.getMaterialsNum((eMobileItem)(int)m_Item.ID);

			// materialCount is assumed to be at most MATERIALS_MAX; a larger value would overrun
			// m_Materials.
			for ( int i = 0; i < materialCount; i++ )
			{
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Material"+(i+1)), true);
				cItem item = new cItem(eItemCategory.Material, (uint)(int)composit.getItem(i));
				m_Materials[i] = item;
				int need = composit.getCount(i);
				
				// The player's stock is looked up by material ID; when the list has no entry, the
				// owned count is 0.
				cItem itemArray = GameManager.ParamManager.Player.ItemList.find((eMaterialItem)(int)m_Materials[i].ID);
				
				int itemNum = 0;
				if ( itemArray != null )
				{
					itemNum = itemArray.Count;
				}
				string formathome = "HomePharmacyComposeItemCountNum";
				// The pink format marks a shortfall, e.g. owning 2 of a material that needs 3.
				if( itemNum < need)
				{
					formathome = "HomePharmacyComposeItemCountNumPink";
				}
				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Count"+(i+1), delegate(UILabel text)
				{
					text.text = string.Format(Text.Get(formathome), itemNum, need);
				} );
			}
			// Slots past materialCount are hidden, so a recipe with two materials shows only
			// Material1 and Material2.
			for ( int i = materialCount; i < MATERIALS_MAX; i++ )
			{
				CSTransform.SetSafeActive(m_Indexer.getGameObject("Material"+(i+1)), false);
			}
			
			// アイテム使用回数による横線の長さ
			cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "HorizontalLine", delegate(UISprite spr)
			{
				// The line spans the used slots: 1 material gives width 6, 4 materials give 6 + 3
				// × 100 = 306.
				spr.width = 6+((materialCount-1)*100);
			} );
		}
		
		// 素材の配置を整える
		public void RepositionMaterials()
		{
			// Restores the initial compound layout: the grid and stars are repositioned, both Y
			// positions are reset, the material row and compound-only group are shown, the info
			// panel is hidden and every material icon is highlighted.
			UIGrid grid =m_Indexer.getComponent<UIGrid>("MaterialsGrid");
			grid.Reposition();
			
			RepositionMaterialsStar();
			
			//所持
			CSTransform.SetLocalY(m_Indexer.getGameObject("Composition").transform, FIRSTPOSITION_Y1);	// comp
			
			CSTransform.SetSafeActive(m_Indexer.getGameObject("OnlyCompositeMode"), true);
			CSTransform.SetSafeActive(m_Indexer.getGameObject("Materials"), true);
			
			GameObject info = m_Indexer.getGameObject("MaterialInfo");
			CSTransform.SetLocalY(info.transform, FIRSTPOSITION_Y1);
			CSTransform.SetSafeActive(info, false);
			
			int materialCount = m_Pharmacy.getMaterialsNum((eMobileItem)(int)m_Item.ID);
			for (int i = 0; i < materialCount; i++)
			{
				m_MaterialThumb[i].SetHighLight(true);
			}
		}
		
		public void RepositionMaterialsStar()
		{
			m_ItemThumb_L.RepositionStar();
			m_ItemThumb_R.RepositionStar();
			// Counts materials as the slots with a non-zero item ID across all four slots, instead
			// of calling getMaterialsNum.
			int materialCount = 0;
			cCompositeMaterials composit = m_Pharmacy.getMaterials((eMobileItem)(int)m_Item.ID);
			for (int i = 0; i < MATERIALS_MAX; i++)
			{
				if ( composit.getItem(i) != 0 )
				{
					materialCount++;
				}
			}
			for (int i = 0; i < materialCount; i++)
			{
				m_MaterialThumb[i].RepositionStar();
			}
		}
	
		// サムネイルを設定する
		public void SetThumb(cPrefabControllerHomeUIFacilityPharmacyItemIcon thumb_prefab, cItem item, string place, float scale=1.0f)
		{
			// Sets up the icon, registers it as a child controller, moves it under the named
			// anchor at local origin, and changes its scale only when scale is not 1.
			thumb_prefab.SetUp(item);
			GameObject grid = m_Indexer.getGameObject(place);
			AddChildPrefabController( thumb_prefab );
			thumb_prefab.Object.transform.parent = grid.transform;
			thumb_prefab.Object.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
			if ( scale != 1.0f )
			{
				thumb_prefab.Object.transform.localScale = new Vector3(scale,scale,1.0f);
			}
		}
		
		// サムネイルを設定する
		public void SetThumbnails()
		{
			// 選択中アイテム
			SetThumb(m_ItemThumb_L, m_Item, "ItemThumb_L", 1.0f);
			// 役立つアイテム
			SetThumb(m_ItemThumb_R, m_Item, "ItemThumb_R", 0.8f);
			
			// 素材アイテム
			cCompositeMaterials composit = m_Pharmacy.getMaterials((eMobileItem)(int)m_Item.ID);
			// Material icons are filled in slot order, so mThumb(i+1) shows the material from
			// composit index i.
			int materialCount = m_Pharmacy.getMaterialsNum((eMobileItem)(int)m_Item.ID);
			for ( int i = 0; i < materialCount; i++ )
			{
				cItem item = new cItem(eItemCategory.Material, (uint)(int)composit.getItem(i));
				SetThumb(m_MaterialThumb[i], item, "mThumb"+(i+1), 0.8f);
			}
		}
		
		// 表示の更新
		public void ShowUpdate()
		{
			// Refreshes counts, money, price and button state without rebuilding thumbnails or the
			// discount badge; it relies on m_Materials from an earlier SetMaterials.
			int materials_num = 0;
			cCompositeMaterials composit = m_Pharmacy.getMaterials((eMobileItem)(int)m_Item.ID);
			for (int i = 0; i < MATERIALS_MAX; i++)
			{
				if ( composit.getItem(i) != 0 )
				{
					materials_num++;
				}
			}
			for (int i = 0; i < materials_num; i++)
			{
				int need = composit.getCount(i);
				
				cItem itemArray = GameManager.ParamManager.Player.ItemList.find((eMaterialItem)(int)m_Materials[i].ID);
				
				int itemNum = 0;
				if ( itemArray != null )
				{
					itemNum = itemArray.Count;
				}
				string formathome = "HomePharmacyComposeItemCountNum";
				if( itemNum < need)
				{
					formathome = "HomePharmacyComposeItemCountNumPink";
				}
				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Count"+(i+1), delegate(UILabel text)
				{
					text.text = string.Format(Text.Get(formathome), itemNum, need);
				} );
			}
			
			//所持数
			SetPossessionNum();
			
			// 所持金字表記
			SetMoney();
			
			//残り作成回数設定
			SetRestCount();
			
			//値段設定
			SetPrice();
			
			EnableExecButton();
		}
		
		//所持アイテムとマックスアイテム数設定
		public void SetPossessionNum()
		{
			// Uses the mobile item's ID; when the player owns none, 0 is shown on both Num_L and
			// Num_R.
			cItem itemArray = GameManager.ParamManager.Player.ItemList.find(m_Item.MobileItem.ID);
			
			int itemNum = 0;
			if ( itemArray != null )
			{
				itemNum = itemArray.Count;
			}
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Num_L", delegate(UILabel text)
			{
				text.text = itemNum.ToString();
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "NumMax_L", delegate(UILabel text)
			{
				text.text = string.Format(Text.Get("CommonDenominator"), ITEM_MAX);
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Num_R", delegate(UILabel text)
			{
				text.text = itemNum.ToString();
			} );
		}
		
		//所持金設定
		public void SetMoney()
		{
			int money = GameManager.ParamManager.Player.Money;
			
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Money", delegate(UILabel text)
			{
				text.text = money.ToString();
			} );
		}
		
		//値段設定
		public void SetPrice()
		{
			// Cost is shown pink when it exceeds the player's money, e.g. cost 500 with 300 money;
			// it is shown plain when money equals cost.
			int money = GameManager.ParamManager.Player.Money;
			int cost = m_Pharmacy.getCost((eMobileItem)(int)m_Item.ID);
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Cost", delegate(UILabel text)
			{
				if(cost > money)
				{
					text.text = string.Format(Text.Get("HomePharmacyNumPink"),cost);
				}else{
					text.text = cost.ToString();
				}
			} );
		}

		public void SetRestCount()
		{
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "ComposeCount", delegate(UILabel text)
			{
				text.text = m_Pharmacy.MakeCount.ToString();
			} );
		}
		
		public void EnableExecButton()
		{
			// The exec button is enabled only when money is at least the cost, composit.check()
			// passes and MakeCount is above 0; any failing condition disables it.
			int money = GameManager.ParamManager.Player.Money;
			int cost = m_Pharmacy.getCost(m_Item.MobileItem.ID);
			cCompositeMaterials composit = m_Pharmacy.getMaterials(m_Item.MobileItem.ID);
			
			bool l_btnEna = true;
			if((money < cost ) || (composit.check() == false)
					|| (m_Pharmacy.MakeCount <= 0))
			{
				l_btnEna = false;
			}
			if(m_ExecButton != null)
			{
				if(l_btnEna == true)
				{
					m_ExecButton.Mode = eBtnInputMode.Enable;
				}else{
					m_ExecButton.Mode = eBtnInputMode.Disable;
				}
			}
		}
		
		/// <summary>
		/// Information-only view: the material row and exec button are hidden and the info panel is
		/// shown.
		/// </summary>
		public void ItemInfoMode()
		{
			CSTransform.SetSafeActive(m_Indexer.getGameObject("Materials"), false);
			CSTransform.SetSafeActive(m_Indexer.getGameObject("OnlyCompositeMode"), true);
			CSTransform.SetSafeActive(m_Indexer.getGameObject("MaterialInfo"), true);
			CSTransform.SetSafeActive(m_Indexer.getGameObject("NoGetPlace"), false);
			
			CSTransform.SetSafeActive(m_ExecButtonObj, false);
		}
		
		/// <summary>
		/// Highlights only the selected material and shows its name in Name_R; with no selection
		/// (-1), every icon is unhighlighted and Name_R is left as it was.
		/// </summary>
		public void MaterialInfoMode()
		{
			CSTransform.SetSafeActive(m_Indexer.getGameObject("OnlyCompositeMode"), false);
			CSTransform.SetSafeActive(m_Indexer.getGameObject("MaterialInfo"), true);
			CSTransform.SetSafeActive(m_Indexer.getGameObject("Materials"), true);
			CSTransform.SetSafeActive(m_Indexer.getGameObject("NoGetPlace"), false);

			CSTransform.SetSafeActive(m_ExecButtonObj, false);
			
			// 素材アイテム
			int materialCount = m_Pharmacy.getMaterialsNum((eMobileItem)(int)m_Item.ID);
			for (int i = 0; i < materialCount; i++)
			{
				if ( i == m_StageInfoSlot && m_StageInfoSlot != -1 )
				{
					m_MaterialThumb[i].SetHighLight(true);
				}else{
					m_MaterialThumb[i].SetHighLight(false);
				}
			}
			if ( m_StageInfoSlot != -1 )
			{
				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Name_R", delegate(UILabel text)
				{
					text.text = m_MaterialThumb[m_StageInfoSlot].GetItem.Name;
				} );
			}
		}
		
		/// <summary>
		/// Returns to compound view: the selection is cleared, the exec button is shown, every
		/// material is highlighted, Name_R shows m_Item again, and activeInfo decides whether the
		/// info panel stays visible.
		/// </summary>
		public void CompositeMode(bool activeInfo=false)
		{
			m_StageInfoItem = null;
			m_StageInfoSlot = -1;
			CSTransform.SetSafeActive(m_Indexer.getGameObject("MaterialInfo"), activeInfo);
			CSTransform.SetSafeActive(m_Indexer.getGameObject("OnlyCompositeMode"), true);
			CSTransform.SetSafeActive(m_Indexer.getGameObject("Materials"), true);
			CSTransform.SetSafeActive(m_Indexer.getGameObject("NoGetPlace"), false);
			
			CSTransform.SetSafeActive(m_ExecButtonObj, true);
			
			int materialCount = m_Pharmacy.getMaterialsNum((eMobileItem)(int)m_Item.ID);
			for (int i = 0; i < materialCount; i++)
			{
				m_MaterialThumb[i].SetHighLight(true);
			}

			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Name_R", delegate(UILabel text)
			{
				text.text = m_Item.Name;
			} );
		}
		
		public void HideInfo()
		{
			CSTransform.SetSafeActive(m_Indexer.getGameObject("MaterialInfo"), false);
		}
		
		/// <summary>
		/// Only updates the highlight and Name_R for a new selection, leaving the other groups as
		/// they are.
		/// </summary>
		public void ChangeMaterialInfo()
		{
			CSTransform.SetSafeActive(m_Indexer.getGameObject("NoGetPlace"), false);
			// 素材アイテム
			int materialCount = m_Pharmacy.getMaterialsNum((eMobileItem)(int)m_Item.ID);
			for (int i = 0; i < materialCount; i++)
			{
				if ( i == m_StageInfoSlot )
				{
					m_MaterialThumb[i].SetHighLight(true);;
				}else{
					m_MaterialThumb[i].SetHighLight(false);;
				}
			}
			if ( m_StageInfoSlot != -1 )
			{
				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Name_R", delegate(UILabel text)
				{
					text.text = m_MaterialThumb[m_StageInfoSlot].GetItem.Name;
				} );
			}
		}
		
		// ステージ一覧をプレファブから作る
		public System.Collections.IEnumerator CreateStagePanel()
		{
			// Lists the quests that drop m_StageInfoItem; a null list shows "NoGetPlace", while an
			// empty list shows neither panels nor that message.
			cGameParamManager PM = cGameManager.GetInstance().ParamManager;
			cQuestMaterialDrop t_QuestMaterialDrop = PM.GetQuestMaterialDrop();
			List<cQuestMaterialDrop.cQuestData> list = t_QuestMaterialDrop.GetData(m_StageInfoItem);
			
			if(list != null)
			{
				// Waits for the shared entry-count sync before the list is sorted.
				yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIUnitCraftTreeDlg.syncEntryCount(list));
				list = cGameManager.GetInstance().ParamManager.GetQuestMaterialDrop().GetSortedList(list);
			}
			
			cResourceManager rm = ParentScene.ResourceManager;
			if(list != null)
			{
				for (int i = 0; i < list.Count; i++)
				{
					int questID          = list[i].ID;
					eQuestDifficulty difficulty = list[i].Difficulty;
					// Quests that fail isEnableQuest are skipped, so the panel count can be
					// smaller than the list.
					if(isEnableQuest(questID)==true)
					{
						// パネル
						cPrefabControllerHomeUIFacilityPharmacyStagePanel panel = new cPrefabControllerHomeUIFacilityPharmacyStagePanel( ParentScene );
						rm.InstantiatePrefabUI( stagePanel, panel, eLayer.UI, string.Empty );

						panel.SetQuest( questID, difficulty );
						
						// パネルリストに足す
						m_StagePanel.Add( panel );
					}
				}
				
				UIGrid grid			= m_Indexer.getComponent<UIGrid>( "StageGrid" );
				GameObject scrollview	= m_Indexer.getGameObject( "StageScrollView" );
				
				// パネルの表示
				for (int i = 0 ; i < m_StagePanel.Count ; i++)
				{
					cPrefabControllerHomeUIFacilityPharmacyStagePanel panel = (cPrefabControllerHomeUIFacilityPharmacyStagePanel)m_StagePanel[i];					
					cListPanelUtility.Initialize( scrollview, panel.Object );					
					AddChildPrefabController( panel );
					// Parenting only adds the panel to StageGrid; RepositionItem does the grid and
					// scroll layout.
					panel.Object.transform.parent = grid.transform;	
				}
			}
			else
			{
				CSTransform.SetSafeActive(m_Indexer.getGameObject("NoGetPlace"), true);
			}
		}
		
		// ステージ一覧を開放
		public void ClearStagePanel()
		{
			// Only panels whose parent is StageGrid are removed and destroyed, but the whole list
			// is cleared either way.
			GameObject grid = m_Indexer.getGameObject( "StageGrid" );
			for (int i = 0 ; i < m_StagePanel.Count ; i++)
			{
				cPrefabControllerHomeUIFacilityPharmacyStagePanel panel = (cPrefabControllerHomeUIFacilityPharmacyStagePanel)m_StagePanel[i];
				if ( panel != null && CSTransform.GetParent(panel.Object) == grid )
				{
					grid.GetComponent<UIGrid>().RemoveChild(panel.Object.transform);
					panel.Destroy(true);
				}
			}
			m_StagePanel.Clear();
		}
		
		/// <summary>
		/// A quest qualifies only if retry is enabled, it is opened, and its genre is Scenario.
		/// </summary>
		public static bool isEnableQuest(int questID)
		{
			cQuestInfomation	work = 
			cGameManager.GetInstance().ParamManager.QuestTable.get(questID);
			
			if (false == work.RetryEnable)
			{
				return false;
			}
			
			return (work.isOpened && (work.Genre == eQuestGenre.Scenario));
		}
		
		public void RepositionItem()
		{
			UIGrid grid = m_Indexer.getComponent<UIGrid>( "StageGrid" );
			UIScrollView scroll_view = m_Indexer.getComponent<UIScrollView>( "StageScrollView" );
			grid.Reposition();
			scroll_view.ResetPosition();
			// Recomputes the scroll bounds after the grid layout and position reset, so the new
			// panel set scrolls correctly.
			scroll_view.InitScrollBounds( false, true );
		}
		
		public int questID
		{
			get { return m_questID; }
		}
		
		public int stageQuestID
		{
			get { return m_stageQuestID; }
		}
		
		/// <summary>
		/// True once any stage panel has been pressed; nothing in this class sets m_questID back to
		/// 0.
		/// </summary>
		public bool isGotoQuest
		{
			get { return (m_questID != 0); }
		}
		
		public void PlayWindowAnim( int num )
		{
			m_WindowAnim.Play( num, null, false, true );
		}
		
		public bool IsPlayWindowAnim
		{
			get { return m_WindowAnim.IsPlaying; }
		}
		
		// アイテムアイコンを押したかどうか
		public bool PressItem()
		{
			// A press on the right icon makes its item the stage-info target; m_StageInfoSlot is
			// left unchanged.
			bool pressItem = m_ItemThumb_R.Press();
			if ( pressItem )
			{
				m_StageInfoItem = m_ItemThumb_R.GetItem;
			}
			return pressItem;
		}

		// アイテムアイコンを押したかどうか
		public int PressMaterials()
		{
			// Returns the first pressed material that is not already selected and records it;
			// pressing the selected material again, or pressing nothing, returns -1.
			int materialCount = m_Pharmacy.getMaterialsNum((eMobileItem)(int)m_Item.ID);
			for (int i = 0; i < materialCount; i++)
			{
				if ( m_MaterialThumb[i].Press() && i != m_StageInfoSlot )
				{
					m_StageInfoItem = m_MaterialThumb[i].GetItem;
					m_StageInfoSlot = i;
					return i;
				}
			}
			return -1;
		}
		
		//ステージパネルを押したかどうか
		public void PressStagePanel()
		{
			// If several panels report a press in one frame, the last one in list order sets the
			// quest IDs.
			for (int i = 0 ; i < m_StagePanel.Count ; i++)
			{
				cPrefabControllerHomeUIFacilityPharmacyStagePanel panel = (cPrefabControllerHomeUIFacilityPharmacyStagePanel)m_StagePanel[i];
				if (panel.Press())
				{
					m_questID		= panel.questID;
					m_stageQuestID	= panel.questStageID;
				}
			}
		}
		
		
		public void releaseIcon()
		{
			m_ItemThumb_L.releaseIcon();
			m_ItemThumb_R.releaseIcon();
			// Only the icons of used material slots are released, matching the count SetThumbnails
			// filled.
			int materialCount = m_Pharmacy.getMaterialsNum((eMobileItem)(int)m_Item.ID);
			for (int i = 0; i < materialCount; i++)
			{
				m_MaterialThumb[i].releaseIcon();
			}
		}
		
		/// <summary>
		/// One-shot, as PressExec and PressClose: reading clears the flag.
		/// </summary>
		public bool PressBack()
		{
			// Reading clears the latch, so a second call in the same frame returns false.
			bool result = m_pressBack;
			m_pressBack = false;
			return result;
		} 
		public bool PressExec()
		{
			bool result = m_pressExec;
			m_pressExec = false;
			return result;
		}
		
		public bool PressClose()
		{
			bool result = m_pressClose;
			m_pressClose = false;
			return result;
		} 
		
		/// <summary>
		/// 生成時に呼ばれる
		/// </summary>
		public override void Awake()
		{
			// All later lookups go through this indexer, and m_Pharmacy is read here, so no fill
			// method may run before Awake.
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_ExecButtonObj	= m_Indexer.getGameObject( "ExecButtonObj" );
			m_ExecButton	= m_Indexer.getUIController<cMbUIControlButton>( "ExecButton" );
			m_CloseButton	= m_Indexer.getUIController<cMbUIControlButton>( "CloseButton" );
			m_BackButton	= m_Indexer.getUIController<cMbUIControlButton>( "BackButton" );
			m_WindowAnim = m_Indexer.getComponent<cMbUIInOutAnimationTween>( "Window_R" );
			
			m_Pharmacy = GameManager.ParamManager.Pharmacy;
			
			m_StagePanel = new ArrayList();
			
			ShowInit();
		}

		/// <summary>
		/// 回転などのセットアップに利用
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 毎フレーム呼ばれる
		/// </summary>
		public override void Update()
		{
			if (IsInitialize == false) return ;
			if (IsPlaying) return ;
			
			// Release sets the latch and Push clears it, so only a completed press-and-release
			// leaves the flag set for PressExec.
			if (m_ExecButton.State == eBtnState.Release)
			{
				m_pressExec = true;
			}
			if (m_ExecButton.State == eBtnState.Push)
			{
				m_pressExec = false;
			}
			if (m_CloseButton.State == eBtnState.Release)
			{
				m_pressClose = true;
			}
			if (m_CloseButton.State == eBtnState.Push)
			{
				m_pressClose = false;
			}
			if ( m_BackButton.State == eBtnState.Release )
			{
				m_pressBack = true;
			}
			if ( m_BackButton.State == eBtnState.Push )
			{
				m_pressBack = false;
			}
			// Stage panels are polled only after initialization and while no animation is playing.
			PressStagePanel();
		}
	}
}
