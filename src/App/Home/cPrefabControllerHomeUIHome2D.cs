/*
 * Drives the 2D home screen overlay: the kunoichi button, her voice playback, the campaign banner
 * and the shared in and out animation. Create loads the Home directory bundle, builds a banner
 * only when campaign data exists, and instantiates the layout. Awake finds the button and tween,
 * then calls ApplyParam. That and UpdateKunoichi keep the shown kunoichi matched to the player's
 * through the SetKunoichi coroutine, which swaps mark atlases. m_Voice holds the one active voice:
 * PlayVoice replaces it, and Update drops it once playback ends. Show and Hide pass through to the
 * banner.
 */
using System.Collections;

namespace Samurai.App.Home {
	public class cPrefabControllerHomeUIHome2D : aPrefabController {
		public cPrefabControllerHomeUIHome2D(aSceneController parentScene) : base(parentScene) {}

		//--------------------------------------------------------------
		// スクリプトから再生するcriサウンドのcueシートとcueがキーとなるので、変更した場合は修正する
		private const string Selecter = "EventVoice";
		private const string SelecterLabel = "default";
		private const string SoundKunoichi = "VO_KUNOICHI_{0:000}";

		private Samurai.UI.cMbUIControlIndexer m_Indexer;
		private Samurai.UI.cMbUIControlButton m_CurrentKunoichi;
		private bool m_PressCurrentKunoichi;

		private Samurai.App.Common.cKunoichi m_Kunoichi;
		private Samurai.App.Common.cKunoichi m_LoadingKunoichi;

		private string m_CueName;
		private Samurai.Sound.cMbCriAtomSource m_Voice;

		private cPrefabControllerHomeUIBanner m_Banner;

        /// <summary>
        /// Read-once accessor: returns the stored scene name and clears it, so a second call
        /// returns an empty string.
        /// </summary>
        public string NextScene()
        {
			string	sn = m_NextScene;
			m_NextScene = string.Empty;
			return sn;
        }
		private string	m_NextScene = string.Empty;

		public bool PressCurrentKunoichi {
			get { return m_PressCurrentKunoichi; }
		}

		public cPrefabControllerHomeUIBanner Banner {
			get { return m_Banner; }
		}

		private Samurai.UI.cMbUIInOutAnimationTween m_Anim;

		public override void Awake() {
			m_Indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_CurrentKunoichi = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("CurrentKunoichi");
			m_Anim = this.Object.GetComponent<Samurai.UI.cMbUIInOutAnimationTween>();
			ShowInit ();

			ApplyParam();
		}

		public void reload(){
			ApplyParam();
		}

		public override void Start() {
			InitializeEnd();
		}

		public override void Update() {
			if (!IsInitialize) { return; }
			if (IsPlaying) { return; }

			UpdateKunoichi();
			// Cleared every frame, so PressCurrentKunoichi is true only on the frame the button
			// reports Release.
			m_PressCurrentKunoichi = false;
			if(this.m_CurrentKunoichi.State == eBtnState.Release)
			{
				m_PressCurrentKunoichi = true;
				this.m_CueName = "kunoichi_kyara_0007_R";
				this.PlayVoice();
			}

			// A voice held by PlayVoice has AutoDestroy turned off. Once it reaches PlayEnd,
			// AutoDestroy is turned back on and the reference is dropped.
			if (null != m_Voice && m_Voice.source.status == CriAtomSource.Status.PlayEnd)
			{
				m_Voice.AutoDestroy = true;
				m_Voice = null;
			}
		}

		public System.Collections.IEnumerator Create() {
			cResourceManager rm = ParentScene.ResourceManager;
			// The banner is created from the same bundle before ab.Unload, and only when
			// CampaignInfomation has at least one entry; otherwise m_Banner stays null.
			cAssetBundle ab = rm.LoadDirectory("UI/Home", false, false);
			while(ab.IsLoading) { yield return null; }
			ab.LoadAssetAsync( new string[]{
				"UIHome2D"
				, "UIBanner"
				, "UIBannerItem"
			} );
			while( ab.IsLoadingAssets ){
				yield return null;
			}
			Samurai.App.Common.cManagementData mdata = base.GameManager.ParamManager.ManagementData;
			if( mdata.CampaignInfomation != null && mdata.CampaignInfomation.Count > 0 ){
				this.m_Banner = new cPrefabControllerHomeUIBanner( this.ParentScene );
				yield return cGameManager.StartCoroutine( this.m_Banner.Create( ab ) );
			}
			rm.InstantiatePrefabUI(ab.GetObjectFromName("UIHome2D"), this, eLayer.UI_Over, "");
			ab.Unload(false);
		}

		public void ApplyParam()
		{
			cGameManager.StartCoroutine(this.SetKunoichi(this.ParamManager.Player.Kunoichi));
		}

		private void UpdateKunoichi()
		{
			var pm = cGameManager.GetInstance().ParamManager;
			var p = pm.Player;
			// While a new kunoichi is loading, this restarts SetKunoichi every frame. Its guard
			// returns at once because the pending one is m_LoadingKunoichi, and cure is skipped
			// until the swap completes.
			if (this.m_Kunoichi != p.Kunoichi)
			{
				cGameManager.StartCoroutine(this.SetKunoichi(p.Kunoichi));
				return;
			}
			this.m_Kunoichi.cure();
		}

		public System.Collections.IEnumerator SetKunoichi(Samurai.App.Common.cKunoichi kuno)
		{
			// Does nothing if kuno is already current or already loading. After loading, the old
			// mark atlas is released, kuno becomes current and any playing voice is faded out.
			if (kuno != this.m_Kunoichi && kuno != this.m_LoadingKunoichi)
			{
				this.m_LoadingKunoichi = kuno;
				yield return cGameManager.StartCoroutine(kuno.loadMarkAtlas(false));
				// Clears the loading marker only if no newer request replaced it while the atlas
				// was loading.
				if (this.m_LoadingKunoichi == kuno)
				{
					this.m_LoadingKunoichi = null;
				}
				this.ReleaseMark();
				this.m_Kunoichi = kuno;

				this.StopVoice();
			}
		}

		private void ReleaseMark()
		{
			if(null != this.m_Kunoichi)
			{
				this.m_Kunoichi.releaseMarkAtlas();
				this.m_Kunoichi = null;
			}
		}

		public override void OnDestroy() {
			if( this.m_Banner != null ){
				this.m_Banner.Destroy( true );
			}
			this.ReleaseMark();
			this.StopVoice();

			this.SoundManager.ReleaseCueSheet(m_CueName);
		}

		private void UpdateCount(int count, string objStr)
		{
			if (count == 0)
			{
				var frame = m_Indexer.getGameObject(objStr + "Fram");
				CSTransform.SetSafeActive(frame, false);
				return;
			}

			string sprite = "st_badge0";
			var uiSprite = m_Indexer.getComponent<UISprite>(objStr + "Fram");
			if (count >= 10)
			{
				uiSprite.spriteName = sprite + "3";

				var data = uiSprite.GetAtlasSprite();
				uiSprite.width = data.width;
				uiSprite.height = data.height;
			}
			else
			{
				uiSprite.spriteName = sprite + "2";

				var data = uiSprite.GetAtlasSprite();
				uiSprite.width = data.width;
				uiSprite.height = data.height;
			}

			cUtility.searchIndexAndSetupComponent<UILabel>(
				m_Indexer
				, objStr
				, ( (UILabel text) =>
					{
						text.text = count.ToString();
					}
				)
			);

		}

		/// <summary>
		/// Picks a cue by server hour: 7–11 gives 0003, 12–18 gives 0004, 19–23 gives 0005, and 0–6
		/// falls through to 0006. For example, hour 5 returns "kunoichi_kyara_0006".
		/// </summary>
		public static string getTimeSignalVoice(){
			var gmi = cGameManager.GetInstance();
			var gs = gmi.ParamManager.GameServer;
			var time = gs.Time;
			if (time.Hour >= 7 && time.Hour < 12)
			{
				return "kunoichi_kyara_0003";
			}
			else if (time.Hour >= 12 && time.Hour < 19)
			{
				return "kunoichi_kyara_0004";
			}
			else if (time.Hour >= 19 && time.Hour < 24)
			{
				return "kunoichi_kyara_0005";
			}

			return "kunoichi_kyara_0006";
		}

		/// <summary>
		/// 通常の時報ボイスを再生する
		/// </summary>
		public void PlayTimeSignalVoice()
		{
			string	selecter  = Selecter;
			string	selecterL = SelecterLabel;
			this.m_CueName = getTimeSignalVoice();
			Samurai.App.Common.cSkinData.cKunoichiVoiceSkinData	kuno_voice
				= this.ParamManager.GetKunoichiVoiceSkinDataFromTime( "HomeVoice", this.m_Kunoichi.ID );
			// Skin data for the current kunoichi overrides the default selector and label; if
			// there is none, the constants are used.
			if( kuno_voice != null ){
				selecter  = kuno_voice.Selecter;
				selecterL = kuno_voice.SelecterLabel;
			}
			this.PlayVoice(
					selecter
					, selecterL
				      );
		}

		public void PlayCureMAXVoice()
		{
			this.m_CueName = "kunoichi_kyara_0041";
			this.PlayVoice();
		}

		public void PlayVoice(
				string	selecter    = ""
				, string	selecterLabel = ""
				)
		{
			// Stops any current voice immediately so that only one voice is held at a time.
			if (null != this.m_Voice)
			{
				this.m_Voice.AutoDestroy = true;
				this.m_Voice.StopImmediate();
				this.m_Voice = null;
			}

			Samurai.App.Common.eKunoichi kunoichi = base.ParamManager.Player.Kunoichi.ID;
			// The cue sheet comes from the player's kunoichi ID padded to three digits; for
			// example ID 5 gives "VO_KUNOICHI_005". m_CueName must be set before this call.
			string cuesheet = string.Format(SoundKunoichi, (int)kunoichi);
			this.m_Voice = this.SoundManager.PlayVoice(
					cuesheet,
					this.m_CueName,
					false,
					selecter,
					selecterLabel
					);
			if (this.m_Voice != null)
			{
				// AutoDestroy stays off while the reference is held, so Update can still read its
				// status; Update or the next PlayVoice turns it back on.
				this.m_Voice.AutoDestroy = false;
			}
		}

		/// <summary>
		/// Fades the voice out but keeps the reference, so m_Voice stays non-null until Update sees
		/// PlayEnd or PlayVoice replaces it.
		/// </summary>
		public void StopVoice()
		{
			if (this.m_Voice != null)
			{
				this.m_Voice.AutoDestroy = true;
				this.m_Voice.StopFade();
			}
		}

        /// <summary>
        /// Returns true whenever a voice reference is still held, including one that is fading out.
        /// </summary>
        public bool IsDestoryVoice()
        {
            if (this.m_Voice != null)
            {
                return true;
            }
            return false;
        }
		
		/// <summary>
		/// 共通の画面出し入れ演出 in & out
		/// </summary>

		public System.Collections.IEnumerator InOutAnim(
			int tweenGroup, // 利用するアウトポイントのグループ番号(/PrefabList/UI/Home/Anim02_PageIn)
			float delaytime = 0f       // 演出開始の遅れ時間
			)
		{
			if (delaytime > 0f) { yield return new UnityEngine.WaitForSeconds(delaytime); }
			m_Anim.Play(tweenGroup, null, false, true);
			while(m_Anim.IsPlaying) { yield return null; }
		}

        public override void Show(float delay = 0)
        {
            base.Show(delay);

            // The banner follows Show and Hide only when it exists and has at least one banner;
            // Show also starts the banner downloads.
            if (this.m_Banner != null && this.m_Banner.BannersCount > 0 )
            {
				this.m_Banner.StartDownloadBanners();
				this.m_Banner.Show( delay );
            }
        }

        public override void Hide(float delay = 0)
        {
            base.Hide(delay);

            if (this.m_Banner != null && this.m_Banner.BannersCount > 0)
            {
                this.m_Banner.Hide(delay);
            }
        }

		public void disableButton(){
			m_CurrentKunoichi.Mode = eBtnInputMode.Disable;
		}

		public void enableButton(){
			m_CurrentKunoichi.Mode = eBtnInputMode.Enable;
		}
	}
}
