/*
 * Builds and drives the rows of a sort dialog, where each row stands for one sort key of samurai,
 * weapons or runes. A CreateArray overload loads the row prefab bundle and creates one controller
 * per array slot from the matching sort manager's SortTypeList. It stores that key and its display
 * name, then instantiates the prefab for the row, and Awake puts the stored name on the label.
 * Callers choose which rows appear for the current list scene with ShowItemSamurai, ShowItemWeapon
 * or ShowItemRune, mark the chosen row with SetFocus, and poll Press to see which row was tapped.
 */
namespace Samurai.App.Common
{
	using System.Collections;
	using System.Linq;

	using UnityEngine;

	using Samurai.App.Home;

	using Samurai.UI;

	public class cPrefabControllerCommonUISortDialogItem : aPrefabController
	{
		/// <summary>
		/// Lookup for the prefab's named children; Awake fetches the label, the button and the
		/// focus sprite through it.
		/// </summary>
		private cMbUIControlIndexer			m_Indexer;
		private UILabel						m_Text;
		private cMbUIControlButton			m_Button;
		/// <summary>
		/// Highlight sprite that SetFocus turns on only for the row whose key matches the given
		/// sort.
		/// </summary>
		private UISprite					m_Focus;

		/// <summary>
		/// Display name stored by a SetSort method before the prefab is instantiated; Awake copies
		/// it into m_Text.
		/// </summary>
		private string						m_SortName;
		/// <summary>
		/// Only the field for the family this row was built from is assigned by CreateArray; the
		/// other two keep their default enum values.
		/// </summary>
		private eSamuraiSort				m_SortSamuraiType;
		private eWeaponSort					m_SortWeaponType;
		private eRuneSort					m_SortRuneType;

		// ＵＩ状態.
		private bool						m_Press;

		// 侍リストのソート対象項目
		private eSamuraiSort[] m_EnebaleList_SamuraiList =
		{
			eSamuraiSort.Rare,
			eSamuraiSort.Level,
			eSamuraiSort.Rank,
			eSamuraiSort.Grade,
			eSamuraiSort.Element,
			eSamuraiSort.SLuck,
			eSamuraiSort.Cost,
			eSamuraiSort.WeaponType,
			eSamuraiSort.HP,
			eSamuraiSort.Power,
			eSamuraiSort.Atk,
			eSamuraiSort.Def,
			eSamuraiSort.MAtk,
			eSamuraiSort.MDef,
			eSamuraiSort.Agi,
			eSamuraiSort.Luck,
			eSamuraiSort.Faith,
			eSamuraiSort.Care,
			eSamuraiSort.SamuraiType,
			eSamuraiSort.Favorite,
			eSamuraiSort.Serial
		};
		// 素材リストのソート対象項目
		private eSamuraiSort[] m_EnebaleList_MaterialList =
		{
			eSamuraiSort.Rare,
			eSamuraiSort.Element,
			eSamuraiSort.Type,
			eSamuraiSort.Count
		};
		// 生成素材選択リスト
		private eSamuraiSort[] m_EnebaleList_CompositeMaterialList =
		{
			eSamuraiSort.Rare,
			eSamuraiSort.Level,
			eSamuraiSort.Rank,
			eSamuraiSort.Grade,
			eSamuraiSort.Element,
			eSamuraiSort.SLuck,
			eSamuraiSort.Cost,
			eSamuraiSort.WeaponType,
			eSamuraiSort.HP,
			eSamuraiSort.Power,
			eSamuraiSort.Atk,
			eSamuraiSort.Def,
			eSamuraiSort.MAtk,
			eSamuraiSort.MDef,
			eSamuraiSort.Agi,
			eSamuraiSort.Luck,
			eSamuraiSort.Faith,
			eSamuraiSort.Care,
			eSamuraiSort.SamuraiType,
			eSamuraiSort.Favorite,
			eSamuraiSort.Serial,
			eSamuraiSort.Material
		};

		// 出撃士選択リスト
		private eSamuraiSort[] m_EnebaleList_ChoiceSelectSamuraiList =
		{
			eSamuraiSort.Rare,
			eSamuraiSort.Element,
			eSamuraiSort.WeaponType,
			eSamuraiSort.SamuraiType,
		};

		// 武器リストのソート対象項目
		private eWeaponSort[] m_EnebaleList_WeaponList =
		{
			eWeaponSort.Rare,
			eWeaponSort.Level,
			eWeaponSort.WeaponType,
			eWeaponSort.HP,
			eWeaponSort.Atk,
			eWeaponSort.Def,
			eWeaponSort.MAtk,
			eWeaponSort.MDef,
			eWeaponSort.Agi,
			eWeaponSort.Luck,
			eWeaponSort.Care,
			eWeaponSort.Favorite,
			eWeaponSort.Serial,
		};
		// 生成素材選択リスト.
		private eWeaponSort[] m_EnebaleList_CompositeWeaponMaterialList =
		{
			eWeaponSort.Rare,
			eWeaponSort.Level,
			eWeaponSort.WeaponType,
			eWeaponSort.HP,
			eWeaponSort.Atk,
			eWeaponSort.Def,
			eWeaponSort.MAtk,
			eWeaponSort.MDef,
			eWeaponSort.Agi,
			eWeaponSort.Luck,
			eWeaponSort.Care,
			eWeaponSort.Favorite,
			eWeaponSort.Serial,
			eWeaponSort.Material,
		};
		// 武器ドリルリストのソート対象項目.
		private eWeaponSort[] m_EnebaleList_WeaponDrillList =
		{
			eWeaponSort.Rare,
			eWeaponSort.WeaponType,
			eWeaponSort.HP,
			eWeaponSort.Atk,
			eWeaponSort.Def,
			eWeaponSort.MAtk,
			eWeaponSort.MDef,
			eWeaponSort.Agi,
			eWeaponSort.Luck,
			eWeaponSort.Care,
			eWeaponSort.CanDrill,
		};
		// 出撃武器選択リスト
		private eWeaponSort[] m_EnebaleList_ChoiceSelectWeaponList =
		{
			eWeaponSort.Rare,
			eWeaponSort.WeaponType,
		};
		// 印（ルーン）リストのソード対象項目
		private eRuneSort[] m_EnebaleList_RuneList =
		{
			eRuneSort.Serial,
			eRuneSort.EffectType,
			eRuneSort.Rare,
			eRuneSort.Favorite,
		};

		//--------------------------------------------------------------
		// ＡＣＣＥＳＳＯＲ
		//--------------------------------------------------------------
		public bool Press { get { return m_Press; } }
		/// <summary>
		/// Exposes the key assigned through SetSortSamurai when the row came from a
		/// cSamuraiSortManager.
		/// </summary>
		public eSamuraiSort SortSamuraiType
		{
			get { return m_SortSamuraiType; }
		}
		public eWeaponSort SortWeaponType
		{
			get { return m_SortWeaponType; }
		}
		public eRuneSort SortRuneType
		{
			get { return m_SortRuneType; }
		}
		
		//--------------------------------------------------------------
		// ＰＵＢＬＩＣ
		//--------------------------------------------------------------
		public cPrefabControllerCommonUISortDialogItem( aSceneController parentScene ) : base( parentScene ){}

		/// <summary>
		/// Samurai overload: fills every slot of array with a new row whose key is
		/// sortManager.SortTypeList[i], so array.Length must not exceed the number of keys in that
		/// list. A null or empty array ends the coroutine before anything is loaded. The prefab is
		/// first copied into an inactive GameObject that serves as the source for every row, and
		/// that copy is destroyed once all rows exist.
		/// </summary>
		public static IEnumerator CreateArray( aSceneController parentScene, cPrefabControllerCommonUISortDialogItem[] array, cSamuraiSortManager sortManager, eLayer layer = eLayer.UI )
		{
			//--------------------
			// 引数チェック.
			if( array == null ){ yield break; }
			if( array.Length == 0 ){ yield break; }

			cResourceManager rm = parentScene.ResourceManager;

			//---------------------
			// データロード.
			cAssetBundle ab = rm.Load( "UI/Common/UISortDialogItem" );
			// Yields one frame at a time until the bundle has finished loading, because ab.Object
			// is read right after this.
			while( ab.IsLoading ) { yield return null; }

			GameObject gb = UnityEngine.Object.Instantiate(ab.Object) as GameObject;
			// The copy is deactivated so it stays inactive while it exists; it is used only as the
			// source for the rows below.
			CSTransform.SetSafeActive( gb, false );

			for( int i = 0; i < array.Length; i ++ )
			{
				// Slot i takes the i-th key, so the array keeps the manager's list order.
				eSamuraiSort sortType = sortManager.SortTypeList[i];
				string sortName = sortManager.GetSortName( sortType );

				// アイテム生成.
				array[i] = new cPrefabControllerCommonUISortDialogItem( parentScene );
				// The key and name are stored before InstantiatePrefabUI, so they are already in
				// place for Awake, which copies m_SortName into the label.
				array[i].SetSortSamurai( sortType, sortName );
				rm.InstantiatePrefabUI( gb, array[i], layer, string.Empty );
			}

			// The bundle is unloaded only after every row has been instantiated.
			ab.Unload();

			// Removes the inactive copy made above.
			UnityEngine.Object.Destroy( gb );
		}

		/// <summary>
		/// Weapon overload: same flow as the samurai one, except that rows are instantiated
		/// straight from the bundle object with no intermediate copy. Each row gets its key through
		/// SetSortWeapon.
		/// </summary>
		public static IEnumerator CreateArray( aSceneController parentScene, cPrefabControllerCommonUISortDialogItem[] array, cWeaponSortManager sortManager, eLayer layer = eLayer.UI )
		{
			//--------------------
			// 引数チェック.
			if( array == null ){ yield break; }
			if( array.Length == 0 ){ yield break; }

			cResourceManager rm = parentScene.ResourceManager;

			//---------------------
			// データロード.
			cAssetBundle ab = rm.Load( "UI/Common/UISortDialogItem" );
			while( ab.IsLoading ) { yield return null; }

			for( int i = 0; i < array.Length; i ++ )
			{
				eWeaponSort sortType = sortManager.SortTypeList[i];
				string sortName = sortManager.GetSortName( sortType );

				// アイテム生成.
				array[i] = new cPrefabControllerCommonUISortDialogItem( parentScene );
				array[i].SetSortWeapon( sortType, sortName );
				rm.InstantiatePrefabUI( ab.Object, array[i], layer, string.Empty );
			}

			ab.Unload();
		}
		
		/// <summary>
		/// Rune overload: same flow as the weapon one, with keys from a cRuneSortManager stored
		/// through SetSortRune.
		/// </summary>
		public static IEnumerator CreateArray( aSceneController parentScene, cPrefabControllerCommonUISortDialogItem[] array, cRuneSortManager sortManager, eLayer layer = eLayer.UI )
		{
			//--------------------
			// 引数チェック.
			if( array == null ){ yield break; }
			if( array.Length == 0 ){ yield break; }
			
			cResourceManager rm = parentScene.ResourceManager;
			
			//---------------------
			// データロード.
			cAssetBundle ab = rm.Load( "UI/Common/UISortDialogItem" );
			while( ab.IsLoading ) { yield return null; }
			
			for( int i = 0; i < array.Length; i ++ )
			{
				eRuneSort sortType = sortManager.SortTypeList[i];
				string sortName = sortManager.GetSortName( sortType );
				
				// アイテム生成.
				array[i] = new cPrefabControllerCommonUISortDialogItem( parentScene );
				array[i].SetSortRune( sortType, sortName );
				rm.InstantiatePrefabUI( ab.Object, array[i], layer, string.Empty );
			}
			
			ab.Unload();
		}


		//--------------------------------------------------------------
		// ＰＲＩＶＡＴＥ
		//--------------------------------------------------------------
		private void SetSortSamurai( eSamuraiSort sortType, string sortName )
		{
			m_SortSamuraiType = sortType;
			m_SortName = sortName;
		}
		private void SetSortWeapon( eWeaponSort sortType, string sortName )
		{
			m_SortWeaponType = sortType;
			m_SortName = sortName;
		}
		private void SetSortRune( eRuneSort sortType, string sortName )
		{
			m_SortRuneType = sortType;
			m_SortName = sortName;
		}

		//--------------------------------------------------------------
		// Behaviour method
		//--------------------------------------------------------------
		public override void Awake()
		{
			// The label, button and focus sprite are found by the names registered on the indexer.
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>() ;
			m_Text = m_Indexer.getComponent<UILabel>( "Text" );
			m_Button = m_Indexer.getComponent<cMbUIControlButton>( "Button" );
			m_Focus = m_Indexer.getComponent<UISprite>( "Focus" );

			m_Text.text = m_SortName;

			ShowInit();
		}
		
		/// <summary>
		/// Yields a single frame and finishes; the row has no work of its own to run here.
		/// </summary>
		public IEnumerator Execute()
		{
			yield return null;
		}

		public override void Start()
		{
			// 初期化完了.
			InitializeEnd();
		}

		/// <summary>
		/// Shows the row only when its samurai key appears in the list for sort_scene, found by a
		/// linear scan of that array; Default and Max are always hidden. For example, Material is
		/// listed for CompositeMaterialList but not for SamuraiList, so that row is hidden in the
		/// samurai list. A scene with no case here leaves the row's visibility as it was, unlike
		/// the weapon and rune versions, which hide it.
		/// </summary>
		public void ShowItemSamurai( cSamuraiSortComparer.eSortScene sort_scene )
		{
			if( m_SortSamuraiType == eSamuraiSort.Default || m_SortSamuraiType == eSamuraiSort.Max )
			{
				Hide();
				return;
			}

			switch( sort_scene )
			{
				case cSamuraiSortComparer.eSortScene.SamuraiList:
				{
					for( int i=0; i<m_EnebaleList_SamuraiList.Length; i++ )
					{
						if( m_SortSamuraiType == m_EnebaleList_SamuraiList[i] )
						{
							Show();
							return;
						}
					}
					Hide();
					break;
				}
				case cSamuraiSortComparer.eSortScene.MaterialSamuraiList:
				{
					for( int i=0; i<m_EnebaleList_MaterialList.Length; i++ )
					{
						if( m_SortSamuraiType == m_EnebaleList_MaterialList[i] )
						{
							Show();
							return;
						}
					}
					Hide();
					break;
				}
				case cSamuraiSortComparer.eSortScene.CompositeMaterialList:
				{
					for( int i=0; i<m_EnebaleList_CompositeMaterialList.Length; i++ )
					{
						if( m_SortSamuraiType == m_EnebaleList_CompositeMaterialList[i] )
						{
							Show();
							return;
						}
					}
					Hide();
					break;
				}
				case cSamuraiSortComparer.eSortScene.ChoiceSelectList:
				{
					for( int i=0; i<m_EnebaleList_ChoiceSelectSamuraiList.Length; i++ )
					{
						if( m_SortSamuraiType == m_EnebaleList_ChoiceSelectSamuraiList[i] )
						{
							Show();
							return;
						}
					}
					Hide();
					break;
				}
			}
		}
		/// <summary>
		/// Weapon version of the same filter, testing membership with Any. CanDrill, for example,
		/// is listed only for WeaponDrillList, and a scene without a case hides the row.
		/// </summary>
		public void ShowItemWeapon( cWeaponSortComparer.eSortScene sort_scene )
		{
			if( m_SortWeaponType == eWeaponSort.Default || m_SortWeaponType == eWeaponSort.Max )
			{
				Hide();
				return;
			}

			switch( sort_scene )
			{
				case cWeaponSortComparer.eSortScene.WeaponList:
				{
					if( m_EnebaleList_WeaponList.Any( v => ( v == m_SortWeaponType ) ) )
					{
						Show();
					}
					else
					{
						Hide();
					}
					break;
				}
				case cWeaponSortComparer.eSortScene.CompositeMaterialList:
				{
					if( m_EnebaleList_CompositeWeaponMaterialList.Any( v => ( v == m_SortWeaponType ) ) )
					{
						Show();
					}
					else
					{
						Hide();
					}
					break;
				}
				case cWeaponSortComparer.eSortScene.WeaponDrillList:
				{
					if( m_EnebaleList_WeaponDrillList.Any( v => ( v == m_SortWeaponType ) ) )
					{
						Show();
					}
					else
					{
						Hide();
					}
					break;
				}
				case cWeaponSortComparer.eSortScene.ChoiceSelectList:
				{
					if( m_EnebaleList_ChoiceSelectWeaponList.Any( v => ( v == m_SortWeaponType ) ) )
					{
						Show();
					}
					else
					{
						Hide();
					}
					break;
				}
				default:	Hide();	break;
			}
		}
		/// <summary>
		/// Rune version: only RuneList has a list of allowed keys, so every other scene hides the
		/// row.
		/// </summary>
		public void ShowItemRune( cRuneSortComparer.eSortScene sort_scene )
		{
			if( m_SortRuneType == eRuneSort.Default || m_SortRuneType == eRuneSort.Max )
			{
				Hide();
				return;
			}
			
			switch( sort_scene )
			{
			case cRuneSortComparer.eSortScene.RuneList:
			{
				if( m_EnebaleList_RuneList.Any( v => ( v == m_SortRuneType ) ) )
				{
					Show();
				}
				else
				{
					Hide();
				}
				break;
			}
			default:	Hide();	break;
			}
		}

		/// <summary>
		/// Turns the focus sprite on when this row's key equals sortType and off otherwise. Calling
		/// it on every row with the current sort highlights the rows that hold that key.
		/// </summary>
		public void SetFocus( eSamuraiSort sortType )
		{
			if( m_SortSamuraiType == sortType )
			{
				CSTransform.SetSafeActive( m_Focus.gameObject, true );
				return;
			}
			CSTransform.SetSafeActive( m_Focus.gameObject, false );
		}
		/// <summary>
		/// Same rule for weapon keys.
		/// </summary>
		public void SetFocus( eWeaponSort sortType )
		{
			if( m_SortWeaponType == sortType )
			{
				CSTransform.SetSafeActive( m_Focus.gameObject, true );
				return;
			}
			CSTransform.SetSafeActive( m_Focus.gameObject, false );
		}
		/// <summary>
		/// Same rule for rune keys.
		/// </summary>
		public void SetFocus( eRuneSort sortType )
		{
			if( m_SortRuneType == sortType )
			{
				CSTransform.SetSafeActive( m_Focus.gameObject, true );
				return;
			}
			CSTransform.SetSafeActive( m_Focus.gameObject, false );
		}

		public override void Update()
		{
			// 初期化完了していなければ、処理をスキップ.
			if( !IsInitialize ){ return; }
			
			// 実行中.
			if( IsPlaying ){ return; }
			
			// Press is recomputed on each frame that gets past the guards above, and it is true
			// only on a frame where the button reports Release. While the row is uninitialized or
			// playing, the last value is kept.
			m_Press = false;
			if( m_Button.State == eBtnState.Release )
			{
				m_Press = true;	
			}
		}
	}
}
