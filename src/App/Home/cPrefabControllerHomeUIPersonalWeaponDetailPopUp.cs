/*
 * Shows a pop-up that lists the characters tied to a personal weapon and waits for the player to
 * close it. ExecPersonalWeaponDetailPopUp runs its whole life in order. Create builds the
 * thumbnails, the cell items and the pop-up prefab, and its Setup overload fills in the title,
 * names and atlases. execute then shows the dialog until the close or back button is pressed, and
 * the caller destroys it. When the weapon's CharacterType is eCharacterType.No001, one kunoichi
 * thumbnail and one cell are built. Otherwise there is one samurai thumbnail and one cell per
 * non-empty PersonalSamurai entry, held in arrays that match by index. m_isKunoichi, set in
 * Create, picks the same branch again in ReleaseAtlas.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Home
{
	/////////////////////////////////////////////////////////////
	// クラス定義(PersonalWeapon画面)
	/////////////////////////////////////////////////////////////
	public class cPrefabControllerHomeUIPersonalWeaponDetailPopUp : aPrefabController
	{
		private cWeapon m_Weapon;
		/// <summary>
		/// Set once in Create from the weapon's CharacterType; Setup, ReleaseAtlas and the choice
		/// of thumbnail array all follow it.
		/// </summary>
		private bool m_isKunoichi;
		private UIGrid m_Grid;
		private cMbUIControlButton m_CloseBtn;
		private UILabel m_Title;
		/// <summary>
		/// Filled only in the non-kunoichi branch, and matched by index to m_CellItem and to the
		/// samurai list passed to Setup.
		/// </summary>
		private cPrefabControllerCommonSamuraiThumb[] m_SamuraiThumb;
		private cPrefabControllerCommonKunoichiThumb m_KunoichiThumb;
		/// <summary>
		/// One cell per thumbnail: length 1 in the kunoichi branch, otherwise the count of
		/// non-empty PersonalSamurai entries.
		/// </summary>
		private cPrefabControllerHomeUIPersonalWeaponDetailPopUpItem[] m_CellItem;

		/////////////////////////////////////////////////////////////
		// Initialize
		/////////////////////////////////////////////////////////////
		public cPrefabControllerHomeUIPersonalWeaponDetailPopUp(aSceneController parentScene) : base(parentScene)
		{
		}

		/// <summary>
		/// 作成
		/// </summary>
		public IEnumerator Create(cWeapon weapon, eLayer layer = eLayer.UI)
		{
			m_Weapon = weapon;
			m_isKunoichi = (m_Weapon.Data.CharacterType == eCharacterType.No001);

			// Builds the root for the layer if it is missing, before anything is instantiated into
			// that layer.
			if(cUtility.GetRoot(layer) == null) {
				yield return cGameManager.StartCoroutine(cUtility.CreateRoot(layer));
			}

			if (m_isKunoichi)
			{
				//---専用武器の装備しているくのいちを生成
				m_KunoichiThumb = new cPrefabControllerCommonKunoichiThumb(ParentScene);
				yield return cGameManager.StartCoroutine(m_KunoichiThumb.create(layer, 1f));

				//---表示オブジェクト生成
				m_CellItem = new cPrefabControllerHomeUIPersonalWeaponDetailPopUpItem[1];
				yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIPersonalWeaponDetailPopUpItem.createArray(ParentScene, m_CellItem, layer));

				//---基本アルバムから初期表示用くのいちを取得
				cPlayer player = cGameManager.GetInstance().ParamManager.Player;
				cKunoichi kuno;
				// Kunoichi1 to Kunoichi4 pick the player's kunoichi at index 0 to 3; any other
				// weapon type leaves kuno null, which is still passed to Setup.
				switch (m_Weapon.Type)
				{
					case eWeaponType.Kunoichi1:
					kuno = player.getKunoichi(0);
					break;
					case eWeaponType.Kunoichi2:
					kuno = player.getKunoichi(1);
					break;
					case eWeaponType.Kunoichi3:
					kuno = player.getKunoichi(2);
					break;
					case eWeaponType.Kunoichi4:
					kuno = player.getKunoichi(3);
					break;
					default:
					kuno = null;
					break;
				}
			
				m_KunoichiThumb.setButtonMode(eBtnInputMode.NoInput);
				yield return cGameManager.StartCoroutine(m_KunoichiThumb.loadAtlas());
			
				cResourceManager rm = ParentScene.ResourceManager;
				cAssetBundle ab = rm.Load("UI/Home/UIPersonalWeaponDetailPopUp");
				while (ab.IsLoading)
				{
					yield return null;
				}
			
				// The pop-up prefab must be instantiated before the cells are parented under
				// m_Grid below, and m_Grid is assigned only in Awake.
				rm.InstantiatePrefabUI(ab.Object, this, layer);
				ab.Unload();
			
				AddChildPrefabController(m_CellItem[0]);
				AddChildPrefabController(m_KunoichiThumb);
			
				//---各プレハブのセットアップ
				m_CellItem[0].SetThumb(m_KunoichiThumb);
				m_CellItem[0].Object.transform.parent = m_Grid.transform;
				// Asks the grid to lay out its newly added child on its next update.
				m_Grid.repositionNow = true;
			
				yield return cGameManager.StartCoroutine(Setup(kuno));
			}
			else
			{
				//---専用武器の装備している武将のみのリストを作る
				List<cSamurai> sam_personal = new List<cSamurai>();
				// Entries equal to eSamurai.No000 are skipped; for example [A, No000, B] gives two
				// samurai, so two thumbnails and two cells.
				for(int i = 0; i < m_Weapon.Data.PersonalSamurai.Length; ++i) {
					eSamurai id = m_Weapon.Data.PersonalSamurai[i];
					if(id != eSamurai.No000) {
						cSamuraiData samData = cGameManager.GetInstance().ParamManager.getSamuraiData(id); 
						// Each listed samurai is built new from its data with 0 as the second
						// argument, not taken from the player's roster.
						cSamurai sam = new cSamurai(samData, 0);
						sam_personal.Add(sam);
					}	
				}
				
				//---専用武器の装備している武将生成
				m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb[sam_personal.Count];
				yield return cGameManager.StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(ParentScene, m_SamuraiThumb, layer, 1f, true));
				
				//---表示オブジェクト生成
				m_CellItem = new cPrefabControllerHomeUIPersonalWeaponDetailPopUpItem[sam_personal.Count];
				yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIPersonalWeaponDetailPopUpItem.createArray(ParentScene, m_CellItem, layer));
				
				cResourceManager rm = ParentScene.ResourceManager;
				cAssetBundle ab = rm.Load("UI/Home/UIPersonalWeaponDetailPopUp");
				while (ab.IsLoading)
				{
					yield return null;
				}
				
				rm.InstantiatePrefabUI(ab.Object, this, layer);
				ab.Unload();
				
				// Index i pairs cell i with thumbnail i; both arrays were sized to
				// sam_personal.Count, so they line up.
				for(int i=0; i<m_CellItem.Length; ++i) {
					AddChildPrefabController(m_CellItem[i]);
					AddChildPrefabController(m_SamuraiThumb[i]);
					
					//---各プレハブのセットアップ
					m_CellItem[i].SetThumb(m_SamuraiThumb[i]);
					m_CellItem[i].Object.transform.parent = m_Grid.transform;
				}
				m_Grid.repositionNow = true;

				yield return cGameManager.StartCoroutine(Setup(sam_personal));
			}

		}

		/// <summary>
		/// セットアップ
		/// </summary>
		private IEnumerator Setup(List<cSamurai> sam_personal)
		{
			//タイトルのセットアップ
			m_Title.text = Text.Get("HomeUIWeaponEquippedPersonal");
			
			// All thumbnail atlas loads are pooled and stepped together each frame until
			// cCoroutine.Run reports that none remain.
			ArrayList coroutineList = new ArrayList();
			for (int i = 0; i < m_CellItem.Length; ++i)
			{
				//--- 武将セットアップ
				m_CellItem[i].SetSamurai(sam_personal[i]);

				//--- 武将サムネイルセットアップ
				m_SamuraiThumb[i].setSamurai(sam_personal[i], eSamuraiThumbType.Simple);
				m_SamuraiThumb[i].setButtonMode(eBtnInputMode.NoInput);
				cCoroutine.Pool(m_SamuraiThumb[i].loadAtlas(), coroutineList);
			}
			while (cCoroutine.Run(coroutineList, 50))
			{
				yield return null;
			}
			
		}

		/// <summary>
		/// セットアップ
		/// </summary>
		private IEnumerator Setup(cKunoichi kunoichi)
		{
			//タイトルのセットアップ
			m_Title.text = Text.Get("HomeUIWeaponEquippedPersonal_Kunoichi");
			
			//--- くのいちセットアップ
			m_CellItem[0].SetKunoichi(kunoichi);
			// The kunoichi's atlas is loaded here in one awaited step, after the kunoichi is
			// assigned; loadAtlas also ran once in Create, before any kunoichi was set.
			m_KunoichiThumb.setKunoichi(kunoichi);
			m_KunoichiThumb.setButtonMode(eBtnInputMode.NoInput);
			yield return cGameManager.StartCoroutine(m_KunoichiThumb.loadAtlas());
		}

		/// <summary>
		/// Releases the thumbnail atlases by the same branch as Create, using m_isKunoichi; the
		/// samurai thumbnails are released together through the same pooling that Setup uses.
		/// </summary>
		public IEnumerator ReleaseAtlas()
		{
			if (m_isKunoichi)
			{
				yield return cGameManager.StartCoroutine(m_KunoichiThumb.releaseAtlas());
			}
			else
			{
				ArrayList coroutineList = new ArrayList();
				for (int i = 0; i < m_CellItem.Length; ++i)
				{
					cCoroutine.Pool(m_SamuraiThumb[i].releaseAtlas(), coroutineList);
				}
				while (cCoroutine.Run(coroutineList, 50))
				{
					yield return null;
				}
			}
		}

		/// <summary>
		/// アニメーション実行
		/// </summary>
		private IEnumerator execute()
		{
			//---開始
			Show();
			
			//--- SE再生開始
			SoundManager.PlaySE("se009");

			//---ボタンが押されるのを待つ
			while(true)
			{
				// Checked once per frame; the Release state of the close button or the back button
				// ends the wait.
				if(m_CloseBtn.State == eBtnState.Release || BackButton) {
					break;
				}
				yield return null;
			}
			
			//---終了
			Hide();

			//--- 閉じたSE再生開始
			SoundManager.PlaySE("se003");

			//---フェードが終わるのを待つ
			while (IsPlaying)
			{
				// Atlases are released only once IsPlaying clears, so the thumbnails keep their
				// textures while the hide runs.
				yield return null;
			}
			
			//--- Atlasを解放
			yield return cGameManager.StartCoroutine(ReleaseAtlas());
		}

		/////////////////////////////////////////////////////////////
		// Override
		/////////////////////////////////////////////////////////////

		/// <summary>
		/// 初期化開始（非同期関数）
		/// </summary>
		///
		public override void Awake()
		{
			// Finds the grid, close button and title by name through the prefab's indexer; Create
			// and Setup read these fields.
			cMbUIControlIndexer ref_indexer = Object.GetComponent<cMbUIControlIndexer>();

			//--- オブジェクトの参照取得
			m_Grid = ref_indexer.getComponent<UIGrid>("Grid");
			m_CloseBtn = ref_indexer.getComponent<cMbUIControlButton>("CloseBtn");
			m_Title = ref_indexer.getComponent<UILabel>("Title");
			ShowInit();
		}

		/// <summary>
		/// 初期化終了（非同期関数）
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			if (!IsInitialize)
			{
				return;
			}

			if (IsPlaying)
			{
				return;
			}
		}

		/// <summary>
		/// 専用武器詳細ポップアップ
		/// </summary>
		/// <returns>The personal weapon detail pop up.</returns>
		/// <param name="weapon">Weapon.</param>
		/// <param name="parent">Parent.</param>
		/// <param name="layer">Layer.</param>
		public static IEnumerator ExecPersonalWeaponDetailPopUp(cWeapon weapon, aSceneController parent, eLayer layer = eLayer.UI)
		{
			//--- 引数チェック
			if(weapon == null) yield break;
			// Returns without showing anything when the weapon has neither SpecialData nor
			// PersonalData and its CharacterType is not No001; a No001 weapon passes even without
			// either one.
			if(weapon.Data.SpecialData == null && weapon.Data.PersonalData == null && weapon.Data.CharacterType != eCharacterType.No001) yield break;

			//--- ダイアログ表示開始
			cPrefabControllerHomeUIPersonalWeaponDetailPopUp ui = new cPrefabControllerHomeUIPersonalWeaponDetailPopUp(parent);

			//--- 作成
			yield return cGameManager.StartCoroutine(ui.Create(weapon, layer));

			//--- 初期化待ち
			while (!ui.IsInitialize)
			{
				// execute starts only after the pop-up reports IsInitialize.
				yield return null;
			}

			//--- ダイアログ表示
			yield return cGameManager.StartCoroutine(ui.execute());
			
			//--- 開放
			ui.Destroy();
			// Destroy runs only after execute returns, which is after the atlases have been
			// released.
			ui = null;
		}
		
	}
}
