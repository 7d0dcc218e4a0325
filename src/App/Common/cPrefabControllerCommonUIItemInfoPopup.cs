/*
 * Shows a detail popup for an item picked from a thumbnail. Weapons open a weapon window built
 * inside this popup, samurai open the samurai detail popup, runes can open the rune detail screen,
 * and other categories open the simple item detail view. For weapons, Create loads this popup's
 * prefab, builds either the material window or the regular weapon window under WindowParent, and
 * keeps that window's release and lock-check delegates. Execute shows the popup and waits for a
 * close tap, a back-filter tap, the back button or RequestExit. It then hides the popup and runs
 * the stored release coroutine. ExecWeaponInfoPopup runs Create, waits for initialization, runs
 * Execute and then calls Destroy, in that order.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Home;

namespace Samurai.App.Common {
	/// <summary>
	/// アイテムの詳細情報ポップアップ.
	/// </summary>
	public class cPrefabControllerCommonUIItemInfoPopup : aPrefabController {
		private cMbUIControlButton m_CloseBtn;
		private cMbUIControlButton m_BackFilterBtn;

		//生成物を配置するルート.
		private GameObject m_WindowParent;
		//生成物. 武器. 武器素材.
		private aPrefabController m_WindowPrefab;
		//このクラスのスクリプトを持つScene.
		private aSceneController m_ParentScene;

		/// <summary>
		/// Set by RequestExit. Execute's wait loop checks it once per frame, so the popup can close
		/// without any tap.
		/// </summary>
		private bool m_RqExit;

		/// <summary>
		/// Set by OnDestroy. Create checks it once its prefab load finishes, so a popup destroyed
		/// during loading releases instead of building its inner window.
		/// </summary>
		private bool m_Destroy;

		/// <summary>
		/// Release coroutine of the inner window that Create built. Execute runs it only after the
		/// hide animation has finished.
		/// </summary>
		private System.Func<IEnumerator> m_FinishFunc;
		/// <summary>
		/// Set only for the regular weapon window. While it returns true, Execute ignores every
		/// close input.
		/// </summary>
		private System.Func<bool> m_CheckLockFunc;

		/// <summary>
		/// コンストラクタ.
		/// HOME画面から呼ぶには、HomeMainに作成する.
		/// HOME画面から呼ぶには、該当Sceneの親クラスを指定する.
		/// </summary>
		public cPrefabControllerCommonUIItemInfoPopup( aSceneController parentScene ) : base( parentScene )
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
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			m_CloseBtn = indexer.getComponent<cMbUIControlButton>("CloseBtn");
			m_BackFilterBtn = indexer.getComponent<cMbUIControlButton>( "BackFilterBtn" );
			m_WindowParent = indexer.getGameObject("WindowParent");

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
			if( true == this.IsPlaying ){
				return;
			}
		}

		/// <summary>
		/// Create this instance.
		/// 生成.
		/// </summary>
		public IEnumerator Create( cWeapon wep, eLayer layer )
		{
			// The root for the target layer is created on demand before anything is instantiated
			// into it.
			GameObject root = cUtility.GetRoot( layer );
			if( null == root ){
				yield return cGameManager.StartCoroutine( cUtility.CreateRoot( layer ) );
			}

			cResourceManager manager = this.ParentScene.ResourceManager;
			cAssetBundle ab = null;
			{//この中で使うものを読み込む.
				ab = manager.Load( "UI/Common/UIItemInfoPopup", false );

				// Polls once per frame until the bundle has loaded. The bundle is kept until the
				// end of Create and is unloaded on both the destroyed path and the normal path.
				while( true == ab.IsLoading ){
					yield return null;
				}
				manager.InstantiatePrefabUI( ab.Object, this, layer );
			}
			if( true == m_Destroy ){
				this.ReleaseObject();
			}else{
				// Material weapons get the material window, which supplies no lock check. Every
				// other weapon gets the weapon window, whose CheckLocked can keep the popup open.
				if( true == wep.Data.IsMaterial ){
					cPrefabControllerCommonUIItemInfoPopupMaterialWeapon windowPrefab = new cPrefabControllerCommonUIItemInfoPopupMaterialWeapon( this.ParentScene );
					m_FinishFunc = windowPrefab.ReleaseAtlas;
					yield return cGameManager.StartCoroutine( windowPrefab.Create( wep, layer ) );
					// The window's Create coroutine can end before the window is initialized, so
					// this waits before reparenting the window under WindowParent and registering
					// it as a child controller.
					while( false == windowPrefab.IsInitialize ){
						yield return null;
					}
					m_WindowPrefab = windowPrefab;
					m_WindowPrefab.Object.transform.parent = m_WindowParent.transform;
					this.AddChildPrefabController( m_WindowPrefab );
				}else{
					cPrefabControllerCommonUIItemInfoPopupWeapon windowPrefab = new cPrefabControllerCommonUIItemInfoPopupWeapon( this.ParentScene );
					m_FinishFunc = windowPrefab.ReleaseAtlas;
					m_CheckLockFunc = windowPrefab.CheckLocked;
					yield return cGameManager.StartCoroutine( windowPrefab.Create( wep, layer ) );
					while( false == windowPrefab.IsInitialize ){
						yield return null;
					}
					m_WindowPrefab = windowPrefab;
					m_WindowPrefab.Object.transform.parent = m_WindowParent.transform;
					this.AddChildPrefabController( m_WindowPrefab );
				}
			}
			ab.Unload( false );
		}

		/// <summary>
		/// Objectを削除する.
		/// </summary>
		private void ReleaseObject()
		{
			// Null when OnDestroy runs before Create has built the inner window.
			if( null != m_WindowPrefab ){
				m_WindowPrefab.Destroy( true );
			}
		}

		/// <summary>
		/// Timer.onDestoy from scene.
		/// 継承先はoverrideすること.
		/// 破棄時にSceneから呼ばれるが、Gameobjectにアタッチされている場合には、呼ばれない.
		/// </summary>
		public override void OnDestroy() 
		{
			// The release happens first and the flag is set second, so a Create that is still
			// loading sees m_Destroy and releases on its own path.
			this.ReleaseObject();
			m_Destroy = true;
		}

		/// <summary>
		/// 表示.
		/// </summary>
		public IEnumerator Execute()
		{
			this.Show();
			SoundManager.PlaySE( "se009" );

			// Waits for the show animation to finish before any input is read.
			while( true == this.IsPlaying ){
				yield return null;
			}

			// The yield comes first in each pass, so input is read starting one frame after the
			// show animation ends. Setting m_RqExit ends the loop without a tap.
			while( false == m_RqExit ){
				yield return null;

				// The null check lets material windows, which have no lock function, skip the lock
				// test. While locked, the loop simply continues.
				if( null != m_CheckLockFunc && m_CheckLockFunc() ){
					//何もしない.
				}else if( m_CloseBtn.SafeCheckTap() || m_BackFilterBtn.SafeCheckTap() || this.BackButton ){
					break;
				}
			}

			// Both the tap path and the RequestExit path reach this point.
			this.Hide();
			SoundManager.PlaySE( "se003" );

			while( true == this.IsPlaying ){
				yield return null;
			}
			// Runs only after the hide animation has finished. It stays null if Create never built
			// an inner window.
			if( null != m_FinishFunc ){
				yield return m_FinishFunc();
			}
		}

		/// <summary>
		/// このポップアップが出ている間にボタンを押せるポップアップを出す際に、こちらのポップアップは閉じられるようにするー.
		/// </summary>
		public void RequestExit()
		{
			m_RqExit = true;
		}

		/// <summary>
		/// 外部データを解放します.
		/// </summary>
		public IEnumerator ReleaseAtlas()
		{
			// Yields nothing and finishes at once.
			yield break;
		}

		/// <summary>
		/// 武器情報ポップアップ.
		/// </summary>
		public static IEnumerator ExecWeaponInfoPopup( aSceneController parentScene, cWeapon wp, eLayer layer = eLayer.UI_Over )
		{
			// A null weapon opens nothing.
			if( null == wp ){
				yield break;
			}
			cPrefabControllerCommonUIItemInfoPopup prefab = new cPrefabControllerCommonUIItemInfoPopup( parentScene );

			yield return cGameManager.StartCoroutine( prefab.Create( wp, layer ) );

			while( false == prefab.IsInitialize ){
				yield return null;
			}

			yield return cGameManager.StartCoroutine( prefab.Execute() );
			// Called after Execute has returned, so the inner window's release coroutine has
			// already run.
			prefab.Destroy( true );
			prefab = null;
		}

		/// <summary>
		/// 侍情報ポップアップ.
		/// </summary>
		public static IEnumerator ExecSamuraiInfoPopup( aSceneController parentScene, cSamurai sam, eLayer layer = eLayer.UI_Over )
		{
			// The flags passed here are is_home true and quest, PvP and tower false. The samurai's
			// MP is therefore set as at quest start before the popup is shown.
			yield return cGameManager.StartCoroutine( cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp( sam, parentScene, layer, true, false, false, false ) );
		}

		/// <summary>
		/// アイテム情報ポップアップ.
		/// </summary>
		public static IEnumerator ExecItemInfoPopup( aSceneController parentScene, cItem item, eLayer layer = eLayer.UI_Over )
		{
			yield return cGameManager.StartCoroutine( cPrefabControllerHomeUIItemDetail.ShowDetail( item, parentScene, layer, cPrefabControllerHomeUIItemDetail.eMode.Simple, true ) );
		}

		/// <param name="isRuneDetail">ここにfalseを渡すと侍頭巾の場合は強化画面へは遷移せず、素材のものを表示する.</param>
		public static IEnumerator ExecItemThumbInfoPopup( aSceneController parentScene, cItem item, eLayer layer = eLayer.UI_Over, bool isRuneDetail = false )
		{
			if( item == null ){
				yield break;
			}
			// Weapon and Samurai build an instance from item.ID. Rune can open the rune detail
			// screen. The categories that only break out of the switch open nothing. All remaining
			// categories, default included, open the simple item detail view.
			switch( item.Category ){
			case eItemCategory.Weapon:
				{
					cWeapon wp = new cWeapon( ( eWeapon )item.ID, 0 );
					yield return cGameManager.StartCoroutine( cPrefabControllerCommonUIItemInfoPopup.ExecWeaponInfoPopup( parentScene, wp, layer ) );
					yield break;
				}
			case eItemCategory.Samurai:
				{
					// A samurai ID that has no parameter data opens nothing.
					cSamuraiData data = parentScene.ParamManager.getSamuraiData( ( eSamurai )item.ID );
					if( data == null ){
						yield break;
					}
					cSamurai sam = new cSamurai( data, 0 );
					if( null == sam ){
						yield break;
					}
					yield return cGameManager.StartCoroutine( cPrefabControllerCommonUIItemInfoPopup.ExecSamuraiInfoPopup( parentScene, sam, layer ) );
					yield break;
				}
			case eItemCategory.Gem:
				break;
			case eItemCategory.Point:
				break;
			case eItemCategory.MultiContinue:
				break;
			case eItemCategory.PlayerExp:
				break;
			case eItemCategory.Medal:
				break;
			case eItemCategory.PlayerLife:
				break;
			case eItemCategory.ItemPack:
				break;
			case eItemCategory.Rune:
				{
					// item.Count is cast to uint and used to look up an owned rune. When a rune is
					// found, its detail screen opens in place of the simple item view.
					if( isRuneDetail ){
						//UuIDが特定できるなら、強化画面を開く.
						cRune owned = cGameManager.GetInstance().ParamManager.Player.findRune( (uint)item.Count );
						if( owned != null ){
							cPrefabControllerHomeUIRuneDetail detail = new cPrefabControllerHomeUIRuneDetail( parentScene );

							yield return detail.Create( eLayer.UI_Over );
							yield return detail.SetRune( owned, null, cPrefabControllerHomeUIRuneDetail.State.None );
							yield return detail.Execute();

							yield break;
						}
					}
					yield return cPrefabControllerCommonUIItemInfoPopup.ExecItemInfoPopup( parentScene, item, layer );
					yield break;
				}
			case eItemCategory.SoulCoin:
				break;
			case eItemCategory.SkillCoin:
				break;
			case eItemCategory.Money:
				break;
			case eItemCategory.Kunoichi:
			case eItemCategory.WeaponProgress:
			case eItemCategory.Enemy:
			case eItemCategory.Key:
			case eItemCategory.Drill:
			case eItemCategory.BattleCure:
			case eItemCategory.SkipTicket:
			case eItemCategory.KunoichiSkin:
			default:
				yield return cGameManager.StartCoroutine( cPrefabControllerCommonUIItemInfoPopup.ExecItemInfoPopup( parentScene, item, layer ) );
				yield break;
			}
		}

		/// <summary>
		/// アイテム情報ポップアップ.
		/// </summary>
		public static IEnumerator ExecItemThumbInfoPopup( cPrefabControllerCommonItemThumb thumb, eLayer layer = eLayer.UI_Over, bool isRuneDetail = false )
		{
			// Delegates to the item overload, using the thumbnail's own scene and item.
			if( thumb == null ){
				yield break;
			}

			yield return cGameManager.StartCoroutine( cPrefabControllerCommonUIItemInfoPopup.ExecItemThumbInfoPopup( thumb.ParentScene, thumb.Item, layer, isRuneDetail ) );
		}

		/// <summary>
		/// ポップアップはできますか？.
		/// </summary>
		public static bool CanExecItemThumbInfoPopup( cPrefabControllerCommonItemThumb thumb )
		{
			if( thumb == null ){
				return false;
			}
			return cPrefabControllerCommonUIItemInfoPopup.CanExecItemThumbInfoPopup( thumb.Item );
		}

		/// <summary>
		/// ポップアップはできますか？.
		/// </summary>
		public static bool CanExecItemThumbInfoPopup( cItem item )
		{
			if( item == null ){
				return false;
			}
			// Categories that checkNumerical reports as numerical get no popup. Any other non-null
			// item is accepted.
			if( cItem.checkNumerical( item.Category ) ){
				return false;
			}
			return true;
		}
	}
}
