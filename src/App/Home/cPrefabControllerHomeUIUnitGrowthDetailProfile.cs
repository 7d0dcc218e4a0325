/*
 * Shows a character's profile page. Create chooses between the normal profile prefab and the
 * material-character prefab by the character's FeedType, then loads it on the requested layer.
 * Create and SetSamurai only set a request flag, which Update turns into an Apply once
 * initialization is done. Apply fills nine labels from text keys built from the character ID, or,
 * for other feed types, hands the character to a material status component. SetupSamurai applies
 * at once, so it needs Awake to have run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.UICommon;

namespace Samurai.App.Home {

	public class cPrefabControllerHomeUIUnitGrowthDetailProfile : aPrefabController {

		private cMbUIControlIndexer m_Indexer = null;

		private GameObject m_Window;
		/// <summary>
		/// Request flag checked in Update, so data can be set before the prefab is initialized.
		/// </summary>
		private bool m_RqApply;
		
		private App.Common.cSamurai m_Samurai = null;

		private UILabel m_Sex;
		private UILabel m_Height;
		private UILabel m_Weight;
		private UILabel m_Birthday;
		private UILabel m_Favorite;
		private UILabel m_Dislike;
		private UILabel m_Hobby;
		private UILabel m_Motto;
		private UILabel m_IntroInfo;

		enum ePhase {
			None,
			Init,
			Exit,
		}
		
		// 構築
		public cPrefabControllerHomeUIUnitGrowthDetailProfile(aSceneController parentScene, bool isEasy = false) : base(parentScene) {
		}
		
		// 初期化完了待ち
		public override void Awake() {
			this.initObjects();

			ShowInit();
		}

		private void initObjects() {
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			
			m_Window = m_Indexer.getGameObject("Window");

			m_Sex = m_Indexer.getComponent<UILabel>("Sex");
			m_Height = m_Indexer.getComponent<UILabel>("Height");
			m_Weight = m_Indexer.getComponent<UILabel>("Weight");
			m_Birthday = m_Indexer.getComponent<UILabel>("Birthday");
			m_Favorite = m_Indexer.getComponent<UILabel>("Favorite");
			m_Dislike = m_Indexer.getComponent<UILabel>("Dislike");
			m_Hobby = m_Indexer.getComponent<UILabel>("Hobby");
			m_Motto = m_Indexer.getComponent<UILabel>("Motto");
			m_IntroInfo = m_Indexer.getComponent<UILabel>("IntroInfo");

			CSTransform.SetSafeActive(this.Object, true);
		}

		// Use this for initialization
		public override void Start() {
			InitializeEnd();
		}

		// Update is called once per frame
		public override void Update() {
			if(IsInitialize == false) return;

			if(IsPlaying == true) return;

			// Deferred until initialization finishes and playback stops, so the labels looked up
			// in Awake exist.
			if(m_RqApply){
				Apply();
			}
		}

		public IEnumerator Create(App.Common.cSamurai sam, eLayer itemlayer) {
			m_Samurai = sam;
			cResourceManager resouceManager = ParentScene.ResourceManager;

			cAssetBundle assetBundle = null;

			// Apply uses the same FeedType test, so the loaded layout and the fill path match.
			if(m_Samurai.Data.FeedType == App.Common.eSamuraiFeedType.Normal) {
				assetBundle = resouceManager.Load("UI/Home/UIUnitGrowthDetailProfile", false);
			} else{
				assetBundle = resouceManager.Load("UI/Common/UIUnitDetailMaterialProfile", false);
			}

			while(assetBundle.IsLoading == true){
				yield return null;
			}

			resouceManager.InstantiatePrefabUI(assetBundle.Object, this, itemlayer, string.Empty);
			assetBundle.Unload(false);

			if(sam != null){
				m_RqApply = true;
			}
		}

		public void SetupSamurai(App.Common.cSamurai sam) {
			m_Samurai = sam;
			Apply();
		}

		private void ReleaseObject() {
			
		}

		public override void OnDestroy() {
			ReleaseObject();
		}
		
		public void SetSamurai(App.Common.cSamurai sam) {
			m_Samurai = sam;
			m_RqApply = true;
		}
		
		private void Apply() {
			// Cleared first so Update applies once per request. Show(0) runs even for a null
			// character, which returns with the earlier label text left in place.
			m_RqApply = false;

			Show(0);

			if(m_Samurai == null) {
				return;
			}

			// Keys take the ID zero-padded to four digits; for example, ID 12 reads
			// SamuraiProfileHeight0012.
			var cID = (int)m_Samurai.ID;
			if(m_Samurai.Data.FeedType == App.Common.eSamuraiFeedType.Normal) {
				// プロフィール情報取得
				// プロフィール身長
				var profileHeight = Text.Get(string.Format("SamuraiProfileHeight{0:0000}", cID));

				// プロフィール体重
				var profileWeight = Text.Get(string.Format("SamuraiProfileWeight{0:0000}", cID));

				// プロフィール誕生月
				var profileBirthMonth = Text.Get(string.Format("SamuraiProfileBirthMonth{0:0000}", cID));

				// プロフィール誕生日
				var profileBirthDay = Text.Get(string.Format("SamuraiProfileBirthDay{0:0000}", cID));

				m_Sex.text = Text.Get(string.Format("SamuraiProfileSex{0:0000}", cID));
				m_Height.text = string.Format(Text.Get("HomeCatalogHeightFmt"), profileHeight);
				m_Weight.text = string.Format(Text.Get("HomeCatalogWeightFmt"), profileWeight);
				// The birthday format receives the month and the day as its two arguments.
				m_Birthday.text = string.Format(Text.Get("HomeCatalogBirthDayFmt"), profileBirthMonth, profileBirthDay);
				m_Favorite.text = string.Format(Text.Get(string.Format("SamuraiProfileFavorite{0:0000}", cID)));
				m_Dislike.text = string.Format(Text.Get(string.Format("SamuraiProfileDislike{0:0000}", cID)));
				m_Hobby.text = string.Format(Text.Get(string.Format("SamuraiProfileHobby{0:0000}", cID)));
				m_Motto.text = string.Format(Text.Get(string.Format("SamuraiProfileMotto{0:0000}", cID)));
				m_IntroInfo.text = string.Format(Text.Get(string.Format("SamuraiProfileExplanation{0:0000}", cID)));
			} else{
				//素材武将プロフィールプロフィール情報表示
				m_Indexer.getComponent<cMbUICommonMaterialSamuraiStatus>("mbMaterialSamurai").SetSamurai(m_Samurai, null);
			}
		}

		//詳細ウィンドウを消す
		public void HideKeepColider(bool sw) {
			// Hides only the Window child when sw is true, leaving the root object active.
			CSTransform.SetSafeActive(m_Window, !sw);
		}
	}
}
