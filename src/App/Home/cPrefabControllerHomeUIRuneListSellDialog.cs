/*
 * Shows the confirmation dialog for selling the selected runes. Create loads the prefab onto
 * UI_Over, and Awake binds the indexer and the yes and no buttons. SetInit uses the indexer, so it
 * must be called after Create. It fills in the total price and picks a normal or rare confirmation
 * text. Each frame, once the dialog is initialized and not animating, Update copies the two
 * buttons' Release state into flags that the caller reads through PressYes and PressNo.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Home
{
	/// <summary>
	/// 売却確認ダイアログ.
	/// </summary>
	public class cPrefabControllerHomeUIRuneListSellDialog : aPrefabController
	{
		/// <summary>
		/// 選択時の列数.
		/// </summary>
		private const int SelectMax = 10;

		/// <summary>
		/// インデクサ.
		/// </summary>
		private cMbUIControlIndexer m_Indexer;

		/// <summary>
		/// はいボタン.
		/// </summary>
		private cMbUIControlButton m_YesButton;

		/// <summary>
		/// Recomputed in every Update that passes the guards. While IsPlaying it keeps its last
		/// value.
		/// </summary>
		private bool m_PressYes;

		/// <summary>
		/// いいえボタン
		/// </summary>
		private cMbUIControlButton m_NoButton;

		private bool m_PressNo;

		private UIGrid m_Grid;

		private iPrefabControllerCommonThumb[] m_ThumbList;
		private cThumbAtlasManager m_ThumbManager;

		public cPrefabControllerHomeUIRuneListSellDialog(aSceneController parentScene)
			: base(parentScene)
		{
		}
		
		/// <summary>
		/// ルーン売却ダイアログを作成.
		/// </summary>
		/// <returns></returns>
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIRuneListSellDialog", false);
			while (ab.IsLoading) { yield return null; }
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
			ab.Unload(false);

			yield return null;
		}
		
		/// <summary>
		/// 頭で呼び出し.
		/// </summary>
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_YesButton = m_Indexer.getComponent<cMbUIControlButton>("YesButton");
			m_NoButton = m_Indexer.getComponent<cMbUIControlButton>("NoButton");

			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if (false == IsInitialize)
			{
				return;
			}

			if (true == IsPlaying)
			{
				return;
			}

			m_PressYes = false;
			if (m_YesButton.State == eBtnState.Release)
			{
				m_PressYes = true;
			}

			m_PressNo = false;
			if (m_NoButton.State == eBtnState.Release)
			{
				m_PressNo = true;
			}
		}

		public void SetInit(List<cRune> list)
		{
			// The total shown is the sum of Prise() over the list. For example, 100 and 250 shows
			// 350.
			var getMoney = list.Sum(x => x.Prise());
			// If any rune's Rare value, as an int, is 2 or more, the rare confirmation text is
			// shown instead of the normal one.
			var rare = list.Any(x => (int)x.Data.Rare >= 2);
			
			// テキスト反映
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "GetMoney", (text) =>
			{
				text.text = getMoney.ToString();
			});

			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Confirm", (text) =>
			{
				if (rare)
				{
					// The text is passed through string.Format with no arguments, so it is shown
					// as stored.
					text.text = string.Format(Text.Get("HomeRuneListSellConfirmMesRare"));
				}
				else
				{
					text.text = string.Format(Text.Get("HomeRuneListSellConfirmMes"));
				}
			});
		}

		/// <summary>いいえボタンを押したか.</summary>
		public bool PressNo
		{
			get { return m_PressNo; }
		}

		/// <summary>はいボタンを押したか.</summary>
		public bool PressYes
		{
			get { return m_PressYes; }
		}
	}
}
