/*
 * Wraps the shared header prefab of the kunoichi detail screens. Create loads the asset bundle,
 * yields until it finishes loading, instantiates the prefab on the UI_Over layer and then unloads
 * the bundle. Awake, which runs on that instantiated object, looks up four buttons by name through
 * the prefab's indexer. Callers then poll the Press properties from their own update loop, and
 * ShowButtons toggles the detail and dress buttons as a pair.
 */
namespace Samurai.App.Home
{
	//=========================================================================================
	public class cPrefabControllerHomeUIKunoichiDetailCommon : aPrefabController
	{
		/// <summary>
		/// Resolved in Awake from the instantiated object; every button field below is filled
		/// through it, so the fields are unset until Create has finished.
		/// </summary>
		private Samurai.UI.cMbUIControlIndexer m_Indexer = null;

		private Samurai.UI.cMbUIControlButton m_MenuButton = null;
		private Samurai.UI.cMbUIControlButton m_ReturnButton = null;

		private Samurai.UI.cMbUIControlButton m_DetailButton = null;
		private Samurai.UI.cMbUIControlButton m_DressButton = null;

		public cPrefabControllerHomeUIKunoichiDetailCommon(aSceneController parentScene) : base(parentScene) { }

		//=========================================================================================

		public bool PressMenu
		{
			get
			{
				// Input is polled rather than pushed: a tap is only noticed if a caller reads the
				// property in its own update.
				return m_MenuButton.SafeCheckTap();
			}
		}

		public bool PressReturn
		{
			get
			{
				return m_ReturnButton.SafeCheckTap();
			}
		}

		public bool PressDetail
		{
			get
			{
				return m_DetailButton.SafeCheckTap();
			}
		}

		public bool PressDress
		{
			get
			{
				return m_DressButton.SafeCheckTap();
			}
		}

		//=========================================================================================

		public System.Collections.IEnumerator Create()
		{
			cResourceManager	rm	= this.ParentScene.ResourceManager;
			cAssetBundle		ab	= rm.Load("UI/Home/UIKunoichiDetailCommon", false);
			while (ab.IsLoading)
			{
				yield return null;
			}

			// The prefab is read from ab.Object, so Unload comes only after instantiation.
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			ab.Unload(false);
		}

		public void ShowButtons( bool show )
		{
			// The parent of each button is toggled, not the button itself, so anything grouped
			// with the button under that parent shows or hides along with it.
			CSTransform.SetSafeActive(CSTransform.GetParent( m_DetailButton.gameObject), show);
			CSTransform.SetSafeActive(CSTransform.GetParent( m_DressButton.gameObject), show);
		}

		//=========================================================================================

		//---------------------------------------------------------------------
		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

			m_MenuButton	= m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("MenuButton");
			m_ReturnButton	= m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("ReturnButton");

			m_DetailButton	= m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("DetailButton");
			m_DressButton	= m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("DressButton");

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
			// There is no per-frame work here, because input is exposed through the Press
			// properties instead.
			if (!this.IsInitialize)
			{
				return;
			}

			if (this.IsPlaying)
			{
				return;
			}

		}
	}
}
