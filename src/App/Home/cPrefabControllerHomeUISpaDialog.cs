/*
 * Runs the spa bath dialog: a samurai thumbnail with Bath and Cancel buttons. create builds the
 * thumbnail controller first, then the dialog prefab, and then moves the thumbnail under the
 * "Samurai" node that Awake stored. The reparenting therefore comes after the dialog is
 * instantiated. open fills in the thumbnail, loads its atlas and shows the dialog; close hides it
 * and releases the atlas. isPressBath and isPressCancel hold the release states from the last
 * Update.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUISpaDialog : aPrefabController
	{
		private cPrefabControllerCommonSamuraiThumb m_Thumb;
		private GameObject m_ThumbRoot;
		private Samurai.UI.cMbUIControlIndexer m_Indexer;
		private Samurai.UI.cMbUIControlButton m_BathButton;
		private bool m_pressBath;
		private Samurai.UI.cMbUIControlButton m_CancelButton;
		private bool m_pressCancel;

		public cPrefabControllerHomeUISpaDialog(aSceneController parentScene) : base(parentScene)
		{
		}
		public bool isPressBath
		{
			get
			{
				return m_pressBath;
			}
		}
		public bool isPressCancel
		{
			get
			{
				return m_pressCancel;
			}
		}
		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_BathButton = m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("BathButton");
			m_CancelButton = m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("CancelButton");
			m_ThumbRoot = m_Indexer.getGameObject("Samurai");
			ShowInit();
		}
		public override void Start()
		{
			this.InitializeEnd();
		}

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
			// Both flags are overwritten on every sampled frame, so each is true only on a release
			// frame and keeps its last value while the dialog is animating.
			m_pressBath = (m_BathButton.State == Samurai.eBtnState.Release);
			m_pressCancel = (m_CancelButton.State == Samurai.eBtnState.Release);
		}

		public IEnumerator create()
		{
			cResourceManager rm = this.ParentScene.ResourceManager;

			// サムライサム
			m_Thumb = new cPrefabControllerCommonSamuraiThumb(this.ParentScene);
			yield return this.m_Thumb.create(eLayer.UI, 1f);

			// ダイアログ
			cAssetBundle ab = rm.Load("UI/Home/UISpaDialog", false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
			ab.Unload(false);

			this.AddChildPrefabController(m_Thumb);
			Transform t = m_Thumb.Object.transform;
			// After reparenting, the local position and scale are reset so the thumbnail sits on
			// the anchor node at unit scale.
			t.parent = m_ThumbRoot.transform;
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
		}
		public IEnumerator open(cSamurai sam, cKunoichi kuno)
		{
			m_Thumb.setSamurai(sam, eSamuraiThumbType.Simple);
			// With NoInput the thumbnail does not react to taps while it is inside the dialog.
			m_Thumb.setButtonMode(eBtnInputMode.NoInput);
			m_Thumb.SetStarDisp(false);
			m_Thumb.setIntimacy(kuno);

			// The dialog is shown only after the thumbnail atlas has loaded.
			yield return this.m_Thumb.loadAtlas();

			this.Show(0f);
		}
		public IEnumerator close()
		{
			this.Hide(0f);
			// The atlas is released only after the hide animation has finished playing.
			while (this.IsPlaying)
			{
				yield return null;
			}
			yield return this.m_Thumb.releaseAtlas();
		}
	}
}
