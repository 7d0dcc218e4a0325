/*
 * Drives the multiplayer continue dialog: create loads and places the prefab, then execute runs it
 * as a coroutine and leaves the outcome in Result. Awake caches the labels and buttons and hides
 * the panel, Start ends initialization, and Update copies each button's release state into the
 * press flags that execute polls every frame. execute shows the cost and the remaining continue
 * items, then waits for Yes, No or a ten-second timeout. After that it hides the panel, and only
 * on Yes plays a voice and sets Result to true. IsExecuting stays true from the first step of
 * execute until it returns.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIContinueMulti : aPrefabController
	{
		/// <summary>
		/// Seconds without any input before the dialog counts as declined.
		/// </summary>
		private const float COUNT_DOWN_TIME = 10.0f;	// カウントダウンタイム
		/// <summary>
		/// Extra seconds waited after the timeout before the panel is hidden.
		/// </summary>
		private const float COUNT_DOWN_MARGN = 1.0f;	// カウントダウンマージン
		private const string CONTINUE_ITEM_COST = "1";	// コンティニューに必要なアイテム数[仕様上1固定]

		private cMbUIControlButton m_YesButton	= null;
		private cMbUIControlButton m_NoButton	= null;
		private UILabel m_Text1					= null;
		private UILabel m_Text2					= null;
		private UILabel m_MainText				= null;
		private UILabel m_Title					= null;
		private UILabel m_Cost 					= null;
		private UILabel m_Possession 			= null;

		/// <summary>
		/// Rewritten by every Update; true only while the button reports Release.
		/// </summary>
		bool m_YesPress							= false;
		bool m_NoPress							= false;

		private bool m_Result					= false;
		public bool Result { get { return this.m_Result; } }

		private bool m_Executing				= false;
		public bool IsExecuting { get { return this.m_Executing; } }

		private cPlayer						m_Player;					// プレイヤー情報
		private enum ePhase
		{
			Confirm	= 0,
			OK,
			Exit
		}

		public cPrefabControllerCommonUIContinueMulti(aSceneController parentScene) : base(parentScene)
		{
			this.m_Player = GameManager.ParamManager.Player;
		}

		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="isBattle"></param>
		/// <returns></returns>
		public System.Collections.IEnumerator create(bool isBattle = false)
		{
			// リソースアクセス
			cResourceManager rm = this.ParentScene.ResourceManager;

			cAssetBundle ab = rm.Load("UI/Common/UIContinue_Multi", false);
			while (ab.IsLoading) {
				yield return null;
			}
			
			// 配置
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.Generic, "");
			ab.Unload(false);

		    if (isBattle)
		    {
		        // Only direct children of the prefab root are searched, and in battle each child
		        // named Blocker has its UISprite disabled.
		        foreach (Transform t in this.Object.transform)
		        {
		            if (t.name == "Blocker")
		            {
		                t.gameObject.GetComponent<UISprite>().enabled = false;
		            }
		        }
		    }
		}

		/// <summary>
		/// メイン処理
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator execute()
		{
			// Result is cleared at the start so that the answer from an earlier run cannot carry
			// over into this one.
			this.m_Executing = true;
			this.m_Result = false;

			// まだ初期可能なら、何もしない
			while (!this.IsInitialize) {
				yield return null;
			}
			
			bool isPlayedPleaseContinueVoice = false;
			
			ePhase phase = ePhase.Confirm;
			float time = 0.0f;
			// Each pass yields one frame first; Confirm moves on to OK or Exit, and OK always
			// moves on to Exit.
			while (phase != ePhase.Exit) {
				yield return null;
				switch (phase) {
				case ePhase.Confirm:	// 確認
					
					// テキスト設定
					this.changeText(OK: true);
					this.m_Title.text = Text.Get("CommonContinueTitle");
					this.m_Text2.text = Text.Get("CommonContinueMain2Multi");

					// コンティニューに必要なアイテム数
					this.m_Cost.text = CONTINUE_ITEM_COST;

					// 所持しているアイテム数
					int continueItemCount = 0;
					cGameManager gm = cGameManager.GetInstance();
    				if (gm != null){
                        cGameParamManager pm = gm.ParamManager;
                        if (pm.MultiplayFieldData != null) {	
                        	// Remaining items are the player's stock minus the continues already
                        	// used in this field, e.g. 3 held and 1 used shows 2; without a game
                        	// manager or field data the label shows 0.
                        	continueItemCount = this.m_Player.MultiPlayContinueItem - pm.MultiplayFieldData.ContinueCount;
                        }
    				}
					this.m_Possession.text = continueItemCount.ToString();
					
					this.Show();
					
					// The flag limits the request voice to a single play per execute call.
					if (isPlayedPleaseContinueVoice == false) {
						SoundManager.PlayVoice(string.Format("VO_KUNOICHI_{0:000}", (int)m_Player.Kunoichi.ID), App.Battle.Constants.KUNOICHI_VOICE_REQUEST_CONTINUE);
						isPlayedPleaseContinueVoice = true;
					}
					
					// 決定するかキャンセルするまで待機
					while (true) {
						yield return null;
						// Yes is checked first, so it wins if both flags are set on the same
						// frame.
						if (this.m_YesPress) {
							phase = ePhase.OK;
							break;
						}
						else if (this.m_NoPress) {
							phase = ePhase.Exit;
							break;
						}
	                
						// time adds up frame deltas only while waiting; once it passes 10.0 it is
						// reset and reused to count the 1.0-second margin, during which presses
						// are ignored.
						time += Time.deltaTime;
						if (time >= COUNT_DOWN_TIME)
						{
							phase = ePhase.Exit;
							time = 0.0f;
	                    
							while (time < COUNT_DOWN_MARGN)
							{
								yield return null;
								time += Time.deltaTime;
							}
							break;
						}
					}
					
					// Waits for the hide animation to finish before leaving the phase.
					this.Hide();
					while (this.IsPlaying) {
						yield return null;
					}
					
					break;
				case ePhase.OK:			// OK
					
					SoundManager.PlayVoice(string.Format("VO_KUNOICHI_{0:000}", (int)m_Player.Kunoichi.ID), App.Battle.Constants.KUNOICHI_VOICE_EXEC_CONTINUE);
					// Only this path sets Result to true; No and the timeout both leave it false.
					this.m_Result = true;
					phase = ePhase.Exit;
					break;
				}
			}

			this.m_Executing = false;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Awake()
		{
			// 参照を保持
			var indexer = this.Object.GetComponent<cMbUIControlIndexer> ();
			this.m_YesButton = indexer.getGameObject ("YesButton").GetComponent<cMbUIControlButton>();
			this.m_NoButton = indexer.getGameObject ("NoButton").GetComponent<cMbUIControlButton>();
			this.m_Text1 = indexer.getGameObject ("Text1").GetComponent<UILabel>();
			this.m_Text2 = indexer.getGameObject ("Text2").GetComponent<UILabel>();
			this.m_MainText = indexer.getGameObject ("MainText").GetComponent<UILabel>();
			this.m_Title = indexer.getGameObject ("Title/Title").GetComponent<UILabel>();
			this.m_Cost = indexer.getComponent<UILabel> ("Cost");
			this.m_Possession = indexer.getComponent<UILabel> ("Possession");

			// 非表示
			this.ShowInit();
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		public override void Start()
		{
			// 初期化終了
			this.InitializeEnd();
		}
		
		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			// まだ初期可能なら、何もしない
			if (!this.IsInitialize) {
				return;
			}
			
			// 表示中は反応しない
			if (this.IsPlaying) {
				return;
			}

			// Both flags are overwritten on every frame, so a press stays visible only until the
			// next Update.
			this.m_YesPress = (this.m_YesButton.State == eBtnState.Release);
			this.m_NoPress = (this.m_NoButton.State == eBtnState.Release);
		}
		
		/// <summary>
		/// テキスト表示の切り替え
		/// </summary>
		private void changeText(bool OK)
		{
			// Passing true shows the two sub-texts and hides the main text; passing false does the
			// reverse.
			CSTransform.SetSafeActive(this.m_Text1.gameObject, OK);
			CSTransform.SetSafeActive(this.m_Text2.gameObject, OK);
			CSTransform.SetSafeActive(this.m_MainText.gameObject, !OK);
		}
	}
}
