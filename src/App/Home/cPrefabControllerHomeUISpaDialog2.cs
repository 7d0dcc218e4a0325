/*
 * Runs a yes/no dialog built from the UISpaDialog2 prefab, and create must finish before the
 * dialog exists. Update samples the two buttons on each frame where the dialog is initialized and
 * not animating. Callers then read isPressYes and isPressNo, each of which is true only on the
 * frame its button is released.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUISpaDialog2 : aPrefabController
	{
		private Samurai.UI.cMbUIControlIndexer m_Indexer;
		private Samurai.UI.cMbUIControlButton m_YesButton;
		private bool m_pressYes;
		private Samurai.UI.cMbUIControlButton m_NoButton;
		private bool m_pressNo;

		public cPrefabControllerHomeUISpaDialog2(aSceneController parentScene) : base(parentScene)
		{
		}
		public bool isPressYes
		{
			get
			{
				return m_pressYes;
			}
		}
		public bool isPressNo
		{
			get
			{
				return m_pressNo;
			}
		}
		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_YesButton = m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("YesButton");
			m_NoButton = m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("NoButton");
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
			m_pressYes = (m_YesButton.State == Samurai.eBtnState.Release);
			// The back input also counts as No, so backing out declines.
			m_pressNo = (m_NoButton.State == Samurai.eBtnState.Release || this.BackButton);
		}

		public IEnumerator create()
		{
			cResourceManager rm = this.ParentScene.ResourceManager;

			// ダイアログ
			cAssetBundle ab = rm.Load("UI/Home/UISpaDialog2", false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
			ab.Unload(false);
		}
	}
}
