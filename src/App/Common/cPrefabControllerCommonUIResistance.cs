/*
 * Shows a popup of one samurai's or enemy's resistances, with an optional thumbnail and name, and
 * closes it when the back button or the backdrop filter is tapped. A Create overload loads the
 * shared prefab, picks the layout, hands the actor to the resistance component and can add a child
 * thumbnail controller. Execute then runs the open/wait/close cycle. Update only raises m_Exit,
 * which Execute waits on, and it ignores input while the popup or its window animations are
 * playing. The thumbnail atlases are started in Execute and released at the end of it, or around a
 * samurai switch in SetupSamurai. ExecuteResistancePopup wraps the whole sequence: create with a
 * thumbnail, execute, then destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.UICommon;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIResistance : aPrefabController
	{
		/// <summary>
		/// Layout ids written to m_LayoutController.Type: 0 is used when no thumbnail is shown, 1
		/// when it is.
		/// </summary>
		private const int LayoutID_NoThumb	= 0;
		private const int LayoutID_Full		= 1;
	
		/// <summary>
		/// At most one of the two thumbnails is set, depending on which Create overload ran; it
		/// stays null when showThumb is false.
		/// </summary>
		private cPrefabControllerCommonSamuraiThumb m_SamuraiThumb;
		private cPrefabControllerCommonEnemyThumb	m_EnemyThumb;
		
		private GameObject m_ThumbParent			= null;
		private UILabel m_Name						= null;
		private cMbUIControlButton m_BackFilterButton = null;
		
		private cMbUICommonResistance m_mbResistance = null;
		private cMbUILayoutControllerBase m_LayoutController = null;
		private cMbUIControlButton m_LeftButton		= null;
		private cMbUIControlButton m_RightButton	= null;
		private UILabel m_EnemyNo					= null;
		
		private cMbUIPopupWindowSlideAnim m_WindowInout	= null;
		private aMbUISimpleInOutBase m_BackFilterInOut	= null;

		/// <summary>
		/// Set by Update when the user asks to close; Execute clears it on entry and then waits for
		/// it.
		/// </summary>
		private bool m_Exit = false;
		
		public cPrefabControllerCommonUIResistance(aSceneController parentScene)
			: base(parentScene)
		{
			m_childHideOff = true;
        }

		public override void Awake()
		{			
			var indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_ThumbParent		= indexer.getGameObject("ThumbParent");
			m_Name				= indexer.getComponent<UILabel>("Name");
			m_BackFilterButton	= indexer.getComponent<cMbUIControlButton>("BackFilterButton");
			m_mbResistance		= indexer.getComponent<cMbUICommonResistance>("mbResistance");
			m_LayoutController	= indexer.getComponent<cMbUILayoutControllerBase>("LayoutController");
			m_LeftButton		= indexer.getComponent<cMbUIControlButton>("LeftButton");
			m_RightButton		= indexer.getComponent<cMbUIControlButton>("RightButton");
			m_EnemyNo			= indexer.getComponent<UILabel>("EnemyNo");
			m_WindowInout		= indexer.getComponent<cMbUIPopupWindowSlideAnim>("WindowInout");
			m_BackFilterInOut	= indexer.getComponent<aMbUISimpleInOutBase>("BackFilterInout");

			// Puts the thumbnail panel one depth above the popup's own panel; a popup at depth 40,
			// for example, gives the thumbnail depth 41 so it draws over the window.
			var pnlThumbParent = m_ThumbParent.GetComponent<UIPanel>();
			var pnl = Object.GetComponent<UIPanel>();
			pnlThumbParent.depth = pnl.depth + 1;

			// The left and right arrows and the enemy number label are disabled and hidden here,
			// and nothing in this class turns them back on.
			m_LeftButton.Mode	= eBtnInputMode.Disable;
			m_RightButton.Mode	= eBtnInputMode.Disable;

			CSTransform.SetSafeActive(m_EnemyNo.cachedGameObject, false);

			ShowInit();
		}


		public override void Start()
		{
	    	InitializeEnd();
		}


		public override void Update()
		{
			if(!IsInitialize) return;
			// Input is ignored while the show or hide animation runs, so a tap made during the
			// opening slide cannot close the popup early.
			if(IsPlaying || IsWindowAnimPlaying) return;

			if(BackButton || m_BackFilterButton.SafeCheckTap())
			{
				m_Exit = true;
			}
		}

		public IEnumerator Create(cSamurai sam, eLayer layer, bool showThumb, bool growthDetailMode = false)
		{
			// The layout controller, resistance component and window animation used below are
			// looked up in Awake, so they only exist once createCommon has instantiated the
			// prefab.
			yield return createCommon(layer);

			m_LayoutController.Type = showThumb ? LayoutID_Full : LayoutID_NoThumb;
			m_mbResistance.SetBattleActor(sam);
			// In growth-detail mode the window appears without animation; otherwise it scales in.
			m_WindowInout.AnimationType = growthDetailMode ? cMbUIPopupWindowSlideAnim.eAnimationType.None : cMbUIPopupWindowSlideAnim.eAnimationType.Scale;

			if(showThumb)
			{
				// The thumbnail is registered as a child controller and kept in m_SamuraiThumb so
				// that startLoadAtlas and releaseAtlas can reach it later.
				var thumb = new cPrefabControllerCommonSamuraiThumb(ParentScene);
				yield return thumb.create(layer);
				thumb.setSamurai(sam, eSamuraiThumbType.ElementOnly);
				thumb.setRootObject(m_ThumbParent, true, true);
				thumb.setButtonMode(eBtnInputMode.NoInput);
				AddChildPrefabController(thumb);
				m_SamuraiThumb = thumb;

				m_Name.text = sam.Name;
				CSTransform.SetSafeActive(m_Name.cachedGameObject, true);
			}
			else
			{
				// Without a thumbnail the name label is hidden as well.
				CSTransform.SetSafeActive(m_Name.cachedGameObject, false);
			}
		}

		public IEnumerator Create(cEnemy enemy, eLayer layer, bool showThumb)
		{
			yield return createCommon(layer);
			
			m_LayoutController.Type = showThumb ? LayoutID_Full : LayoutID_NoThumb;
			m_mbResistance.SetBattleActor(enemy);
			
			if(showThumb)
			{
				var thumb = new cPrefabControllerCommonEnemyThumb(ParentScene);
				yield return thumb.create(layer);
				thumb.setEnemyDetail(enemy, cPrefabControllerCommonEnemyThumb.DetailType.Element);
				thumb.setRootObject(m_ThumbParent, true, true);
				thumb.setButtonMode(eBtnInputMode.NoInput);
				AddChildPrefabController(thumb);
				m_EnemyThumb = thumb;
				
				m_Name.text = enemy.Name;
				CSTransform.SetSafeActive(m_Name.cachedGameObject, true);
			}
			else
			{
				CSTransform.SetSafeActive(m_Name.cachedGameObject, false);
			}
		}

		private IEnumerator createCommon(eLayer layer)
		{
			var root = cUtility.GetRoot(layer, true);
			// The layer root is created only when it is missing, and this coroutine waits for that
			// before it loads the prefab.
			if(root == null) yield return cUtility.CreateRoot(layer);
			
			var rm = ParentScene.ResourceManager;
			cAssetBundle ab = null;
			ab = rm.Load("UI/Common/UIResistance", false);
			while(ab.IsLoading) yield return null;
			rm.InstantiatePrefabUI(ab.Object, this, layer);
			ab.Unload(false);
		}

		public IEnumerator SetupSamurai(cSamurai samurai)
		{
			if(m_SamuraiThumb != null)
			{
				// The old thumbnail's atlas is released before the samurai is swapped, and the new
				// atlas is loaded afterwards. The load is started without waiting, so the method
				// returns before the new icon is ready.
				yield return releaseAtlas();
				m_SamuraiThumb.setSamurai(samurai, eSamuraiThumbType.ElementOnly);
				startLoadAtlas();
			}
			
			// This step runs whether or not there is a thumbnail, so the resistance values and the
			// name always follow the new samurai.
			SetupSamuraiNoThumb(samurai);
		}

		public void SetupSamuraiNoThumb(cSamurai samurai)
		{
			m_mbResistance.SetBattleActor(samurai);
			m_Name.text = samurai.Name;
		}

		private void startLoadAtlas()
		{
			// Each load runs as its own coroutine and is not awaited, so the popup can open while
			// the atlases are still loading.
			if(m_SamuraiThumb != null) cGameManager.StartCoroutine(m_SamuraiThumb.loadAtlas());
			if(m_EnemyThumb != null) cGameManager.StartCoroutine(m_EnemyThumb.loadAtlas());
		}

		private IEnumerator releaseAtlas()
		{
			// Releases are awaited one after the other, so when the coroutine ends both atlases
			// are gone.
			if(m_SamuraiThumb != null) yield return m_SamuraiThumb.releaseAtlas();
			if(m_EnemyThumb != null) yield return m_EnemyThumb.releaseAtlas();
		}

		public override void OnDestroy()
		{
		}
		
		public IEnumerator Execute()
		{
			// The flag is cleared so that a popup which is run again does not close straight away.
			m_Exit = false;

			startLoadAtlas();
			Show();

			SoundManager.PlaySE("se009");
			// Waits for Update to set m_Exit.
			yield return new WaitUntil(() => m_Exit);
			SoundManager.PlaySE("se003");

			m_WindowInout.Hide();
			m_BackFilterInOut.Hide();
			// The close sound plays at once, but the base Hide and the atlas release wait until
			// both slide-out animations have finished.
			yield return new WaitWhile(() => IsWindowAnimPlaying);

			Hide();
			yield return releaseAtlas();
		}

		public override void Show(float delay = 0.0f)
		{
			base.Show(delay);
			m_WindowInout.Show();
			m_BackFilterInOut.Show();
		}

		public override void Hide (float delay = 0.0f)
		{
			base.Hide(delay);
			m_WindowInout.Hide();
			m_BackFilterInOut.Hide();
		}

		private bool IsWindowAnimPlaying
		{
			get
			{
				// Reports true while either the window animation or the backdrop animation is
				// playing; missing components count as not playing.
				if(m_WindowInout != null && m_WindowInout.IsPlaying) return true;
				if(m_BackFilterInOut != null && m_BackFilterInOut.IsPlaying) return true;
				return false;
			}
		}
		
		/// <summary>
		/// Creates the popup with a thumbnail, runs it and destroys it. Callers yield on this
		/// coroutine, so they resume only after the popup has closed.
		/// </summary>
		public static IEnumerator ExecuteResistancePopup(aSceneController parentScene, cSamurai samurai, eLayer layer = eLayer.UI_Over)
		{
			var ui = new cPrefabControllerCommonUIResistance(parentScene);
			yield return ui.Create(samurai, layer, true);
			yield return ui.Execute();
			ui.Destroy();
		}
		
		public static IEnumerator ExecuteResistancePopup(aSceneController parentScene, cEnemy enemy, eLayer layer = eLayer.UI_Over)
		{
			var ui = new cPrefabControllerCommonUIResistance(parentScene);
			yield return ui.Create(enemy, layer, true);
			yield return ui.Execute();
			ui.Destroy();
		}
	}
}
