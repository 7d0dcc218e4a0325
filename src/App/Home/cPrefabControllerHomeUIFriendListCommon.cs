/*
 * Loads the shared header prefab of the friend-list screens and reports its return and menu
 * buttons. Update copies each button's Release state into a flag every frame, once initialised and
 * while IsPlaying is false.
 */
namespace Samurai.App.Home
{
	using UI;
	using App.Common;
	using System.Collections;

	public class cPrefabControllerHomeUIFriendListCommon : aPrefabController
	{
		// 内部コンポーネント .
		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_ReturnButton;
		private bool m_pressReturn;
		private cMbUIControlButton m_MenuButton;
		private bool m_pressMenu;

		public cPrefabControllerHomeUIFriendListCommon(aSceneController parentScene) : base(parentScene)
		{
		}

		public bool PressReturn
		{
			get
			{
				// The back button from the base class counts as a return press as well.
				return m_pressReturn || BackButton;
			}
		}

		public bool PressMenu
		{
			get
			{
				return m_pressMenu;
			}
		}

		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;

			cAssetBundle ab = rm.Load("UI/Home/UIFriendListCommon", false);
			while (ab.IsLoading == true) yield return null;

			// Prefabからゲームオブジェクトを作成 .
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);

			ab.Unload(false);
		}

	//-------------------------------------------------------------
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_ReturnButton = m_Indexer.getUIController<cMbUIControlButton>("ReturnButton");
			m_MenuButton = m_Indexer.getUIController<cMbUIControlButton>("MenuButton");

			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if (IsInitialize == false)
			{
				return;
			}

			if (IsPlaying == true)
			{
				return;
			}

			m_pressReturn = (eBtnState.Release == m_ReturnButton.State);
			m_pressMenu = (eBtnState.Release == m_MenuButton.State);

		}
	}
}
