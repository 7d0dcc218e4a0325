/*
 * Shows the player's kunoichi as a scrolling list of thumbnails and reports which one was tapped
 * or which detail scene to open. CreateAll_ForGenericMenu loads the list prefab, builds one
 * thumbnail per kunoichi and waits until all their atlases have loaded. Execute then shows the
 * list and polls once per frame. Update recomputes m_PressClose each frame, and Execute reads that
 * value. Callers read PressKunoichi and NextScene once Execute ends, and OnDestroy starts the
 * atlas release of every thumbnail.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.HomeMain
{
	/// <summary>
	/// List of the player's kunoichi opened from the generic menu. Tapping one closes the list
	/// with her as PressKunoichi; the close button or back closes it with none. With detail, a
	/// held kunoichi opens the kunoichi detail scene.
	/// </summary>
	public class cPrefabControllerHomeUIKunoichiList : aPrefabController
	{
		private const string DetailScene = "CommonKunoichiDetail";

		private bool m_Detail;
		private UIGrid m_Grid;
		private UIScrollView m_ScrollView;
		private cMbUIControlButton m_Close;
		private List<cPrefabControllerCommonKunoichiThumb> m_Thumbs = new List<cPrefabControllerCommonKunoichiThumb>();
		private cKunoichi m_Selected;
		private bool m_PressClose;

		public cPrefabControllerHomeUIKunoichiList(aSceneController parentScene, bool detail) : base(parentScene)
		{
			m_Detail = detail;
		}

		/// <summary>
		/// Stays empty unless a thumbnail was held while detail mode is on.
		/// </summary>
		public string NextScene { get; private set; } = string.Empty;

		/// <summary>
		/// True while the hide animation started at the end of Execute is still playing.
		/// </summary>
		public bool IsPlayingHideAnimation { get { return IsHide && IsPlaying; } }

		public cKunoichi PressKunoichi()
		{
			return m_Selected;
		}

		/// <summary>
		/// Builds the list and one thumbnail per kunoichi the player has.
		/// </summary>
		public IEnumerator CreateAll_ForGenericMenu()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIKunoichiList", false);
			while (ab.IsLoading) yield return null;
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			ab.Unload(false);

			ArrayList corList = new ArrayList();
			foreach (cKunoichi kunoichi in ParamManager.Player.KunoichiList)
			{
				cPrefabControllerCommonKunoichiThumb thumb = new cPrefabControllerCommonKunoichiThumb(ParentScene);
				yield return thumb.create(eLayer.UI_Over, cPrefabControllerCommonKunoichiThumb.LIST_SCALE);
				thumb.addTo(m_ScrollView, m_Grid);
				thumb.setKunoichi(kunoichi);
				thumb.setParty(kunoichi == ParamManager.Player.Kunoichi);
				AddChildPrefabController(thumb);
				// Atlas loads are collected in corList and driven by the wait loop below until
				// cCoroutine.Run reports them done.
				cCoroutine.Pool(thumb.loadAtlas(), corList);
				m_Thumbs.Add(thumb);
			}
			while (cCoroutine.Run(corList)) yield return null;
		}

		public IEnumerator Execute()
		{
			m_Selected = null;
			NextScene = string.Empty;
			while (!IsInitialize) yield return null;
			Show();
			foreach (cPrefabControllerCommonKunoichiThumb thumb in m_Thumbs)
			{
				thumb.Show();
			}
			m_Grid.Reposition();
			m_ScrollView.ResetPosition();
			while (IsPlaying) yield return null;

			while (true)
			{
				yield return null;
				// Close is checked before taps, so a close in the same frame as a tap leaves with
				// no selection.
				if (m_PressClose) break;

				cPrefabControllerCommonKunoichiThumb pressed = m_Thumbs.Find(x => x.Press);
				if (pressed != null)
				{
					SoundManager.PlaySE("se002");
					m_Selected = pressed.Kunoichi;
					break;
				}
				// Holds are looked at only in detail mode and only when no thumbnail was tapped.
				cPrefabControllerCommonKunoichiThumb held = m_Detail ? m_Thumbs.Find(x => x.Hold) : null;
				if (held != null)
				{
					// A held kunoichi with ID 3 gives "CommonKunoichiDetail?Argument=3".
					NextScene = DetailScene + "?Argument=" + (int)held.Kunoichi.ID;
					break;
				}
			}
			Hide();
		}

		public override void OnDestroy()
		{
			foreach (cPrefabControllerCommonKunoichiThumb thumb in m_Thumbs)
			{
				// OnDestroy cannot yield, so each release is started as its own coroutine on the
				// game manager.
				cGameManager.StartCoroutine(thumb.releaseAtlas());
			}
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Grid = indexer.getComponent<UIGrid>("Grid");
			m_ScrollView = indexer.getComponent<UIScrollView>("ScrollView");
			m_Close = indexer.getComponent<cMbUIControlButton>("Close");
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			// Reset every frame so a press counts for one frame only; input is ignored before
			// initialization and while an animation plays.
			m_PressClose = false;
			if (!IsInitialize || IsPlaying) return;
			m_PressClose = m_Close.State == eBtnState.Release || BackButton;
		}
	}
}
