/*
 * Shows a gift-receive dialog and reports whether the player chose to receive the gift. create
 * builds an item thumbnail, instantiates the dialog prefab and fills it from the gift; the error
 * flag switches the dialog to an explanation-only form with an OK button. Awake looks up the
 * labels, buttons and item anchor in the prefab, and create relies on them. Update copies each
 * button's Release state into a flag once per frame. execute polls those flags until a choice is
 * made, and Result then holds it.
 */
namespace Samurai.App.Home {
	public class cPrefabControllerHomeUIGiftGet : aPrefabController {
		private UILabel m_Title;
		private UILabel m_Text;
		private UILabel m_Text2;
		private UILabel m_Count;
		private UnityEngine.GameObject m_ItemObject;

		private Samurai.App.Common.cPrefabControllerCommonItemThumb m_Thumb;
		private Samurai.UI.cMbUIControlButton m_ReceiveButton;
		private Samurai.UI.cMbUIControlButton m_CancelButton;
		private Samurai.UI.cMbUIControlButton m_OKButton;
		private UnityEngine.GameObject m_ReceiveButtonObj;
		private UnityEngine.GameObject m_OKButtonObj;
		private bool	m_ReceivePress;
		private bool	m_CancelPress;
		private bool	m_OKPress;
		private bool	m_Result;

		public cPrefabControllerHomeUIGiftGet( aSceneController parentScene ):
		base( parentScene ){
		}

		/// <summary>
		/// Order matters: the thumbnail is created first, but it can only be parented under
		/// m_ItemObject after the prefab is instantiated and its parts are looked up.
		/// </summary>
		public System.Collections.IEnumerator create(
				Samurai.App.Common.cPresentItem gift
				, bool		error
				){
			cResourceManager	rm = this.ParentScene.ResourceManager;

			this.m_Thumb = new Samurai.App.Common.cPrefabControllerCommonItemThumb( this.ParentScene );
			yield return cGameManager.StartCoroutine( this.m_Thumb.create( eLayer.UI, 1.0f ) );

			cAssetBundle	ab = rm.Load( "UI/Home/UIGiftGet", false );
			while( ab.IsLoading ){
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );

			// Numerical categories use the Simple thumbnail type and every other category uses
			// None.
			if( Samurai.App.Common.cItem.checkNumerical( gift.Category ) ){
				this.m_Thumb.setItem( gift, Samurai.App.Common.eItemThumbType.Simple );
			} else {
				this.m_Thumb.setItem( gift, Samurai.App.Common.eItemThumbType.None );
			}
			yield return cGameManager.StartCoroutine( this.m_Thumb.loadAtlas() );
			this.m_Thumb.Object.transform.parent
				= this.m_ItemObject.transform;
			this.m_Thumb.Object.transform.localPosition = UnityEngine.Vector3.zero;
			this.m_Thumb.Object.transform.localScale = new UnityEngine.Vector3( 1.0f, 1.0f, 1.0f );
			base.AddChildPrefabController( this.m_Thumb );

			string	count_text = Samurai.App.Common.Utility.getItemNameWithCounterSuffix(
					gift.Category
					, gift.Name
					, gift.ID, gift.Count
					);
			this.m_Count.text = count_text;
			this.m_Text.text = gift.Comment;
			string	title_text = Text.Get("HomeGiftReceiveTitle1");
			// In error mode the Receive button is hidden and Text2 gives the reason: "received"
			// when gift.Got is set, otherwise a "full" message chosen by category, with a generic
			// one for any category not listed.
			if( error ){
				CSTransform.SetSafeActive( this.m_ReceiveButtonObj, false );
				if( gift.Got ){
					this.m_Text2.text = Text.Get("HomeGiftReceived");
					title_text = Text.Get("HomeGiftReceiveTitle2");
				} else {
					if( gift.Category == Samurai.App.Common.eItemCategory.Samurai ){
						this.m_Text2.text = Text.Get("HomeGiftFullSamurai");
					} else if( gift.Category == Samurai.App.Common.eItemCategory.Weapon ){
						this.m_Text2.text = Text.Get("HomeGiftFullWeapon");
					} else if( gift.Category == Samurai.App.Common.eItemCategory.PlayerLife ){
						this.m_Text2.text = Text.Get("HomeGiftFullLife");
					} else {
						this.m_Text2.text = Text.Get("HomeGiftFull");	
					}
				}
			} else {
				this.m_Title.text = Text.Get("HomeGiftReceiveTitle1");
				// Without an error the OK button, its container and the Text2 reason line are
				// hidden, which leaves Receive and Cancel.
				CSTransform.SetSafeActive( this.m_OKButton.gameObject, false );
				CSTransform.SetSafeActive( this.m_OKButtonObj, false );
				CSTransform.SetSafeActive( this.m_Text2.gameObject, false );
			}
			// Sets the final title in both branches: the second title only when error is set and
			// the gift was already got, otherwise the first.
			this.m_Title.text = title_text;
		}

		public override void OnDestroy(){
			this.m_Thumb.releaseAtlas();
		}

		public override void Awake(){
			base.m_childHideOff = true;

			Samurai.UI.cMbUIControlIndexer	indexer = this.Object.GetComponent< Samurai.UI.cMbUIControlIndexer >();

			this.m_ItemObject = indexer.getGameObject("Item");

			this.m_Title = indexer.getGameObject("Title").GetComponent<UILabel>();
			this.m_Text = indexer.getGameObject("Text").GetComponent<UILabel>();
			this.m_Text2 = indexer.getGameObject("Text2").GetComponent<UILabel>();
			this.m_Count = indexer.getGameObject("Count").GetComponent<UILabel>();

			this.m_ReceiveButton = indexer.getGameObject("Receive").GetComponent< Samurai.UI.cMbUIControlButton >();
			this.m_ReceiveButtonObj = indexer.getGameObject("ReceiveObj");
			this.m_CancelButton = indexer.getGameObject("Cancel").GetComponent< Samurai.UI.cMbUIControlButton >();
			this.m_OKButton = indexer.getGameObject("Ok").GetComponent< Samurai.UI.cMbUIControlButton >();
			this.m_OKButtonObj = indexer.getGameObject("AfterReceiveObj");

			base.ShowInit();
		}

		public override void Start(){
			base.InitializeEnd();
		}

		/// <summary>
		/// Flags are refreshed only after initialization and while no show or hide animation is
		/// playing, so presses during transitions are ignored.
		/// </summary>
		public override void Update(){
			if( !base.IsInitialize ){ return; }
			if( base.IsPlaying ){ return; }
			this.m_CancelPress = this.m_CancelButton.State == eBtnState.Release;
			this.m_ReceivePress = this.m_ReceiveButton.State == eBtnState.Release;
			this.m_OKPress = this.m_OKButton.State == eBtnState.Release;
		}
		/// <summary>
		/// Result starts false and becomes true only when Receive ends the loop; OK, Cancel and the
		/// back button all leave it false.
		/// </summary>
		public System.Collections.IEnumerator execute(){

			this.m_Result = false;

			SoundManager.PlaySE("se009");
		
			while( !base.IsInitialize ){ yield return null; }

			this.Show();

			while( true ){
				// Yields before checking so that Update has sampled the buttons at least once
				// after Show.
				yield return null;
				if( this.m_OKPress || this.m_CancelPress || this.BackButton ){
					break;
				}
				if( this.m_ReceivePress ){
					this.m_Result = true;
					break;
				}
			}

			// Waits for the hide animation to finish, so callers can read Result once this
			// coroutine completes.
			this.Hide();
			while( base.IsPlaying ){ yield return null; }
		}

		public bool Result {
			get { return	this.m_Result; }
		}
	}
}
