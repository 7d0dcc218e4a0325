/*
 * Drives the detail popup for one item. The caller first hands in a thumbnail, which is reparented
 * under the Thumb node. SetItem then fills the name and flavour text, loads the thumbnail's atlas
 * and shows it, and releaseAtlas hides the thumbnail and frees its atlas. Awake looks up the
 * controls by indexer name. Update reports a close (close button release or back key) only while
 * the popup is initialized, not animating and shown.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// Detail popup of one item in the item select dialog: thumbnail, name and flavour text.
	/// </summary>
	public class cPrefabControllerHomeUIItemSelectPopUp : aPrefabController
	{
		private cMbUIControlButton m_Close;
		private GameObject m_ThumbRoot;
		private UILabel m_Name;
		private UILabel m_Text;
		private cPrefabControllerCommonItemThumb m_Thumb;
		private bool m_PressClose;

		public cPrefabControllerHomeUIItemSelectPopUp(aSceneController parentScene) : base(parentScene) { }

		public bool PressClose { get { return m_PressClose; } }

		/// <summary>
		/// Must be called before SetItem or releaseAtlas, since both use m_Thumb.
		/// </summary>
		public void SetThumb(cPrefabControllerCommonItemThumb thumb)
		{
			m_Thumb = thumb;
			CSTransform.SetParentAndResetTransform(m_Thumb.Object, m_ThumbRoot, true);
		}

		public IEnumerator SetItem(cItem item)
		{
			m_Name.text = item.Name;
			m_Text.text = item.Flavor;
			m_Thumb.setItem(item, eItemThumbType.Simple);
			yield return m_Thumb.loadAtlas();
			m_Thumb.Show();
		}

		public IEnumerator releaseAtlas()
		{
			m_Thumb.Hide();
			yield return m_Thumb.releaseAtlas();
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Close = indexer.getComponent<cMbUIControlButton>("Close");
			m_ThumbRoot = indexer.getGameObject("Thumb");
			m_Name = indexer.getComponent<UILabel>("Name");
			m_Text = indexer.getComponent<UILabel>("Text");
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			// Cleared before the early return, so PressClose is true only for the frame of the
			// press.
			m_PressClose = false;
			if (!IsInitialize || IsPlaying || !IsShow) return;
			m_PressClose = m_Close.State == eBtnState.Release || BackButton;
		}
	}
}
