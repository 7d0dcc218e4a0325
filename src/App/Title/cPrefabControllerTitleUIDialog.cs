/*
 * Runs the title screen's modal dialog, reusing one prefab for every eType variant: terms, cache
 * clear and account inherit prompts and inputs. Awake resolves the child controls and Start marks
 * initialization done. execute waits for that, turns on only the labels, inputs and button pairs
 * the variant needs, swaps button art, and stacks the visible items in the scroll view. It then
 * polls tap flags that Update rewrites every frame from button Release states, and stops on a
 * closing tap or the back button. Callers run execute as a coroutine, then read Result, the tap
 * properties and the typed input values.
 */
using System.Collections;
using Samurai.Sound;
using Samurai.UI;
using UnityEngine;


namespace Samurai.App.Title
{
	public class cPrefabControllerTitleUIDialog : aPrefabController
	{ // ローディング時のアプリについての表示

		#region フィールド


		/// <summary>
		/// Vertical gap added below every visible item when repositionText stacks them.
		/// </summary>
		private const float space = 20.0f;

		/// <summary>
		/// The Yes and No buttons serve the Yes/No, OK/Cancel and Agree/Disagree layouts. Only
		/// their sprites change between variants.
		/// </summary>
		private cMbUIControlButton m_YesButton;
		private cMbUIControlButton m_NoButton;
		private cMbUIControlButton m_TermButton;
		private cMbUIControlButton m_AgreeButton;
		private cMbUIControlButton m_CloseButton;
		private cMbUIControlButton m_FgGInheritButton;
		private cMbUIControlButton m_CodeInheritButton;

		/// <summary>
		/// These sprites have their atlas and sprite name replaced for each variant.
		/// </summary>
		private UISprite m_YesButtonSprite;
		private UISprite m_NoButtonSprite;
		private UISprite m_TermButtonSprite;
		/// <summary>
		/// Parent object that shows or hides the terms button. Its activeSelf decides whether the
		/// button takes vertical space.
		/// </summary>
		private GameObject m_TermButtonRoot;

		/// <summary>
		/// Update recomputes these each frame it runs from each button's current state. execute
		/// clears them at its start so a tap from an earlier run cannot end the new one at once.
		/// </summary>
		private bool m_YesTap;
		private bool m_NoTap;
		private bool m_TermTap;
		private bool m_AgreeTap;
		private bool m_CloseTap;
		private bool m_FgGInheritTap;
		private bool m_CodeInheritTap;
		
		/// <summary>
		/// Read by Update to put the Yes button into Invalid mode only for FgGInheritInput.
		/// </summary>
		private eType m_DialogType;

		private UIScrollView m_ScrollView;
		private UIScrollBar m_ScrollBar;
		private UILabel m_Title;
		private UILabel m_Text1;
		private UILabel m_Text2;
		private UIInput m_Code;
		private UIInput m_MailAddress;
		private UIInput m_Password;
		private UISprite m_FgGInheritSprite;
		private UISprite m_CodeInheritSprite;
		/// <summary>
		/// Both atlases are captured in Awake from the prefab's original sprites, so the button
		/// setters can switch between them later.
		/// </summary>
		private UIAtlas m_GenericAtlas;
		private	UIAtlas m_TitleMainAtlas;

		/// <summary>
		/// Set to true only when the loop in execute ends on the Yes-position button.
		/// </summary>
		private bool m_Yes;
		#endregion // フィールド


		#region 定義

		public cPrefabControllerTitleUIDialog(aSceneController parentScene) : base(parentScene) { }

		/// <summary>
		/// Each value picks a combination of visible texts, inputs and buttons in execute's switch.
		/// </summary>
		public enum eType : int
		{
			Terms,
			Terms2,
			Clear,
			Clear2,
			Inherit,
			InheritSelect,
			InheritInput,
			FgGInheritInput,
		}

		#endregion // 定義


		#region プロパティ

		/// <summary>
		/// True only when the Yes-position button closed the dialog, whatever art it showed (Yes,
		/// OK or Agree). All other endings leave it false.
		/// </summary>
		public bool Result
		{
			get { return m_Yes; }
		}

		/// <summary>
		/// Update rewrites this on every frame it runs, so callers should read it straight after
		/// execute returns.
		/// </summary>
		public bool FgGInheritTap
		{
			get { return m_FgGInheritTap; }
		}

		public bool CodeInheritTap
		{
			get { return m_CodeInheritTap; }
		}

		/// <summary>
		/// Read live from the input field. A cancel or back press empties it before execute
		/// returns.
		/// </summary>
		public string Code
		{
			get { return m_Code.value; }
		}

		public string MailAddress
		{
			get { return m_MailAddress.value; }
		}

		public string Password
		{
			get { return m_Password.value; }
		}

		#endregion // プロパティ


		#region 処理

		/// <summary>
		/// Shows one dialog variant and returns after the dialog has closed and its hide playback
		/// has finished.
		/// </summary>
		public IEnumerator execute(eType t)
		{
			// Pre/Exit メソッド
			m_Yes = false;
			// Clears all latched taps so the loop below cannot exit on input left from a previous
			// dialog.
			m_YesTap = m_NoTap = m_TermTap = m_AgreeTap = m_CloseTap = m_FgGInheritTap = m_CodeInheritTap = false;

			m_DialogType = t;

			// 初期化が終わるのを待つ
			while (!IsInitialize)
			{
				// The controls are only resolved once Awake has run and Start has called
				// InitializeEnd, so the content switch must wait for this.
				yield return null;
			}

			// 各タイプのコンテンツに切り替え
			switch (t)
			{
				// Terms shows the Yes/No pair with Agree/Disagree art plus the terms button.
				// Agreeing therefore reports through m_YesTap and sets Result.
				case eType.Terms:
					// ボタン表示切り替え
					setButtonDisp(true, false, false);
					// Yes/NoボタンからAgree/Disagreeボタンに切り替え
					setAgreeDisagreeButton();
					// テキスト表示切り替え
					setTextDisp(true, false, true);
					// テキスト内容切り替え
					m_Title.text = Text.Get("TitleTermsTitle");
					m_Text1.text = Text.Get("TitleTermsMain");
					cSoundManager.GetInstance().PlaySE(ePermanentlySE.se009_DialogOpen);
					break;
				// Terms2 shows only the agree-position button, which ends the loop via m_AgreeTap
				// and leaves Result false.
				case eType.Terms2:
					// ボタン表示切り替え
					setButtonDisp(false, true, false);
					// テキスト表示切り替え
					setTextDisp(true, false, false);
					// テキスト内容切り替え
					m_Title.text = Text.Get("TitleTermsTitle");
					m_Text1.text = Text.Get("TitleTermsMain2");
					cSoundManager.GetInstance().PlaySE(ePermanentlySE.se009_DialogOpen);
					break;
				// Clear asks with Yes/No and two text blocks. Unlike the terms cases, it plays no
				// open sound here.
				case eType.Clear:
					// ボタン表示切り替え
					setButtonDisp(true, false, false);
					// Yes/Noボタンに切り替え
					setYesNoButton();
					// テキスト表示切り替え
					setTextDisp(true, true);
					// テキスト内容切り替え
					m_Title.text = Text.Get("TitleCacheClearTitle");
					m_Text1.text = Text.Get("TitleCacheClearMain");
					m_Text2.text = Text.Get("TitleCacheClearMain2");
					break;
				// Clear2 is a single-button notice that closes via the agree-position button.
				case eType.Clear2:
					// ボタン表示切り替え
					setButtonDisp(false, true, false);
					// テキスト表示切り替え
					setTextDisp(true, false);
					// テキスト内容切り替え
					m_Title.text = Text.Get("TitleCacheClearTitle");
					m_Text1.text = Text.Get("TitleCacheClearMain3");
					break;
				case eType.Inherit:
					// ボタン表示切り替え
					setButtonDisp(true, false, false);
					// Yes/Noボタンに切り替え
					setYesNoButton();
					// テキスト表示切り替え
					setTextDisp(true, true);
					// テキスト内容切り替え
					m_Title.text = Text.Get("TitleInheritTitle");
					m_Text1.text = Text.Get("TitleInheritMain");
					m_Text2.text = Text.Get("TitleInheritMain2");
					break;
				// InheritSelect hides both texts and shows the close button and the two inherit
				// choice sprites. The caller tells the choices apart through CodeInheritTap and
				// FgGInheritTap.
				case eType.InheritSelect:
					// ボタン表示切り替え
					setButtonDisp(false, false, true);
					// テキスト表示切り替え
					setTextDisp(false, false, false, false, true, true);
					// テキスト内容切り替え
					m_Title.text = Text.Get("TitleInheritSelectTitle");
					m_Text1.text = Text.Get("TitleInheritMain");
					m_Text2.text = Text.Get("TitleInheritMain2");
					break;
				// InheritInput shows the code field with OK/Cancel.
				case eType.InheritInput:
					// ボタン表示切り替え
					setButtonDisp(true, false, false);
					// Yes/NoボタンからOk/Cancelボタンに切り替え
					setOkCancelButton();
					// テキスト表示切り替え
					setTextDisp(true, false, false, true);
					// テキスト内容切り替え
					m_Title.text = Text.Get("TitleInheritInputTitle");
					m_Text1.text = Text.Get("TitleInheritInputMain");
					break;
				// FgGInheritInput shows the mail and password fields. Update keeps OK disabled
				// until both are non-empty.
				case eType.FgGInheritInput:
					// ボタン表示切り替え
					setButtonDisp(true, false, false);
					// Yes/NoボタンからOk/Cancelボタンに切り替え
					setOkCancelButton();
					// テキスト表示切り替え
					setTextDisp(true, false, false, false, false, false, true, true);
					// テキスト内容切り替え
					m_Title.text = Text.Get("TitleFgGInheritTitle");
					m_Text1.text = Text.Get("TitleFgGInheritBody");
					break;
			}

			// 表示
			Show();

			// テキストの位置を調整
			repositionText();

			// ユーザー操作を待つ
			while (true)
			{
				// Yields first so Update can sample the buttons after Show. The branch order means
				// No or back wins if it is latched in the same frame as another tap.
				yield return null;

				if (m_NoTap || BackButton)
				{
					// Cancelling empties every input, so Code, MailAddress and Password read as
					// empty after a cancel. Confirming keeps the typed values.
					m_Code.value = System.String.Empty;
					m_MailAddress.value = System.String.Empty;
					m_Password.value = System.String.Empty;
					break;
				}
				else if (m_YesTap)
				{
					m_Yes = true;
					break;
				}
				else if (m_TermTap)
				{
					// Shows the terms text in a separate dialog while this one stays open. The
					// loop then resumes waiting.
					yield return cGameManager.StartCoroutine(TermsOfUse(ParentScene));
					continue;
				}
				else if (m_AgreeTap
				|| m_CloseTap
				|| m_CodeInheritTap
				|| m_FgGInheritTap)
				{
					// These taps close the dialog without setting Result. The caller distinguishes
					// them through the tap properties.
					break;
				}
			}

			// 非表示
			Hide();

			// 表示演出が終わるのを待つ
			while (IsPlaying)
			{
				// Waits for the hide playback so the caller continues only after the dialog is
				// gone.
				yield return null;
			}
		}


		/// <summary>
		/// Looks up every control by its indexer name and calls GetComponent directly on each
		/// result, so the prefab must contain each named object.
		/// </summary>
		public override void Awake()
		{
			cMbUIControlIndexer mbIndexer = Object.GetComponent<cMbUIControlIndexer>();

			m_YesButton = mbIndexer.getGameObject("YesButton").GetComponent<cMbUIControlButton>();
			m_NoButton = mbIndexer.getGameObject("NoButton").GetComponent<cMbUIControlButton>();
			m_YesButtonSprite = mbIndexer.getGameObject("YesButtonImg").GetComponent<UISprite>();
			m_NoButtonSprite = mbIndexer.getGameObject("NoButtonImg").GetComponent<UISprite>();
			m_TermButtonSprite = mbIndexer.getGameObject("TermButtonImg").GetComponent<UISprite>();
			m_TermButton = mbIndexer.getGameObject("TermButton").GetComponent<cMbUIControlButton>();
			m_TermButtonRoot = mbIndexer.getGameObject("TermButtonRoot");
			m_AgreeButton = mbIndexer.getGameObject("AgreeButton").GetComponent<cMbUIControlButton>();
			m_CloseButton = mbIndexer.getGameObject("CloseButton").GetComponent<cMbUIControlButton>();
			m_ScrollView = mbIndexer.getGameObject("ScrollView").GetComponent<UIScrollView>();
			m_ScrollBar = mbIndexer.getGameObject("ScrollBar").GetComponent<UIScrollBar>();
			m_Title = mbIndexer.getGameObject("Title").GetComponent<UILabel>();
			m_Text1 = mbIndexer.getGameObject("Text1").GetComponent<UILabel>();
			m_Text2 = mbIndexer.getGameObject("Text2").GetComponent<UILabel> ();
			m_Code = mbIndexer.getGameObject("Code").GetComponent<UIInput>();
			m_MailAddress = mbIndexer.getGameObject("MailAddress").GetComponent<UIInput>();
			m_Password = mbIndexer.getGameObject("Password").GetComponent<UIInput>();
			m_FgGInheritSprite = mbIndexer.getGameObject("FgGInheritSprite").GetComponent<UISprite>();
			m_CodeInheritSprite = mbIndexer.getGameObject("CodeInheritSprite").GetComponent<UISprite>();
			m_FgGInheritButton = mbIndexer.getGameObject("FgGInheritButton").GetComponent<cMbUIControlButton>();
			m_CodeInheritButton = mbIndexer.getGameObject("CodeInheritButton").GetComponent<cMbUIControlButton>();
			// Captured before any setter changes the sprites, so these hold the prefab's original
			// atlases.
			m_GenericAtlas = m_YesButtonSprite.atlas;
			m_TitleMainAtlas = m_TermButtonSprite.atlas;

			this.ShowInit();
		}

		public override void Start()
		{
			// Marks initialization done, which releases execute's wait and lets Update start
			// sampling input.
			this.InitializeEnd();
		}

		public override void Update()
		{
			if (!this.IsInitialize)
			{
				return;
			}

			// Input is not sampled while show or hide playback runs, so flags keep their last
			// values then.
			if (this.IsPlaying)
			{
				return;
			}

			// Example: in FgGInheritInput with mail "a" and an empty password, isValidMailPass is
			// false and the button becomes Invalid. Every other type keeps Normal even when the
			// fields are empty.
			bool isValidMailPass = MailAddress.Length != 0 && Password.Length != 0;
			bool isInvalidMailPass = !(isValidMailPass) && m_DialogType == eType.FgGInheritInput;
			m_YesButton.Mode = isInvalidMailPass ? eBtnInputMode.Invalid : eBtnInputMode.Normal;

			// Each flag mirrors only whether its button is in Release state on this frame. It is
			// not a sticky latch.
			m_YesTap = m_YesButton.State == eBtnState.Release;
			m_NoTap = m_NoButton.State == eBtnState.Release;
			m_TermTap = m_TermButton.State == eBtnState.Release;
			m_AgreeTap = m_AgreeButton.State == eBtnState.Release;
			m_CloseTap = m_CloseButton.State == eBtnState.Release;
			m_FgGInheritTap = m_FgGInheritButton.State == eBtnState.Release;
			m_CodeInheritTap = m_CodeInheritButton.State == eBtnState.Release;
		}

		/* =================================================================================1
		 *  Text その他表示非表示設定
		 * ---------------------------------------------------------------------------------*/
		private void setTextDisp(bool dispText1, bool dispText2,
			bool dispTermButton = false,
			bool dispCodeInput = false,
			bool dispFgGInheritButton = false,
			bool dispCodeInheritButton = false,
			bool dispMailInput = false,
			bool dispPassInput = false
		)
		{
			// Trailing parameters default to hidden, so every item not passed is deactivated.
			// repositionText reads these active states, so it must run after this method.
			CSTransform.SetSafeActive(m_Text1.gameObject, dispText1);
			CSTransform.SetSafeActive(m_Text2.gameObject, dispText2);
			CSTransform.SetSafeActive(m_TermButtonRoot, dispTermButton);
			CSTransform.SetSafeActive(m_Code.gameObject, dispCodeInput);
			CSTransform.SetSafeActive(m_FgGInheritSprite.gameObject, dispFgGInheritButton);
			CSTransform.SetSafeActive(m_CodeInheritSprite.gameObject, dispCodeInheritButton);
			CSTransform.SetSafeActive(m_MailAddress.gameObject, dispMailInput);
			CSTransform.SetSafeActive(m_Password.gameObject, dispPassInput);
		}

		/* =================================================================================1
		 *  テキストの位置を調整 
		 * ---------------------------------------------------------------------------------*/
		private void repositionText()
		{
			// Stacks the visible items top-down in a fixed order, each taking its height plus
			// space, while hidden items take zero. Example: panel 400, Text1 100, Text2 60 gives
			// 120 + 80 = 200. Start is 100, Text1 is centred at 40 and Text2 at -60, so the
			// content is centred on zero.
			float panelHeight = m_ScrollView.GetComponent<UIPanel>().height;

			// Uses activeSelf, so it reflects the states set by setTextDisp just before.
			float height1 = m_Text1.gameObject.activeSelf ? m_Text1.height + space : 0.0f;
			float height2 = m_Text2.gameObject.activeSelf ? m_Text2.height + space : 0.0f;
			float heightTermsButton = m_TermButtonRoot.activeSelf ? m_TermButtonSprite.height + space : 0.0f;
			float heightCodeInputMain = m_Code.gameObject.activeSelf ? 
				m_Code.gameObject.GetComponent<UISprite>().height + space : 0.0f;
			float heightFgGInheritButton = m_FgGInheritSprite.gameObject.activeSelf ?
				m_FgGInheritSprite.gameObject.GetComponent<UISprite>().height + space : 0.0f;
			float heightCodeInheritButton = m_CodeInheritSprite.gameObject.activeSelf ?
				m_CodeInheritSprite.gameObject.GetComponent<UISprite>().height + space : 0.0f;
			float heightMailInput = m_MailAddress.gameObject.activeSelf ?
				m_MailAddress.gameObject.GetComponent<UISprite>().height + space : 0.0f;
			float heightPassInput = m_Password.gameObject.activeSelf ?
				m_Password.gameObject.GetComponent<UISprite>().height + space : 0.0f;
			float heightAreasTotal =
				height1 + height2 + heightTermsButton
				+ heightCodeInputMain + heightFgGInheritButton + heightCodeInheritButton
				+ heightMailInput + heightPassInput;

			// Example: when content (600) is taller than the panel (400), the start is 200,
			// aligning the first item with the panel top so the overflow extends downward.
			float constHeight = (panelHeight <= heightAreasTotal) ? 
				panelHeight * 0.5f : heightAreasTotal * 0.5f;

			// Each item is placed at the middle of its slot, then the running top moves down by
			// the whole slot.
			m_Text1.gameObject.transform.localPosition = new Vector3(0.0f, constHeight - height1 * 0.5f, 0.0f);
			constHeight -= height1;

			m_Text2.gameObject.transform.localPosition = new Vector3(0.0f, constHeight - height2 * 0.5f, 0.0f);
			constHeight -= height2;

			m_TermButtonRoot.transform.localPosition = new Vector3(0.0f, constHeight - heightTermsButton * 0.5f, 0.0f);
			constHeight -= heightTermsButton;

			m_Code.gameObject.transform.localPosition = new Vector3(0.0f, constHeight - heightCodeInputMain * 0.5f, 0.0f);
			constHeight -= heightCodeInputMain;

			m_FgGInheritSprite.gameObject.transform.localPosition = new Vector3(0.0f, constHeight - heightFgGInheritButton * 0.5f, 0.0f);
			constHeight -= heightFgGInheritButton;

			m_CodeInheritSprite.gameObject.transform.localPosition = new Vector3(0.0f, constHeight - heightCodeInheritButton * 0.5f, 0.0f);
			constHeight -= heightCodeInheritButton;

			m_MailAddress.gameObject.transform.localPosition = new Vector3(0.0f, constHeight - heightMailInput * 0.5f, 0.0f);
			constHeight -= heightMailInput;

			m_Password.gameObject.transform.localPosition = new Vector3(0.0f, constHeight - heightPassInput * 0.5f, 0.0f);
			constHeight -= heightPassInput;

			// ScrollView の size 設定と normalizedSize 更新
			m_ScrollView.ResetPosition();
			// Bounds are recomputed after every item has moved, so the scroll range matches the
			// new layout.
			m_ScrollView.InitScrollBounds(false, true);

			// ScrollViewContents の高さが ScrollView 本体の高さより小さい場合、 ScrollBar の設定を変更
			if (panelHeight > heightAreasTotal)
			{
				// Only applies when all content fits in the panel. With overflowing content, the
				// position left by ResetPosition stands.
				m_ScrollBar.value = 0.5f;
			}
		}

		/* =================================================================================1
		 *  ボタン表示 Yes/No or Close の表示非表示
		 * ---------------------------------------------------------------------------------*/
		private void setButtonDisp(bool yesno, bool agree, bool close)
		{
			// Toggles each button's parent, so the whole container appears or disappears. The
			// yesno flag drives both Yes and No together.
			CSTransform.SetSafeActive(m_YesButton.transform.parent.gameObject, yesno);
			CSTransform.SetSafeActive(m_NoButton.transform.parent.gameObject, yesno);
			CSTransform.SetSafeActive(m_AgreeButton.transform.parent.gameObject, agree);
			CSTransform.SetSafeActive(m_CloseButton.transform.parent.gameObject, close);
		}

		/* =================================================================================1
		 *  ボタン画像を Yes/No に変更する
		 * ---------------------------------------------------------------------------------*/
		private void setYesNoButton()
		{
			// Sets both the displayed sprite and the button's normal sprite so the art stays
			// consistent when the button returns to its normal state.
			m_YesButtonSprite.atlas = m_GenericAtlas;
			m_YesButtonSprite.spriteName = "ibtn_d_yes";
			m_YesButton.button.normalSprite = "ibtn_d_yes";

			m_NoButtonSprite.atlas = m_GenericAtlas;
			m_NoButtonSprite.spriteName = "ibtn_d_no";
			m_NoButton.button.normalSprite = "ibtn_d_no";
		}

		/* =================================================================================1
		 *  ボタン画像を Ok/Cancel に変更する
		 * ---------------------------------------------------------------------------------*/
		private void setOkCancelButton()
		{
			m_YesButtonSprite.atlas = m_GenericAtlas;
			m_YesButtonSprite.spriteName = "ibtn_d_ok";
			m_YesButton.button.normalSprite = "ibtn_d_ok";

			m_NoButtonSprite.atlas = m_GenericAtlas;
			m_NoButtonSprite.spriteName = "ibtn_d_cancel";
			m_NoButton.button.normalSprite = "ibtn_d_cancel";
		}

		/* =================================================================================1
		 *  ボタン画像を Agree/Disagree に変更する
		 * ---------------------------------------------------------------------------------*/
		private void setAgreeDisagreeButton()
		{
			// The agree art comes from the title atlas taken from the terms button. The other
			// setters switch back to the generic atlas.
			m_YesButtonSprite.atlas = m_TitleMainAtlas;
			m_YesButtonSprite.spriteName = "ibtn_d_agree";
			m_YesButton.button.normalSprite = "ibtn_d_agree";

			m_NoButtonSprite.atlas = m_TitleMainAtlas;
			m_NoButtonSprite.spriteName = "ibtn_d_disagree";
			m_NoButton.button.normalSprite = "ibtn_d_disagree";
		}

		/* =================================================================================1
		 *  webページから利用規約取得
		 * ---------------------------------------------------------------------------------*/
		public static IEnumerator TermsOfUse(aSceneController parent_scene)
		{
			string terms = string.Empty;
			cWebText webtxt = parent_scene.ResourceManager.LoadWebText(Text.Get("WebText6"));
			while (webtxt.IsLoading)
			{
				yield return null;
			}

			if (webtxt.Success)
			{
				terms = stripHtml(webtxt.text);
			}
			// Released on both success and failure once its text has been read.
			webtxt.Release();

			cSoundManager.GetInstance().PlaySE(ePermanentlySE.se009_DialogOpen);
			Samurai.App.Generic.cSceneControllerGenericMain generic_ui
				= parent_scene.GameManager.GenericUI;
			generic_ui.ShowTextDialog(Text.Get("TitleTermsTitle2"), terms, true);

			while (generic_ui.IsShowDialog)
			{
				yield return null;
			}

			yield break;
		}

		/* =================================================================================1
		 *  Html文書の中身だけ取得
		 * ---------------------------------------------------------------------------------*/
		private static string stripHtml(string html)
		{
			// Returns the text between the first "<body>" and the first "</body>", where 6 is the
			// length of "<body>". Example: "<html><body>Hi</body></html>" gives start 12 and end
			// 14, returning "Hi". Only exact lowercase tags without attributes match.
			int start = html.IndexOf("<body>") + 6;
			int end = html.IndexOf("</body>");
			return html.Substring(start, end - start);
		}

		#endregion // 処理
	}
}
