/*
 * Runs the part selection map for one story. create loads the menu, the marker and the
 * story-specific map prefab, and then execute loops until a result is decided. Update sets m_Quest
 * when a playable part button or the marker is released. execute polls that field and the menu's
 * press flags, and reports the outcome through Result, Quest, Story and NextScene. resetButton
 * recomputes which parts are playable at the current difficulty, recolours buttons and roads, and
 * chooses the part the marker sits on. Two marker targets hold the marker's current spot and its
 * destination; execute animates the move when they differ.
 */
using System;
using System.Collections;
using UnityEngine;
namespace Samurai.App.Home {
public class cPrefabControllerHomeUIScenarioPartSelect : aPrefabController {
	//------------------------------------------------------------------------
	// public property
	//------------------------------------------------------------------------
	// クエストインフォ
	public Samurai.App.Common.cQuestInfomation Quest		{ get { return m_Quest; } } 
	// クエストリストインフォ
	public System.Collections.ArrayList QuestList			{ get { return m_QuestList; } }
	// シーン終了返答
	public eQuestCommonResult Result						{ get { return m_Result; } }
	// 周の番号取得
	public int Story										{ get { return m_StoryNo; } }
	// 外部リンクシーン取得
	public string NextScene									{ get { return m_NextScene; } }
	// 難易度取得/設定
	public Samurai.App.Common.eQuestDifficulty Difficulty {
		get { return m_Difficulty; }
		// Values above the story's maximum difficulty are clamped. Only a real change refreshes
		// the menu label and calls resetButton with the current index, so the marker keeps its
		// part if that part is still playable.
		set {
			if (value > m_DifficultyMax) {
				value = m_DifficultyMax;
			}
			if (m_Difficulty != value) {
				m_Difficulty = value;
				m_Menu.setDifficulty(value);
				// ボタンの再設定
				resetButton(m_Current);
			}
		}
	}
	// 最大表示
	private int PartMax {
		// The number of parts in this story; it sizes the part arrays and bounds every index
		// check.
		get { return m_QuestList.Count; }
	}
	//------------------------------------------------------------------------
	// public method
	//------------------------------------------------------------------------
	// コンストラクタ
	public cPrefabControllerHomeUIScenarioPartSelect(aSceneController parentScene)
		: base(parentScene) {
	}

	// 生成
	public IEnumerator create(Samurai.App.Common.eQuestDifficulty difficulty, int story = 0, int part = 0)
	{
		m_UIStaminaGauge = new Samurai.App.Common.cPrefabControllerCommonUIStaminaGauge(ParentScene);
		yield return cGameManager.StartCoroutine(m_UIStaminaGauge.Create(false, false, eLayer.UI_Over));
		Samurai.App.Common.cQuestTable qtable = GameManager.ParamManager.QuestTable;
		// 難易度セット
		m_Difficulty = difficulty;
		// 指定周回数以下であるかチェック
		m_StoryNo = story;
		// A story of 0 means none was requested, so the highest playable story is used.
		if (m_StoryNo == 0) {
			// 指定しない場合は,すべての周回をクリアしているかチェック.すべてクリアしているなら最終周回
			m_StoryNo = qtable.getPlayableScenarioQuestMax();
		}
		// The requested difficulty is capped at the highest difficulty playable in this story.
		m_DifficultyMax = qtable.getPlayableScenarioQuestDifficulty(m_StoryNo);
		if (m_Difficulty > m_DifficultyMax) {
			m_Difficulty = m_DifficultyMax;
		}

		// 周回のパーツをすべて取得する
		m_QuestList = qtable.listScenario(m_StoryNo);
		//
		m_PartQuest = new Samurai.App.Common.cQuestInfomation[PartMax];
		// Awake stores buttons and roads into these arrays, so they are sized from the quest list
		// before the map prefab is instantiated.
		m_PartButton = new Samurai.UI.cMbUIControlButton[PartMax];
		m_Road = new UISprite[PartMax];
		// プレハブ名の取得
		string prefabname = "UIScenarioPartSelect";
		// Story 1 uses the base prefab name and later stories append their number; story 3, for
		// example, loads "UIScenarioPartSelect3".
		if (m_StoryNo > 1) {
			prefabname = prefabname + m_StoryNo;
		}
		//
		 cResourceManager rm = ParentScene.ResourceManager;
		// The binder covers the menu, marker and map bundles while the individual loads below run.
		// It is released once both prefabs are instantiated.
		cAssetBundleBinder binder = rm.LoadBinder("UI/Home", new string[] {"UIScenarioPartMenu","UIQuestMarker", prefabname});
		while (binder.IsLoading) { yield return null; }
		// メニュー
		cAssetBundle ab = rm.Load("UI/Home/UIScenarioPartMenu", false);
		while (ab.IsLoading) {
			yield return null;
		}
		m_Menu = new cPrefabControllerHomeUIScenarioPartMenu(ParentScene);
		// The menu is instantiated on the UI_Over layer and registered as a child controller
		// before its bundle is unloaded.
		rm.InstantiatePrefabUI(ab.Object, m_Menu, eLayer.UI_Over, string.Empty);
		AddChildPrefabController(m_Menu);		
		ab.Unload(false);
		// マーカー
		m_KunoichiMarker = new cPrefabControllerHomeUIQuestMarker(ParentScene);
		yield return cGameManager.StartCoroutine(m_KunoichiMarker.create(GameManager.ParamManager.Player.Kunoichi.ID));
		// パートセレクトのパーツ
		ab = rm.Load("UI/Home/" + prefabname, false);
		while (ab.IsLoading) {
			yield return null;
		}
		// The map prefab is instantiated against this controller itself, on the UI layer.
		rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
		ab.Unload(false);
		// バインド解除
		binder.Release();
		// タイトル設定
		m_Menu.setTitle(m_StoryNo, Text.Get("QuestScenario" + m_StoryNo));
		// 難易度設定
		m_Menu.setDifficulty(m_Difficulty);
		//
		m_Menu.SetStaminaGaugeParent(m_UIStaminaGauge);
		// マーカー用設定
		m_KunoichiMarker.setRootObject(Object, false, true);
		//
		resetButton(part - 1);
	}
	// ボタンの再設定
	public void resetButton(int index) {
		// m_Current starts at -1 and ends on the last playable part the loop finds. It stays -1 if
		// no part is playable.
		m_Current = -1;
		Samurai.App.Common.cQuestTable qtable = GameManager.ParamManager.QuestTable;
		// Previous is offered for any story after the first, and next only below the highest
		// playable story.
		bool prev = m_StoryNo > 1;
		bool next = m_StoryNo < qtable.getPlayableScenarioQuestMax();
		m_Menu.setChangeButton(prev, next);
		//
		for (int i = 0; i < PartMax; i++) {
			m_PartQuest[i] = null;
		}
		// 押せるパートをセットする
		Color cClearColor = new Color(0.75f, 0.75f, 0.75f, 1.0f);
		Color cNotClearColor = Color.gray;
		for (int i = 0; i < m_QuestList.Count; i++) {
			Samurai.App.Common.cQuestInfomation q = (Samurai.App.Common.cQuestInfomation)m_QuestList[i];
			Samurai.App.Common.eQuestDifficulty d = qtable.getPlayableScenarioQuestDifficulty(q.Story, q.Part);
			// A part is playable when the selected difficulty does not exceed the difficulty
			// unlocked for it and the quest is playable at Normal. For example, if parts 1 to 3
			// qualify and part 4 does not, m_Current ends at 2.
			if (m_Difficulty <= d && q.checkPlayable(Samurai.App.Common.eQuestDifficulty.Normal,true)) {
				// プレイ可能なパート
				m_PartQuest[i] = q;
				m_PartButton[i].Mode = eBtnInputMode.Enable;
				m_Current = i;
			} else {
				// プレイ不可なパート
				if (!q.RetryEnable && q.checkQuestClear(m_Difficulty)) {
					m_PartButton[i].m_DisabledColor = cClearColor;
				} else {
					m_PartButton[i].m_DisabledColor = cNotClearColor;
				}
				m_PartButton[i].Mode = eBtnInputMode.Disable;
			}
			// Every road is greyed first; the next loop whitens the ones before the current part.
			if (m_Road[i] != null) {
				m_Road[i].color = cNotClearColor;
			}
		}
		// 道の色
		for (int i = 0; i < m_QuestList.Count; i++) {
			// With m_Current at 2, Road[0] and Road[1] turn white and the rest stay grey.
			if (i < m_Current) {
				if (m_Road[i] != null) {
					m_Road[i].color = Color.white;
				}
			}
		}
		for (int i = m_QuestList.Count; i < PartMax; i++) {
			if (m_Road[i] != null) {
				m_Road[i].color = cNotClearColor;
			}
		}
		////
		if (index >= 0 && index < PartMax) {
			if( m_PartQuest[ index ] != null && m_PartQuest[ index ].checkPlayable( m_Difficulty, true ) == true ){
				m_Current = index;
			}
		}
		if (m_Current >= 0 && m_Current < PartMax) {
			GameObject parentObj = m_PartButton[m_Current].gameObject.transform.parent.gameObject;
			// When a target already exists, only the destination changes and execute animates the
			// move. On first placement, both targets point at the part and the marker is
			// positioned there directly.
			if (m_MarkerTarget1 != null) {
				// マーカーが移動中　ターゲット2のみ設定する
				m_MarkerTarget2 = parentObj;
			} else {
				// マーカーが移動してない
				m_MarkerTarget1 = m_MarkerTarget2 = parentObj;
				m_KunoichiMarker.Position = parentObj.transform.position;
			}
		}
	}
	// フェーズ実行
	public IEnumerator execute() {
		//
		Show(0f);
		// 現在のくノ一を取得し,違っていたら交換する
		Samurai.App.Common.eKunoichi last_kunoichi = GameManager.ParamManager.Player.Kunoichi.ID;
		// The marker is rebuilt if the player's character changed since create.
		if (last_kunoichi != m_KunoichiMarker.KunoichiID) {
			yield return cGameManager.StartCoroutine(m_KunoichiMarker.change(last_kunoichi));
		}
		//
		GenericUI.FadeIn(0f);
		if (m_MarkerTarget1 != null) {
			// マーカーの表示
			if (m_KunoichiMarker.IsShow == false) {
				m_KunoichiMarker.Object.transform.position = m_MarkerTarget1.transform.position;
				m_KunoichiMarker.Show(0f);
			}
		}
		//
		m_NextScene = null;
		m_Quest = null;
		m_Result = eQuestCommonResult.Next;
		// The targets are made equal here, so any later difference means a new destination was
		// chosen during the loop.
		m_MarkerTarget2 = m_MarkerTarget1;
		// The loop ends when Update sets m_Quest, which keeps the default result Next, or when a
		// branch below breaks with another result.
		while (m_Quest == null) {
			yield return null;
			// While the generic menu is open, a character-detail scene gives SafeSceneChange and
			// any other non-empty scene gives Exit. Otherwise, a character change made in the menu
			// is applied to the scene and the marker by running both coroutines together.
			if (GenericUI.IsGenericMenuShow == true) {
				m_NextScene = GenericUI.GetNextSceneName();
				if (Samurai.App.Common.cSceneControllerCommonKunoichiDetail.IsKunoichiDetailScene(m_NextScene) == true) {
					m_Result = eQuestCommonResult.SafeSceneChange;
					break;
				} else if (m_NextScene != string.Empty) {
					m_Result = eQuestCommonResult.Exit;
					break;
				}
				cSceneControllerHomeQuestSelect parentScene = (cSceneControllerHomeQuestSelect)ParentScene;
				if( parentScene.CheckChangeKunoichi() == true ){
					ArrayList corList = new ArrayList();
					cCoroutine.Pool( parentScene.ChangeKunoichi( false, false ), corList, false );
					cCoroutine.Pool( m_KunoichiMarker.change(ParamManager.Player.Kunoichi.ID), corList, false );
					while( cCoroutine.Run( corList ) == true ){
						yield return null;
					}
				}
				
			} else {
				if (m_Menu == null) {
					continue;
				}
				// The flags are checked in a fixed order: back, menu, scenario, difficulty, prev,
				// next. Only the first true flag acts on a given frame.
				if (m_Menu.BackPress || BackButton == true ) {
					m_Result = eQuestCommonResult.Prev;
					break;
				} else if (m_Menu.MenuPress) {
					GenericUI.ShowGenericMenu();
				} else if (m_Menu.ScenarioPress == true) {
					m_Result = eQuestCommonResult.Story;
					break;
				} else if (m_Menu.DifficultPress == true) {
					// 難易度
					int index = (int)Difficulty;
					index++;
					Samurai.App.Common.eQuestDifficulty now;
					if (index <= (int)m_DifficultyMax) {
						now = (Samurai.App.Common.eQuestDifficulty)index;
					} else {
						now = Samurai.App.Common.eQuestDifficulty.Normal;
					}
					Difficulty = now;
					// The new difficulty is remembered for the UI. If resetButton moved the
					// destination, the marker is hidden, moved and shown there before input is
					// read again.
					if (Difficulty != Samurai.App.Common.eQuestDifficulty.Max) {
						GameManager.ParamManager.UIRemembrance.QuestDifficulty = Difficulty;
						if (m_MarkerTarget2 != m_MarkerTarget1) {
							m_MarkerTarget1 = m_MarkerTarget2;
							if (m_KunoichiMarker.IsShow == true) {
								m_KunoichiMarker.Hide(0f);
								while (m_KunoichiMarker.IsPlaying == true) {
									yield return null;
								}
							}
							m_KunoichiMarker.Position = m_MarkerTarget2.transform.position;
							m_KunoichiMarker.Show(0f);
							while (m_KunoichiMarker.IsPlaying == true) {
								yield return null;
							}
						}
					}
				} else if (m_Menu.PrevPress == true) {
					m_Result = eQuestCommonResult.PrevStory;
					break;
				} else if (m_Menu.NextPress == true) {
					m_Result = eQuestCommonResult.NextStory;
					break;
				}
			}
		}
		// If a part pick moved the destination, the marker hides, jumps to the new part and
		// reappears before the fade-out.
		if (m_MarkerTarget2 != m_MarkerTarget1) {
			// 遷移
			m_MarkerTarget1 = m_MarkerTarget2;
			// マーカーのモード変更/移動
			if (m_KunoichiMarker.IsShow == true) {
				m_KunoichiMarker.Hide(0f);
				while (m_KunoichiMarker.IsPlaying == true) {
					yield return null;
				}
			}
			m_KunoichiMarker.Position = m_MarkerTarget2.transform.position;
			m_KunoichiMarker.Show(0f);
			while (m_KunoichiMarker.IsPlaying == true) {
				yield return null;
			}
		} else {
			// A story change without a move only starts hiding the marker; the wait after the fade
			// covers its animation.
			if (m_Result == eQuestCommonResult.PrevStory || m_Result == eQuestCommonResult.NextStory) {
				if (m_KunoichiMarker.IsShow == true) {
					m_KunoichiMarker.Hide(0f);
				}
			}
		}
		//
		GenericUI.FadeOut(0f);
		// The fade is allowed to finish before the marker is hidden and the screen closes.
		while (GenericUI.IsFadePlaying) {
			yield return null;
		}
		//
		m_KunoichiMarker.Hide(0f);
		while (m_KunoichiMarker.IsPlaying == true) {
			yield return null;
		}
		Hide(0f);
	}
	//------------------------------------------------------------------------
	// override
	//------------------------------------------------------------------------
	public override void Awake() {
		Samurai.UI.cMbUIControlIndexer iu = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
		int i = 0;
		// Reads "Part1", "Road1", "Part2" and so on until a button key is missing. Buttons beyond
		// this story's part count are disabled and their roads greyed; a missing road is allowed.
		while (true) {
			// 進めないボタン
			Samurai.UI.cMbUIControlButton uictrl = iu.getComponent<Samurai.UI.cMbUIControlButton>("Part" + (i + 1));
			UISprite s = iu.getComponent<UISprite>("Road" + (i + 1));
			if (uictrl == null) {
				break;
			}
			if (i < PartMax) {
				m_PartButton[i] = uictrl;
				m_Road[i] = s;
			} else {
				uictrl.Mode = eBtnInputMode.Disable;
				if (s != null) {
					s.color = Color.gray;
				}
			}
			i++;
		}
		CSTransform.SetSafeActive(Object, true);
		ShowInit();
	}
	public override void Start() {
		InitializeEnd();
	}
	public override void Update() {
		if (IsInitialize == false) {
			return;
		}
		if (IsPlaying == true) {
			return;
		}
		// Parts are scanned only until a quest is chosen. If several buttons are released in the
		// same frame, the last one in the scan wins.
		if (m_Quest == null) {
			for (int i = 0; i < PartMax; i++) {
				if (m_PartQuest[i] != null) {
					// 通常ボタン
					if (m_PartButton[i].State == eBtnState.Release) {
						m_Quest = m_PartQuest[i];
						m_MarkerTarget2 = m_PartButton[i].gameObject.transform.parent.gameObject;
						m_Current = i;
					}
				}
			}
			// Pressing the marker selects the part it sits on, provided m_Current is a valid
			// index.
			if (m_KunoichiMarker.Press && m_Current >= 0 && m_Current < PartMax) {
				m_Quest = m_PartQuest[m_Current];
				m_MarkerTarget2 = m_PartButton[m_Current].gameObject.transform.parent.gameObject;
			}
		}
	}
	/// <summary>
	/// Returns the position of the first quest in the list whose story matches, or -1 when none
	/// does.
	/// </summary>
	public int getTopIndex(int story) {
		int index = 0;
		foreach (Samurai.App.Common.cQuestInfomation q in m_QuestList) {
			if (q.Story == story) {
				return index;
			}
			index++;
		}
		return -1;
	}
	//
	public override void OnDestroy() {
		//
		if (m_KunoichiMarker != null) {
			// The marker is destroyed explicitly and the field cleared so it is not reused.
			m_KunoichiMarker.Destroy(true);
			m_KunoichiMarker = null;
		}
	}
	// private namepace
	private cPrefabControllerHomeUIScenarioPartMenu m_Menu;
	private cPrefabControllerHomeUIQuestMarker m_KunoichiMarker;				// くノ一マーカー
	private System.Collections.ArrayList m_QuestList;							// 周回の情報
	private Samurai.App.Common.cQuestInfomation m_Quest;						// 現在のパーツの情報
	private Samurai.App.Common.cQuestInfomation[] m_PartQuest;					// パートのクエスト
	private int m_StoryNo;														// 周回番号
	private Samurai.App.Common.eQuestDifficulty m_Difficulty;					// 難易度
	private Samurai.App.Common.eQuestDifficulty m_DifficultyMax;				// 難易度
	private Samurai.UI.cMbUIControlButton[] m_PartButton;						// 各パートのボタン
	private UISprite[] m_Road;													// 道の画像
	private GameObject m_MarkerTarget1;											// マーカーのターゲット
	private GameObject m_MarkerTarget2;											// マーカーのターゲット2
	private int m_Current;														// 現在のパートへのインデックス
	private eQuestCommonResult m_Result;										// リザルト
	private string m_NextScene;													// 次シーン名
	private Samurai.App.Common.cPrefabControllerCommonUIStaminaGauge m_UIStaminaGauge;
}
}
//-- End of File
