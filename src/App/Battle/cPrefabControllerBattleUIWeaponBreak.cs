/*
 * Builds and runs the popup that tells the player a samurai's weapon broke. Awake caches the name
 * and notice labels, the two thumbnail anchors and the button from the indexer. Create loads and
 * instantiates the popup bundle. It then loads the item and samurai thumbnail prefabs, registers
 * them as children, places them under the anchors and fills them with the weapon and samurai.
 * Update latches Press when the button is released, and Press also reads true on the back button.
 * ReleaseAtlas calls into both thumbnails, so it needs Create to have built them first.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Battle
{
  public class cPrefabControllerBattleUIWeaponBreak : aPrefabController
	{
		cMbUIControlIndexer m_Indexer;
		UILabel m_WeaponName;
		UILabel m_Notice;
		GameObject m_WeaponObject;
		GameObject m_SamuraiObject;

		Common.cPrefabControllerCommonItemThumb m_WeaponThumb;
		Common.cPrefabControllerCommonSamuraiThumb m_SamuraiThumb;

		cMbUIControlButton	m_Button;

		Common.cSamurai m_Samurai;
		Common.cWeapon m_Weapon;

		bool m_Press;

		public bool Press{
			get { return m_Press || BackButton; }
		}

		public cPrefabControllerBattleUIWeaponBreak(aSceneController parentScene) : base(parentScene){
		}

		public System.Collections.IEnumerator Create(Samurai.App.Common.cSamurai samurai, eLayer layer = eLayer.UI){

			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Battle/UIWeaponBreak", false);

			while(ab.IsLoading){
				yield return null;
			}

			//------------------------------------
			rm.InstantiatePrefabUI(ab.Object, this, layer, string.Empty);

			// The bundle is unloaded once its prefab has been instantiated. Each thumbnail bundle
			// below follows the same load, wait, instantiate and unload pattern.
			ab.Unload(false);

			// 装備武器のUIオブジェクト生成
			m_Samurai = samurai;	// サムライ情報
			m_Weapon = samurai.getWeapon();		// 武器情報

			if(m_Weapon != null){
				Debug.LogInfo(string.Format("Weapon:{0}", m_Weapon.Data.Name ));
			}

			// 武器サムネイル生成
			ab = rm.Load("UI/Common/ItemThumb", false);
			while(ab.IsLoading) {
				yield return null;
			}
			m_WeaponThumb = new Samurai.App.Common.cPrefabControllerCommonItemThumb(ParentScene);
			rm.InstantiatePrefabUI(ab.Object, m_WeaponThumb, layer, string.Empty);
			ab.Unload(false);
			// PrefabControllerに子Prefabを登録。各Prefabの中から操作されるものは登録必須。
			AddChildPrefabController(m_WeaponThumb);
			// After the thumb is attached to the ThumbBase anchor, its local position and scale
			// are reset so it sits at the anchor's origin at its own size.
			m_WeaponThumb.setRootObject(m_WeaponObject, false, true);
			m_WeaponThumb.Object.transform.localPosition = Vector3.zero;
			m_WeaponThumb.Object.transform.localScale = Vector3.one;

			// サムライサムネイル生成
			ab = rm.Load("UI/Common/SamuraiThumb", false);
			while(ab.IsLoading) {
				yield return null;
			}
			m_SamuraiThumb = new Samurai.App.Common.cPrefabControllerCommonSamuraiThumb(ParentScene);
			rm.InstantiatePrefabUI(ab.Object, m_SamuraiThumb, layer, string.Empty);
			ab.Unload(false);
			AddChildPrefabController(m_SamuraiThumb);
			m_SamuraiThumb.setRootObject(m_SamuraiObject, false, true);
			m_SamuraiThumb.Object.transform.localPosition = Vector3.zero;
			m_SamuraiThumb.Object.transform.localScale = Vector3.one;


			// Without a weapon, the thumb is left unfilled and both labels keep the empty text
			// Start gave them. Input is turned off in either case.
			if(m_Weapon != null){
				// 武器
				m_WeaponThumb.setWeapon(m_Weapon ,false ,Common.eItemThumbType.Normal);
				yield return cGameManager.StartCoroutine( m_WeaponThumb.loadAtlas() );
			}
			m_WeaponThumb.setButtonMode(eBtnInputMode.NoInput);
				
			// サムライ
			if(m_Samurai != null){
				m_SamuraiThumb.setSamurai(m_Samurai, Common.eSamuraiThumbType.Normal);
				yield return cGameManager.StartCoroutine( m_SamuraiThumb.loadAtlas() );

				m_SamuraiThumb.setFigureColor(Common.Utility.calcHexColorRGBA(0x4c0000ff));

			}
			m_SamuraiThumb.setButtonMode(eBtnInputMode.NoInput);


			if(m_Weapon != null){
				m_WeaponName.text = m_Weapon.Data.Name;

				// The notice fills the localized BattleWeaponBreakNotice format with the samurai's
				// name.
				m_Notice.text = string.Format( Text.Get( "BattleWeaponBreakNotice" ), samurai.Name );
			}
		}

		// 解放
		public override void OnDestroy(){
			if(m_Samurai != null){
				m_Samurai = null;
			}
		}



		public override void Awake(){

			m_childHideOff = true;
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_WeaponName = m_Indexer.getComponent<UILabel>("WeaponName");
			m_Notice = m_Indexer.getComponent<UILabel>("Notice");
			m_WeaponObject = m_Indexer.getGameObject("ThumbBase");
			m_SamuraiObject = m_Indexer.getGameObject("SamuraiThumb");
			m_Button = m_Indexer.getComponent<cMbUIControlButton>("Button");

			ShowInit();
		}

		public override void Start(){

			// Both labels show nothing until Create fills them.
			m_WeaponName.text = string.Empty;
			m_Notice.text = string.Empty;

			InitializeEnd();
		}

		public System.Collections.IEnumerator ReleaseAtlas()
		{
			ArrayList corList = new ArrayList();

			// Both release coroutines are pooled and then stepped together by cCoroutine.Run with
			// 50, yielding each frame until Run returns false.
			cCoroutine.Pool( m_WeaponThumb.releaseAtlas() ,corList, false);
			cCoroutine.Pool( m_SamuraiThumb.releaseAtlas(),corList, false );

			while( cCoroutine.Run(corList, 50) ){
				yield return null;
			}
		}

		public override void Update(){

			if(!IsInitialize){
				return;
			}

			if(IsPlaying){
				return;
			}

			// Once the button reports Release, m_Press stays true, because nothing here resets it.
			if(m_Button.State == eBtnState.Release) {
				m_Press = true;
			}

		}
	}
}
