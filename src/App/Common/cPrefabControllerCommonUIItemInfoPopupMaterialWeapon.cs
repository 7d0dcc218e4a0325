/*
 * Builds the inner window that the item info popup uses for weapons marked as material. Create
 * loads this window's prefab, then loads an item thumbnail prefab and places it under ThumbParent
 * as a child controller. SetWeapon then fills the thumbnail, the name, the type and element icons,
 * and the player's held count. The thumbnail atlas that SetWeapon loads is freed through
 * ReleaseAtlas, which the parent popup runs after it closes.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common {
	/// <summary>
	/// 武器素材の情報をポップアップで表示するタグです.
	/// </summary>
	public class cPrefabControllerCommonUIItemInfoPopupMaterialWeapon : aPrefabController {
		private const string FMT = "{0}";
		private cWeapon m_Weapon;
		private cMbUIControlIndexer m_Indexer;
		private UILabel m_WeaponName;
		private UISprite m_WeaponType;
		private UISprite m_WeaponElement;
		private UILabel m_Possession;
		private cPrefabControllerCommonItemThumb m_Thumb;
		private GameObject m_ThumbParent;
		private cMbUIParallelogramSprite m_LevelGage;
		private UIGrid m_ParentGrid;

		/// <summary>
		/// コンストラクタ.
		/// HOME画面から呼ぶには、HomeMainに作成する.
		/// HOME画面から呼ぶには、該当Sceneの親クラスを指定する.
		/// </summary>
		public cPrefabControllerCommonUIItemInfoPopupMaterialWeapon( aSceneController parentScene ) : base( parentScene )
		{
		}

		/// <summary>
		/// Awake from cPrefabController.
		/// Use this for initialization.
		/// GetComponentを行う.
		/// Unity関数は、staticだとこっちが動かないので、メンバからの呼び出しが必要.
		/// </summary>
		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_WeaponName = m_Indexer.getComponent<UILabel>( "WeaponName" );
			m_WeaponType = m_Indexer.getComponent<UISprite>( "WeaponType" );
			m_WeaponElement = m_Indexer.getComponent<UISprite>( "WeaponElement" );
			m_Possession = m_Indexer.getComponent<UILabel>( "Possession" );
			m_ThumbParent = m_Indexer.getGameObject( "ThumbParent" );

			ShowInit();
		}
		/// <summary>
		/// Start from cPrefabController.
		/// Use this for initialization.
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}
		/// <summary>
		/// Update from cPrefabController.
		/// Update is called once per frame
		/// prefabで何かを動かす場合の処理を書く.
		/// </summary>
		public override void Update()
		{
			if( false == this.IsInitialize ){
				return;
			}
		}
		/// <summary>
		/// 生成.
		/// </summary>
		public IEnumerator Create( cWeapon wp, eLayer layer )
		{
			cResourceManager manager = this.ParentScene.ResourceManager;
			// This window's bundle stays loaded until the thumbnail has been placed, and is
			// unloaded afterwards. The thumbnail's bundle is unloaded right after it is
			// instantiated.
			cAssetBundle this_ab = manager.Load( "UI/Common/UIItemInfoPopupMaterialWeapon", false );
			while( true == this_ab.IsLoading ){
				yield return null;
			}
			manager.InstantiatePrefabUI( this_ab.Object, this, layer );

			cAssetBundle thumb_ab = manager.Load( "UI/Common/ItemThumb" , false );
			while( true == thumb_ab.IsLoading ){
				yield return null;
			}
			m_Thumb = new cPrefabControllerCommonItemThumb( this.ParentScene );
			manager.InstantiatePrefabUI( thumb_ab.Object, m_Thumb, layer );
			thumb_ab.Unload( false );
			this.AddChildPrefabController( m_Thumb );
			// The thumbnail is parented to ThumbParent, then reset to zero position and unit scale
			// so it sits exactly at that parent's origin.
			m_Thumb.setRootObject( m_ThumbParent );
			m_Thumb.Object.transform.localPosition = Vector3.zero;
			m_Thumb.Object.transform.localScale = Vector3.one;

			this_ab.Unload( false );
			
			m_Thumb.setButtonMode( eBtnInputMode.NoInput );
			// Cleared so that SetWeapon's same-weapon check cannot skip the first fill.
			m_Weapon = null;
			yield return cGameManager.StartCoroutine( this.SetWeapon( wp ) );
		}

		/// <summary>
		/// 武器素材を設定.
		/// </summary>
		private IEnumerator SetWeapon( cWeapon weapon )
		{
			// Reference comparison: passing the same weapon object again does nothing, and the
			// atlas is not reloaded.
			if( weapon == m_Weapon ){
				yield break;
			}
			m_Weapon = weapon;
			
			m_Thumb.setWeapon( weapon, false, eItemThumbType.Simple );
			// The atlas is loaded before the labels are set. The held count is looked up with the
			// weapon category and the weapon ID cast to uint.
			yield return cGameManager.StartCoroutine( m_Thumb.loadAtlas() );
			m_WeaponName.text = weapon.Data.Name;
			m_WeaponType.spriteName = Utility.getWeaponTypeIconName( weapon.Type );
			m_WeaponElement.spriteName = Utility.getElementIconName( weapon.ElementTrue );
			m_Possession.text = this.ParamManager.Player.GetHaveCount( eItemCategory.Weapon, ( uint )m_Weapon.ID ).ToString();
		}

		/// <summary>
		/// 非表示.
		/// </summary>
		public override void Hide( float delay = 0 )
		{
			//非表示処理が呼ばれないように.
		}

		/// <summary>
		/// 外部データを解放します.
		/// </summary>
		public IEnumerator ReleaseAtlas()
		{
			// Frees the thumbnail atlas that SetWeapon loaded. m_Thumb is assigned only in Create.
			yield return cGameManager.StartCoroutine( m_Thumb.releaseAtlas() );
		}
	}
}
