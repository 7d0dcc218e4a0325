/*
 * Shows a kunoichi's profile dialog. Create loads the dialog bundle, waits for it, instantiates it
 * on the UI layer and unloads the bundle. Awake then finds the close and back buttons. Set copies
 * twelve profile fields from kuno.Data into labels looked up by name. Update samples both buttons
 * each unpaused frame into flags, and ClosePress merges those flags for the owning scene to poll.
 */
using UnityEngine;

namespace Samurai.App.Home
{

	//=========================================================================================
	public class cPrefabControllerHomeUIKunoichiDetailDialog : aPrefabController
	{
		private Samurai.UI.cMbUIControlIndexer m_Indexer = null;

		private Samurai.UI.cMbUIControlButton m_CloseButton = null;
		private Samurai.UI.cMbUIControlButton m_BackButon = null;

		/// <summary>
		/// These flags are rewritten on every unpaused Update, so they are true only on frames
		/// where the button reports Release. While the controller is initializing or playing, they
		/// keep their last value.
		/// </summary>
		private bool m_ClosePress = false;
		private bool m_BackPress = false;

		public cPrefabControllerHomeUIKunoichiDetailDialog(aSceneController parentScene) : base(parentScene) {	}

		//=========================================================================================

		public bool ClosePress
		{
			get
			{
				// Either button closes the dialog; the caller cannot tell which one was used.
				return m_ClosePress || m_BackPress;
			}
		}

		//=========================================================================================
		public System.Collections.IEnumerator Create()
		{
			cResourceManager	rm	= this.ParentScene.ResourceManager;
			cAssetBundle		ab	= rm.Load("UI/Home/UIKunoichiDetailDialog", false);
			while (ab.IsLoading)
			{
				yield return null;
			}

			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
			ab.Unload(false);
		}

		public void Set( Common.cKunoichi kuno )
		{
			// Set relies on m_Indexer, which Awake assigns, so it has to be called after Create
			// has completed. The month is passed as format argument 0 and the day as argument 1 of
			// the localized birthday text.
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"Birthday",(text)=>
			{
				text.text = string.Format(Text.Get("KunoichiDetailProfileBD"), kuno.Data.BirthMonth,kuno.Data.Birthday);
			});
			
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"Height",(text)=>
			{
				text.text = kuno.Data.Height;
			});
			
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"Weight",(text)=>
			{
				text.text = kuno.Data.Weight;
			});
			
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"Size",(text)=>
			{
				// Bust, waist and hip are passed as arguments 0, 1 and 2 of one localized format
				// string.
				text.text = string.Format(Text.Get("KunoichiDetailProfile3Size"), kuno.Data.Bust, kuno.Data.Waist, kuno.Data.Hip);
			});
			
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"Constellation",(text)=>
			{
				text.text = kuno.Data.Constellation;
			});
			
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"BloodType",(text)=>
			{
				text.text = kuno.Data.BloodType;
			});

			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"From",(text)=>
			{
				text.text = kuno.Data.From;
			});
			
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"FavoriteThings",(text)=>
			{
				text.text = kuno.Data.FavoriteThings;
			});

			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"Hobby",(text)=>
			{
				text.text = kuno.Data.Hobby;
			});

			
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"Comment",(text)=>
			{
				text.text = kuno.Data.Comment;
			});

			
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"CVName",(text)=>
			{
				text.text = kuno.Data.VoiceActor;
			});
			
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"IllustName",(text)=>
			{
				text.text = kuno.Data.Illustrator;
			});
		}
		//=========================================================================================

		//---------------------------------------------------------------------
		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

			GameObject closeButtonObj = m_Indexer.getGameObject("CloseButton");
			// The close button is reached through its game object and GetSafeComponent. The back
			// button below is fetched with the indexer's getComponent directly.
			m_CloseButton	= CSTransform.GetSafeComponent<Samurai.UI.cMbUIControlButton>(closeButtonObj);

			m_BackButon = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("BackButton");

			this.ShowInit();
		}

		//---------------------------------------------------------------------
		public override void Start()
		{
			this.InitializeEnd();
		}

		//---------------------------------------------------------------------
		public override void Update()
		{
			if (!this.IsInitialize)
			{
				return;
			}

			if (this.IsPlaying)
			{
				return;
			}

			// This compares against the Release state instead of using a tap check, so the close
			// signal depends on how the button reports that state.
			m_ClosePress	= m_CloseButton.State == eBtnState.Release;
			m_BackPress	= m_BackButon.State == eBtnState.Release;
		}

	}
}
