/*
 * Edits the player's profile appeal text in a dialog and sends it to the server when the player
 * confirms. The caller runs Create to instantiate the prefab, then execute. execute waits for
 * initialization, fills the input through SetUp and then loops once per frame. Update samples the
 * cancel and decide buttons into flags. When text editing ends, UpdateShow cuts the text to
 * TEXT_MAX, replaces excluded characters, and enables or disables the decide button, showing a
 * tick or a cross. Decide runs ChangeAppealComment only if the checked text differs from the
 * current comment.
 */
using Samurai.UI;
using System.Collections;
using UnityEngine;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home
{
	/// <summary>
	/// クラス定義
	/// </summary>
	public class cPrefabControllerHomeUIPlayerProfileAppealEditDlg : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_ButtonCancel;
		/// <summary>
		/// Set on each Update from the cancel button's Release state; unlike the name dialog,
		/// PressCancel here does not include the back button.
		/// </summary>
		private bool m_PressCancel;
		private cMbUIControlButton m_ButtonDecide;
		private bool m_PressDecide;

		//--- アピール文章
		private string m_InputRecord = string.Empty;
		/// <summary>
		/// The comment held by the player object, read in Awake and refreshed after a server
		/// change; on decide, m_InputRecord (the last text checked by UpdateShow) is compared with
		/// it.
		/// </summary>
		private string m_AppealText = string.Empty;
		private UIInput m_UIInput;

		//--- エラー文章
		private GameObject m_ErrorTextObj;	//!< エラー文章オブジェクト

		//--- チェックマーク
		private UISprite m_CheckMark;

		/// <summary>
		/// Becomes true while the input is selected, so that the first pass after it loses
		/// selection runs UpdateShow once and then clears the flag.
		/// </summary>
		private bool m_isEditText = false;
		/// <summary>
		/// Longest appeal text kept; anything longer is cut to its first 48 characters.
		/// </summary>
		private const int TEXT_MAX = 48;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cPrefabControllerHomeUIPlayerProfileAppealEditDlg(aSceneController parentScene) : base(parentScene)
		{
		}

		/// <summary>
		/// 生成
		/// </summary>
		public IEnumerator Create()
		{
			//アセットバンドルを取得
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIPlayerProfileAppealEditDlg");
			while (ab.IsLoading)
			{
				yield return null;
			}

			//プレハブをインスタンス化
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
			
			//アセットバンドルを解放
			ab.Unload();
		}


		/// <summary>
		/// アニメーション実行
		/// </summary>
		public IEnumerator execute()
		{
			while(!IsInitialize) {
				yield return null;
			}

			//--- ダイアログ表示前の段階で文章を設定
			SetUp();

			Show();

			// Each pass waits one frame before it reads the input's selection and the button
			// flags.
			while (true)
			{
				//--- 他ボタン押下状態の取得
				yield return null;

				//--- 入力中 検知
				if (m_UIInput.isSelected)
				{
					m_isEditText = true;
				}

				//--- 入力終了(テキストBOX以外押された)
				if (m_isEditText && !(m_UIInput.isSelected))
				{
					//--- 文字数判定等
					UpdateShow();
					
					m_isEditText = false;
				}

				//--- キャンセルボタン
				if (PressCancel)
				{
					break;
				}
				//--- 決定ボタン
				if (PressDecide)
				{
					//--- 変更があればサーバへ送信
					if (m_InputRecord != m_AppealText)
					{
						// The server is called only when the checked text differs from the current
						// comment; otherwise decide just closes the dialog.
						yield return cGameManager.StartCoroutine(ChangeAppealComment());
					}
					break;
				}
			}


			Hide();
		}

		/// <summary>
		/// アピール文章 事前セット処理
		/// </summary>
		public void SetUp()
		{
			//--- つじつま合わせ
			//--- Input表示は直接入力されるので、それとは別に
			//--- savedAsは入力文確定時、valueはアプデ毎に動くので
			//--- Compareバッファはsavedasと合わせる(不具合回避手段)
			m_UIInput.savedAs = m_AppealText;
			// All three values start equal, so UpdateShow's revert check does not fire and the
			// length, character and button checks run on the current comment.
			m_UIInput.value = m_AppealText;
			m_InputRecord = m_AppealText;
			UpdateShow();
		}

		/// <summary>
		/// アピール文章 表示更新
		/// </summary>
		public void UpdateShow()
		{
			//--- 前回文章と確定文章が同じで、最新文章が確定文章と違ったら巻き戻し
			if (m_InputRecord == m_UIInput.savedAs && m_UIInput.value != m_UIInput.savedAs)
			{
				//--- 巻き戻し文章
				m_UIInput.value = m_UIInput.savedAs;
				// When m_InputRecord still equals savedAs but value has changed, value is put back
				// to savedAs and none of the checks below run.
				return;
			}

			//--- 文字数がMAX以上だったらmaxまで消して再度入れる
			if (m_UIInput.savedAs.Length > TEXT_MAX)
			{
				//--- 最大文字数まで取ってあとを消す
				m_UIInput.savedAs = m_UIInput.savedAs.Remove(TEXT_MAX);

				//--- 最大文字数までを表示
				m_UIInput.value = m_UIInput.savedAs;
			}
			
			//--- テキストの記録を確定文章に
			m_InputRecord = m_UIInput.savedAs;
			
			//--- 除外文字置換処理
			m_InputRecord = Utility.ExclusionString(m_InputRecord);
			// For example, a 50-character savedAs was cut by Remove(48) to its first 48
			// characters, then passed through ExclusionString; the result is both shown in the
			// input and kept in m_InputRecord.
			m_UIInput.value = m_InputRecord;

			//---文字列が不正であるか
			bool isIllegalSentence = false;

			//--- 不正文字列を含むか
			isIllegalSentence = Utility.isContainIllegalString(m_InputRecord);

			//---不正文字を含むか空なら決定ボタン押下不可能
			if (isIllegalSentence || m_InputRecord == string.Empty)
			{
				m_ButtonDecide.Mode = eBtnInputMode.Disable;
			}
			//--- それ以外なら決定ボタン押下可能
			else
			{
				m_ButtonDecide.Mode = eBtnInputMode.Enable;
			}

			//---不正文字ならエラー文表示
			CSTransform.SetSafeActive(m_ErrorTextObj, isIllegalSentence);

			//--- 文章が空だったら、チェックマークを非表示
			if (m_InputRecord == string.Empty)
			{
				CSTransform.SetSafeActive(m_CheckMark.gameObject, false);
			}
			//--- そうでなければチェックマークを表示
			else
			{
				CSTransform.SetSafeActive(m_CheckMark.gameObject, true);
				//--- 文字列が不正だったら,バツマークを表示
				if (isIllegalSentence)
				{
					m_CheckMark.spriteName = "st_icon_cross";
					m_CheckMark.color = new Color(255.0f / 255.0f, 32.0f / 255.0f, 155.0f / 255.0f);
				}
				//---文字列が正常ならチェックマークを表示
				else
				{
					m_CheckMark.spriteName = "st_icon_tick";
					m_CheckMark.color = Color.white;
				}
			}
		}

		/// <summary>
		/// キャンセルボタンフラグ取得
		/// </summary>
		public bool PressCancel
		{
			get
			{
				return m_PressCancel;
			}
		}

		/// <summary>
		/// 決定ボタンフラグ取得
		/// </summary>
		/// <returns>真で押されている</returns>
		public bool PressDecide
		{
			get
			{
				return m_PressDecide;
			}
		}

		/// <summary>
		/// 自己アピール変更に関する処理
		/// </summary>
		/// <returns>The appeal comment.</returns>
		private IEnumerator ChangeAppealComment()
		{
			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			// After changePlayerProfile finishes, m_AppealText takes player.Comment, so it follows
			// the player object rather than the typed text.
			cPlayer player = GameManager.ParamManager.Player;
			
			//---サーバへの自己アピール変更要求
			yield return cGameManager.StartCoroutine(server.changePlayerProfile(player, m_InputRecord));
			
			//---変更後の文章を反映
			m_AppealText = player.Comment;
		}


		/// <summary>
		/// 初期化開始（非同期関数）
		/// </summary>
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_ButtonCancel = m_Indexer.getComponent<cMbUIControlButton>("CancelButton");
			m_ButtonDecide = m_Indexer.getComponent<cMbUIControlButton>("DecideButton");
			m_UIInput = m_Indexer.getComponent<UIInput>("Input");
			// The current comment is read here, so SetUp in execute starts the input from it.
			m_AppealText = GameManager.ParamManager.Player.Comment;

			//--- エラーオブジェクト全参照
			m_ErrorTextObj = m_Indexer.getGameObject("ErrorText");

			//--- チェックマーク参照
			m_CheckMark = m_Indexer.getComponent<UISprite>("CheckMark");
			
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
			
			// Before initialization, or while the dialog is playing, the button flags keep their
			// last values.
			if (IsPlaying)
			{
				return;
			}

			//キャンセルボタンが押されているか
			m_PressCancel = (m_ButtonCancel.State == eBtnState.Release);
			//決定ボタンが押されているか
			m_PressDecide = (m_ButtonDecide.State == eBtnState.Release);
		}
	}
}
