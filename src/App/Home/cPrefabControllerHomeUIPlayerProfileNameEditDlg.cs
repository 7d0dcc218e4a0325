/*
 * Edits the player's name in a dialog and sends it to the server when the player confirms. Create
 * instantiates the prefab. execute then waits for initialization, loads the current name through
 * SetUp, shows the dialog and checks the input each frame. When editing ends, UpdateShow cuts the
 * name to NAME_MAX characters, replaces excluded characters and decides whether decide is enabled.
 * It hides the check mark for empty or space-only names and shows a cross for illegal ones. Cancel
 * or back closes without sending; decide calls ChangePlayerName only when the checked name differs
 * from the current one.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home
{
	/// <summary>
	/// クラス定義
	/// </summary>
	public class cPrefabControllerHomeUIPlayerProfileNameEditDlg : aPrefabController
	{


		/// <summary>
		/// Longest name kept; for example, a savedAs of 10 characters is cut by Remove(8) to its
		/// first 8.
		/// </summary>
		private const int NAME_MAX = 8;

		private cMbUIControlIndexer		m_Indexer;

		//--- ボタン参照用
		private cMbUIControlButton		m_ButtonCancel;
		private bool					m_PressCancel;


		private cMbUIControlButton		m_ButtonDecide;
		private bool					m_PressDecide;

		//--- 名前
		private string					m_InputRecord = string.Empty;
		/// <summary>
		/// The name held by the player object, read in Awake and refreshed after a server change;
		/// on decide, m_InputRecord is compared with it.
		/// </summary>
		private string					m_PlayerName = string.Empty;
		private UIInput					m_UIInput;
		
		//--- エラー文章
		private GameObject m_ErrorTextObj;	//!< エラー文章オブジェクト

		//--- チェックマーク
		private UISprite m_CheckMark;

		///<summary>
		///入力中であったかどうか。入力終了時に表示更新を行うための変数
		///</summary>
		private bool m_isEditText = false;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cPrefabControllerHomeUIPlayerProfileNameEditDlg(aSceneController parentScene) : base(
			parentScene)
		{
		}

		/// <summary>
		/// 生成
		/// </summary>
		public IEnumerator Create()
		{
			//アセットバンドルを取得
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIPlayerProfileNameEditDlg");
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

			//--- ダイアログ表示前の段階で名前を設定
			SetUp();

			Show();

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
					if (m_InputRecord != m_PlayerName)
					{
						// Only a changed name reaches the server; either way the loop ends and
						// Hide follows.
						yield return cGameManager.StartCoroutine(ChangePlayerName());
					}
					break;
				}
			}


			Hide();
		}

		/// <summary>
		/// 名前 事前セット処理
		/// </summary>
		public void SetUp()
		{
			//--- つじつま合わせ
			//--- Input表示は直接入力されるので、それとは別に
			//--- savedAsは入力文確定時、valueはアプデ毎に動くので
			//--- Compareバッファはsavedasと合わせる(不具合回避手段)
			m_UIInput.savedAs = m_PlayerName;
			// Setting savedAs, value and m_InputRecord to the same name keeps UpdateShow's revert
			// check from firing, so the full checks run on the current name.
			m_UIInput.value = m_PlayerName;
			m_InputRecord = m_PlayerName;
			UpdateShow();
		}


		/// <summary>
		/// 名前 表示更新
		/// </summary>
		public void UpdateShow()
		{
			//--- 前回名前と確定名前が同じで、最新名前が確定名前と違ったら巻き戻し
			if (m_InputRecord == m_UIInput.savedAs && m_UIInput.value != m_UIInput.savedAs)
			{
				//--- 巻き戻し名前
				m_UIInput.value = m_UIInput.savedAs;
				// If the record still matches savedAs but value has changed, value is restored
				// from savedAs and the length, character and space checks are skipped.
				return;
			}

			//--- 文字数がMAX以上だったらmaxまで消して再度入れる
			if (m_UIInput.savedAs.Length > NAME_MAX)
			{
				//--- 最大文字数まで取ってあとを消す
				m_UIInput.savedAs = m_UIInput.savedAs.Remove(NAME_MAX);

				//--- 最大文字数までを表示
				m_UIInput.value = m_UIInput.savedAs;
			}
			
			//--- テキストの記録を確定名前に
			m_InputRecord = m_UIInput.savedAs;
			
			//--- 除外文字置換処理
			m_InputRecord = Utility.ExclusionString(m_InputRecord);
			m_UIInput.value = m_InputRecord;

			//---名前が不正であるか
			bool isIllegalName = false;

			//--- 不正文字列を含むか
			isIllegalName = Utility.isContainIllegalString(m_InputRecord);

			//--- 名前にスペースのみの文字列は許可しない
			string tmpSpaceCheck = m_InputRecord;
			// Both half-width and full-width spaces are removed only in this copy. For example, a
			// name made of one full-width and one half-width space becomes empty here, which
			// disables decide and hides the check mark, while m_InputRecord keeps the spaces.
			tmpSpaceCheck = tmpSpaceCheck.Replace(" ", "");
			//--- 全角スペースを検知し、削除
			tmpSpaceCheck = tmpSpaceCheck.Replace("　", "");

			//---不正な文字を含むか、空か、スペースのみなら
			if (isIllegalName || m_InputRecord == string.Empty || tmpSpaceCheck == string.Empty)
			{
				//--- 決定ボタン押下不可能
				m_ButtonDecide.Mode = eBtnInputMode.Disable;
			}
			//--- それ以外なら決定ボタン押下可能
			else
			{
				m_ButtonDecide.Mode = eBtnInputMode.Enable;
			}

			//---不正文字ならエラー文表示
			CSTransform.SetSafeActive(m_ErrorTextObj, isIllegalName);

			//--- 名前が空だったら、チェックマークを非表示
			if (m_InputRecord == string.Empty || tmpSpaceCheck == string.Empty)
			{
				// Space-only names count as empty for the check mark as well as for the decide
				// button.
				CSTransform.SetSafeActive(m_CheckMark.gameObject, false);
			}
			//--- そうでなければチェックマークを表示
			else
			{
				CSTransform.SetSafeActive(m_CheckMark.gameObject, true);
				//--- 文字列が不正だったら,バツマークを表示
				if (isIllegalName)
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
		/// <returns>真でキャンセルのボタンか、バックボタンが押されている</returns>
		public bool PressCancel
		{
			get
			{
				// The back button counts as cancel here, so execute closes without sending when it
				// is pressed.
				return m_PressCancel || BackButton;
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
		/// 名前変更処理 非同期関数
		/// </summary>
		/// <returns>エンムレータ</returns>
		private IEnumerator ChangePlayerName()
		{
			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			cPlayer player = GameManager.ParamManager.Player;

			//---センターサーバへの名前変更要求
			yield return cGameManager.StartCoroutine(server.changePlayerName(player, m_InputRecord));
				
			// m_PlayerName takes whatever name the player object holds after changePlayerName, not
			// the typed text.
			m_PlayerName = player.Name;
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
			// The current name is read in Awake, so SetUp fills the input with it.
			m_PlayerName = GameManager.ParamManager.Player.Name;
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
			
			// Before initialization, or while the dialog is playing, the button flags are not
			// refreshed and keep their last values.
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
