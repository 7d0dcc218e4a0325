/*
 * Runs a weapon-strengthening demo scene in three coroutine phases: Load, Exec and End. Load reads
 * the powerup data from GalnovoDemoDataPool, filling it with placeholder values when no new
 * parameter is pooled. It then counts the material weapons up to the first null entry and builds
 * m_SequenceCollection, one cState per cut. Exec loads the sprites and thumbnails, shows the
 * pre-upgrade status, plays the sequence cut by cut, then waits until the final element has ended
 * and a touch arrives. The public methods are entry points for other components, and most of them
 * read or write the shared m_CurrentState.
 */
using UnityEngine;
using Galnovo.Demo.Atlas;
using System;
using System.Collections;
using System.Collections.Generic;
using Galnovo.Demo.SceneWeapon;
using Samurai.App.Common;
using Samurai.App.Home;
using Galnovo.Demo.Common;
using Galnovo.Demo.StringExtensions;
using Samurai.Sound;

namespace Samurai.App.Demo
{
	public class cMbDemoSceneweaponCutweapon_strength : aMbDemoScene
	{
		[SerializeField]
		private GameObject					m_Root;
		
		[SerializeField]
		private GalnovoDemoAtlasProcessing		m_AtlasProcessin;
		
		private cPrefabControllerCommonItemThumb[]	m_ThumbList;            //!< 武器リストアイテム
		
		private cPrefabControllerCommonItemThumb	m_ThumbWeapon;          //!< 装備中のアイテム
		
		private cThumbAtlasManager					m_ThumbManager;
		
		private int									m_NumWeapon;            //!< 武器の数
		
		private cSoundManager						m_SoundManager;
		
		[SerializeField]
		private cDebug								m_DemoSceneDebug;	//DEBUG専用
		
		/// <summary>
		/// The sequence element being played, assigned by PlaySequence and used by StateEnd,
		/// InputHandler, SkipEffect, ShowExpAdd, IsKunoichiSkill and JudgeEnd.
		/// </summary>
		private cState								m_CurrentState;
		
		/// <summary>
		/// Ordered cut elements built in Load and played front to back; the last element decides
		/// the end judgement.
		/// </summary>
		private List<cState>						m_SequenceCollection = new List<cState>();
		
		private aSceneController					m_SceneController;
		
		/// <summary>
		/// Created only when a kunoichi skill cut-in is actually shown; HideKunoichiCutIn does
		/// nothing while it is null.
		/// </summary>
		private cPrefabControllerHomeUIKunoichiSkillCutIn m_Cutin;
		
		private cPrefabControllerHomeUIWeaponDetailStatus_Demo	m_DetailStatus;  //!< 詳細情報
		
		[SerializeField]
		private GameObject	m_StatusWindow;
		
		[SerializeField]
		private UISprite	m_StrengthWeaponSprite;
		
		[SerializeField]
		private UISprite	m_StrengthShadowSprite;
		
		/// <summary>
		/// True when the new level is above the previous level; it selects the level-up sound and
		/// display and adds a fourth element to the sequence.
		/// </summary>
		private bool		m_ModeLevelUp;
		
		/// <summary>
		/// The cSceneCut components on m_Root are used by index in component order: 0, 1 and 2 for
		/// the three cut ids, and 3 for the level-up element.
		/// </summary>
		public override System.Collections.IEnumerator Load(aSceneController sceneController)
		{
			cSceneCut[] cutCollection = m_Root.GetComponents<cSceneCut>();
			yield return cGameManager.StartCoroutine(CreateStatus(sceneController));
			

			//DEBUG専用
			cCut1Strength cut1Script = cutCollection[0].Cut.GetComponent<cCut1Strength>();
			int weaponMax = cut1Script.LengthMoveSet; //!< 配置CHの数で決定
			// With no pooled new parameter, every powerup entry gets a placeholder so the scene
			// can run on its own; the material array length comes from the first cut's move set
			// count.
			if(GalnovoDemoDataPool.WeaponPowerup_NewParam == null)
			{
				printf("ダミーパラメータ定義".Red());
				
				//データプールに登録されていない場合はDEBUGデータを作っておく
				cWeapon[] weaponList = DebugInitWeaponList(weaponMax);
				GalnovoDemoDataPool.WeaponPowerup_PowerupMaterials = weaponList;
				
				cWeapon preParms = new cWeapon(eWeapon.Sword002, 0);
				preParms.Level = 1;
				GalnovoDemoDataPool.WeaponPowerup_PreParam = preParms;
				
				cWeapon newParms = new cWeapon(eWeapon.Axe019, 0);
				newParms.Level = 20;
				newParms.Exp = 10000;
				GalnovoDemoDataPool.WeaponPowerup_NewParam = newParms;
				
				GalnovoDemoDataPool.WeaponPowerup_GreatSuccess = true;
				GalnovoDemoDataPool.WeaponPowerup_KunoichiIDArray = new uint[4] {1,2,3,4};
				GalnovoDemoDataPool.WeaponPowerup_KunoichiSkillID = eKunoichiSkill.No003;
			}
			
			
			//初回素材リストだけ作る ※成功とかではなく、あくまで生データ
			m_NumWeapon = Array.FindIndex(GalnovoDemoDataPool.WeaponPowerup_PowerupMaterials, EndMaterial);
			if(m_NumWeapon < 0)
			{
				m_NumWeapon = GalnovoDemoDataPool.WeaponPowerup_PowerupMaterials.Length;
			}
			
			// For example, previous level 1 and new level 20 gives true.
			m_ModeLevelUp = GalnovoDemoDataPool.WeaponPowerup_PreParam.Level < GalnovoDemoDataPool.WeaponPowerup_NewParam.Level;
			
			
			
			//DEBUG専用
			if(m_DemoSceneDebug != null && m_DemoSceneDebug.ModeSuccess != cDebug.eMode.None)
			{
				bool isGreat = m_DemoSceneDebug.ModeSuccess == cDebug.eMode.GreatSuccess ? true : false;
				GalnovoDemoDataPool.WeaponPowerup_GreatSuccess = isGreat;
			}
			
			sceneController.GenericUI.FadeBlackOut();
			yield return null;
			
			m_SceneController = sceneController;
			
			Func<bool, cState.eBranch, cState.eCutID, cState>CreateState
			= (bool isGauge, cState.eBranch branch, cState.eCutID id) =>
			{
				cState state = new cState(isGauge, branch, id);
				return state;
			};
			
			Action<cState, cSceneCut, int> SetState
			= (cState state, cSceneCut target, int id) =>
			{
				state.Current = target.IdVariation[id];
				state.Cut = target.Cut;
				state.Animator = target.Animator;
			};
			
			Func<cState, cState.eTouch, cState> SetTouch
			= (cState state, cState.eTouch touch) =>
			{
				state.Touch = touch;
				return state;
			};
			
			// Picks the IdVariation index for a cut: branch None gives 0, Fix gives 2, and Fork
			// gives 1 on great success and 0 otherwise.
			Func<cState.eBranch, bool, int> GetResultId
			= (cState.eBranch branch, bool isGreat) =>
			{
				if(cState.eBranch.None == branch)
				{
					return 0;
				}
				if(cState.eBranch.Fix == branch)
				{
					return 2;
				}
				return isGreat ? 1 : 0;
			};
			
			// Curried builder in which each call fills the same state: first the gauge flag,
			// branch, skip and cut id, then the touch, then the great-success flag that sets the
			// variation index, then the target cut, and the last call appends the state to the
			// list.
			Func<bool, cState.eBranch, cSceneState.eSkip, cState.eCutID, Func<cState.eTouch, Func<bool, Func<cSceneCut, Action<List<cState>>>>>> AddToSequence
			= (bool isGauge, cState.eBranch branch, 
				cSceneState.eSkip skip, cState.eCutID cutId) =>
					{
						cState state = CreateState(isGauge, branch, cutId);
						state.Skip = skip;
						return (cState.eTouch touch) => {
						state = SetTouch(state, touch);
						return (isGreat) => {
						int id = GetResultId(state.Branch, isGreat);
						return (cSceneCut target) => {
						SetState(state, target, id);
						return (List<cState> list) => {
						list.Add(state); };
					}; }; }; };
			
			// Cut1 has no skip and no touch wait, Cut2 is skippable (Skip Standby), and Cut3 is a
			// gauge Fork whose variation follows great success, which also lets ShowExpAdd run
			// during it.
			AddToSequence(default(bool), cState.eBranch.None, cSceneState.eSkip.None, cState.eCutID.Cut1)
			(cState.eTouch.None)(GalnovoDemoDataPool.WeaponPowerup_GreatSuccess)(cutCollection[(int)cState.eCutID.Cut1])(m_SequenceCollection);
			
			AddToSequence(default(bool), cState.eBranch.None, cSceneState.eSkip.Standby, cState.eCutID.Cut2)
			(cState.eTouch.Standby)(GalnovoDemoDataPool.WeaponPowerup_GreatSuccess)(cutCollection[(int)cState.eCutID.Cut2])(m_SequenceCollection);
			
			AddToSequence(true, 		cState.eBranch.Fork, cSceneState.eSkip.None, cState.eCutID.Cut3)
			(cState.eTouch.Standby)(GalnovoDemoDataPool.WeaponPowerup_GreatSuccess)(cutCollection[(int)cState.eCutID.Cut3])(m_SequenceCollection);
			
			if(m_ModeLevelUp)
			{
				// This element reuses the Cut3 id but plays the fourth cut component with
				// variation 0; because its id matches the previous element's,
				// ManagementBeforeStateCut keeps the previous cut object active.
				AddToSequence(default(bool), cState.eBranch.None, cSceneState.eSkip.None, cState.eCutID.Cut3)
				(cState.eTouch.Standby)(GalnovoDemoDataPool.WeaponPowerup_GreatSuccess)(cutCollection[3])(m_SequenceCollection);
			}
			
			yield return null;
		}
		
		/// <summary>
		/// The sound manager is stored first so that the sound methods can look up cues during the
		/// sequence.
		/// </summary>
		public override System.Collections.IEnumerator Exec(aSceneController sceneController)
		{
			//サウンドマネージャ
			m_SoundManager = sceneController.SoundManager;
			
			//	武器テクスチャ設定
			yield return cGameManager.StartCoroutine(m_AtlasProcessin.SetWeaponAtlas(sceneController, GalnovoDemoDataPool.WeaponPowerup_NewParam.ID, m_StrengthWeaponSprite, "all") );
			yield return cGameManager.StartCoroutine(m_AtlasProcessin.SetWeaponAtlas(sceneController, GalnovoDemoDataPool.WeaponPowerup_NewParam.ID, m_StrengthShadowSprite, "all") );
			
			//	アイテム生成処理
			yield return cGameManager.StartCoroutine(CreateItem(sceneController));
			
			//	アイテムの表示
			ShowThumb(m_NumWeapon, m_ThumbList, m_ThumbWeapon);
			// The panel is shown and then filled with the pre-upgrade parameters; ShowExpAdd later
			// moves it to the new values.
			ShowStatus(m_DetailStatus);
			ShowPreStatus(m_DetailStatus);
			
			sceneController.GenericUI.FadeIn(0);
			// The sequence is stepped by hand so that every value it yields passes up through
			// Exec.
			IEnumerator sequence = PlaySequence(sceneController, m_SequenceCollection);
			while(sequence.MoveNext())
			{
				yield return sequence.Current;
			}
			// The dialog text replaces #Rep1# with the previous weapon's effect text and #Rep2#
			// with the new one's, and Exec waits while the dialog is open.
			if(m_DetailStatus.EffectChange)
			{
				//装備品に変化があるのでそれをお知らせ
				string overwriteEffectContent = Text.Get("WeaponStrengthOverwriteEffectContent");
				overwriteEffectContent = overwriteEffectContent.Replace("#Rep1#", Utility.getWeaponEffectText(GalnovoDemoDataPool.WeaponPowerup_PreParam.Effect));
				overwriteEffectContent = overwriteEffectContent.Replace("#Rep2#", Utility.getWeaponEffectText(GalnovoDemoDataPool.WeaponPowerup_NewParam.Effect));
				sceneController.GenericUI.ShowCommonDialog(Text.Get("WeaponStrengthOverwriteEffectTitle"), overwriteEffectContent, 3);
				while(sceneController.GenericUI.IsShowDialog)
				{
					yield return null;
				}
			}
			
			// Resetting the touch to Standby means the scene ends only on a fresh touch, because
			// JudgeEnd needs Touch Done as well as the final element's IsEnd.
			m_CurrentState.Touch = cState.eTouch.Standby;
			while(!JudgeEnd())
			{
				yield return null;
			}
			
			yield return null;
		}
		
		/// <summary>
		/// The atlas is purged, then End waits for the thumbnail manager to finish before releasing
		/// the thumbnail atlases and fading to black.
		/// </summary>
		public override System.Collections.IEnumerator End(aSceneController sceneController)
		{
			m_AtlasProcessin.PurgeAtlas();
			
			yield return FinishThumbManager();
			
			ReleaseThumb(m_ThumbList, m_ThumbWeapon);
			
			sceneController.GenericUI.FadeBlackOut();
			yield return null;
		}
		
		/// <summary>
		/// BGM stays muted through the whole sequence. For each element it sets m_CurrentState,
		/// hides the previous cut unless the cut id repeats, activates this cut, and waits for
		/// PlayElement.
		/// </summary>
		private IEnumerator PlaySequence(aSceneController sceneController, List<cState> list)
		{
			MuteBGM(true);
			int max = list.Count;
			int i = 0;
			while(i < max)
			{
				cState state = list[i];
				m_CurrentState = state;
				//1つだけ選択的に再生するために前のカットを抑制する
				ManagementBeforeStateCut(i, list);
				state.Cut.SetActive(true);
				yield return cGameManager.StartCoroutine(PlayElement(state));
				
				i++;
			}
			MuteBGM(false);
		}
		
		/// <summary>
		/// Waits for IsEnd, which StateEnd or SkipEffect sets. It then restores SE if the element
		/// was skipped, waits for the exp-add demo to finish, and hides any cut-in.
		/// </summary>
		private IEnumerator PlayElement(cState state)
		{
			//stateEnd===カット終わり、ただし、タッチされていたらStateEnd関数が呼ばれて強制終了されているはず
			state.PlayCurrentState();
			while(!state.IsEnd)
			{
				yield return null;
			}
			
			if(m_CurrentState.Skip == cSceneState.eSkip.Done)
			{
				//スキップ終了を知らせる
				MuteSE(false);
			}
			
			while(m_DetailStatus.IsDemoPlaying)
			{
				//獲得経験値が完全に加算画面終わり
				yield return null;
			}
			yield return cGameManager.StartCoroutine(HideKunoichiCutIn());
		}
		
		/// <summary>
		/// Sets IsEnd on the current element, which ends the wait in PlayElement.
		/// </summary>
		public void StateEnd()
		{
			m_CurrentState.IsEnd = true;
		}
		
		/// <summary>
		/// Loads the status bundle, creates the status panel and parents it under m_StatusWindow,
		/// then unloads the bundle handle once the panel exists.
		/// </summary>
		public IEnumerator CreateStatus(aSceneController sceneController)
		{
			//UITableのリストアイテムを用意
			cResourceManager rm = sceneController.ResourceManager;			
			cAssetBundle ab = rm.Load("UI/Home/UIWeaponDetailStatus", false);
			m_DetailStatus = new cPrefabControllerHomeUIWeaponDetailStatus_Demo(sceneController);
			yield return cGameManager.StartCoroutine(m_DetailStatus.Create( false, cPrefabControllerHomeUIWeaponDetailStatus.DispMode.Other ) );
			CSTransform.SetParent(m_DetailStatus.Object, m_StatusWindow);
			ab.Unload(false);
			
			yield return null;
		}
		
		public void ShowStatus(cPrefabControllerHomeUIWeaponDetailStatus_Demo detailStatus)
		{
			detailStatus.Show(0f);
		}
		
		public void ShowPreStatus(cPrefabControllerHomeUIWeaponDetailStatus_Demo detailStatus)
		{
			detailStatus.SetStatus(GalnovoDemoDataPool.WeaponPowerup_PreParam, true, false, false);
		}
		
		/// <summary>
		/// Acts only for gauge elements, which is Cut3 in Load's sequence. It sets the new and
		/// previous parameters, starts the add animation, completes it at once, then applies the
		/// status change.
		/// </summary>
		public IEnumerator ShowExpAdd()
		{
			if(!m_CurrentState.IsGauge)
			{
				yield break;
			}
			
			m_DetailStatus.SetDemoStatus(GalnovoDemoDataPool.WeaponPowerup_NewParam, GalnovoDemoDataPool.WeaponPowerup_PreParam);
			yield return cGameManager.StartCoroutine( m_DetailStatus.StartExpAdd() );
			yield return cGameManager.StartCoroutine( m_DetailStatus.FinishExpAdd() );   // 加算アニメを即時完了
			m_DetailStatus.ApplyStatusChange();
		}
		
		public void ShowNewStatus()
		{
			// Starts the coroutine without waiting; PlayElement still holds the sequence while
			// IsDemoPlaying is true.
			cGameManager.StartCoroutine(ShowExpAdd());
		}
		
		/// <summary>
		/// Needs a non-empty list; Load always adds at least three elements.
		/// </summary>
		private bool IsEndFinalState(List<cState> list)
		{
			int finalIndex = list.Count - 1;
			cState state = list[finalIndex];
			return state.IsEnd;
		}
		
		public cWeapon CreateDummyWeapon(eWeapon id, int param)
		{
			cWeapon dummyWeapon;
			
			dummyWeapon = new cWeapon(id, (uint)param);
			// For example, param 2 gives a dummy at level 12.
			dummyWeapon.Level = param + 10;
			
			return dummyWeapon;
		}
		
		/// <summary>
		/// Returns an array of weaponMax slots. With no debug component, or a requested count above
		/// weaponMax, only slot 0 is filled, so the FindIndex in Load counts one material;
		/// otherwise the first WeaponCount slots get dummies whose ids are cast from 26 + i.
		/// </summary>
		public cWeapon[] DebugInitWeaponList(int weaponMax)
		{
			cWeapon[] list = new cWeapon[weaponMax];
			
			//Debug専用出力制御===武器の素材を何種類作るか
			if(m_DemoSceneDebug == null || m_DemoSceneDebug.WeaponCount > weaponMax)
			{
				cWeapon dummyWeapon = CreateDummyWeapon(eWeapon.Axe001, 0);
				list.SetValue(dummyWeapon, 0);
				return list;
			}
			
			for(int i = 0; i < m_DemoSceneDebug.WeaponCount; i++)
			{
				cWeapon dummyWeapon = CreateDummyWeapon((eWeapon)(26 + i), i);
				list.SetValue(dummyWeapon, i);
			}
			return list;
		}
		
		/// <summary>
		/// Needs m_NumWeapon from Load. It creates one thumbnail per material plus one for the
		/// equipped weapon, configures each and loads its atlas in turn, then starts the thumbnail
		/// manager.
		/// </summary>
		public IEnumerator CreateItem(aSceneController ParentScene)
		{
			m_ThumbManager = new cThumbAtlasManager();
			
			cWeapon[] weaponList = GalnovoDemoDataPool.WeaponPowerup_PowerupMaterials;
			
			m_ThumbList = new cPrefabControllerCommonItemThumb[m_NumWeapon];
			
			//素材の生成
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, m_ThumbList, eLayer.UI));
			m_ThumbWeapon = new cPrefabControllerCommonItemThumb(ParentScene);
			yield return cGameManager.StartCoroutine(m_ThumbWeapon.create(eLayer.UI));
			
			for(int i = 0; i < m_NumWeapon; i++)
			{
				//素材の配送設定
			    m_ThumbList[i].setWeapon(weaponList[i], false, eItemThumbType.None);
				m_ThumbList[i].setSimple();
				m_ThumbList[i].setButtonMode(eBtnInputMode.NoInput);
			    yield return cGameManager.StartCoroutine(m_ThumbList[i].loadAtlas());
			}
			
			//現在の武器の配送設定
			m_ThumbWeapon.setWeapon(GalnovoDemoDataPool.WeaponPowerup_PreParam, false, eItemThumbType.None);
			m_ThumbWeapon.setSimple();
			m_ThumbWeapon.setButtonMode(eBtnInputMode.NoInput);
			yield return cGameManager.StartCoroutine(m_ThumbWeapon.loadAtlas());
			
			StartThumbManager();
		}
		
		public void ShowThumb(int numWeapon, cPrefabControllerCommonItemThumb[] thumbList, cPrefabControllerCommonItemThumb weaponThumb)
		{
			//アイテムを表示
			for(int i = 0; i < numWeapon; i++)
			{
				thumbList[i].Show();
			}
			
			//武器を表示
			weaponThumb.Show();
		}
		
		/// <summary>
		/// Activates only the move set at index m_NumWeapon - 1 (for example moveSet[2] for 3
		/// materials), reparents material i under its child weapon_(i+1) and the equipped thumbnail
		/// under main_weapon, and keeps local transforms. It needs at least one material.
		/// </summary>
		public void RepositionItem(GameObject[] moveSet)
		{
			GameObject[] weaponSetList = new GameObject[m_NumWeapon];
			GameObject weapon	= new GameObject();
			
			GameObject moveObject = moveSet[m_NumWeapon - 1];
			
			//アクティベート切り替え
			for(int i = 0; i < moveSet.Length; i++)
			{
				if(i != m_NumWeapon - 1)
				{
					moveSet[i].SetActive(false);
				}else{
					moveSet[i].SetActive(true);
				}
			}
			
			//対象の配置CHを抜き出す
			String path;
			for(int i = 0; i < m_NumWeapon; i++)
			{
				path = "weapon_" + (i + 1);
				weaponSetList[i] = moveObject.transform.FindChild(path).gameObject;
			}
			
			//main_weaponを抜き出す
			String weaponPath = "main_weapon";
			weapon = moveObject.transform.FindChild(weaponPath).gameObject;
			
			//武器位置移動
			for(int i = 0; i < m_NumWeapon; i++)
			{
				CSTransform.SetParentNoChangeLocalTransform(m_ThumbList[i].Object, weaponSetList[i]);
			}
			//装備位置移動
			CSTransform.SetParentNoChangeLocalTransform(m_ThumbWeapon.Object, weapon);
		}
		
		public void StartThumbManager()
		{
			cGameManager.StartCoroutine(m_ThumbManager.execute());
		}
		
		/// <summary>
		/// Returns the Coroutine so that End can yield on it.
		/// </summary>
		private Coroutine FinishThumbManager()
		{
		    return cGameManager.StartCoroutine(m_ThumbManager.finish());
		}
		
		public void ReleaseThumb(cPrefabControllerCommonItemThumb[] thumbList, cPrefabControllerCommonItemThumb thumbWeapon)
		{
			foreach(var thumb in thumbList)
			{
			    thumb.releaseAtlas();
			}
			
			thumbWeapon.releaseAtlas();
		}
		
		/// <summary>
		/// A touch during the exp-add animation only finishes that animation. Otherwise a touch
		/// already marked Done is ignored, and any other touch applies the skip rule and sets Touch
		/// to Done.
		/// </summary>
		public void InputHandler()
		{
			if(m_DetailStatus.IsDemoPlaying)
			{
				cGameManager.StartCoroutine( m_DetailStatus.FinishExpAdd() );   // 加算アニメを即時完了
				return;
			}
			
			//Doneのボタンを切り替える
			if(m_CurrentState.Touch == cState.eTouch.Done)
			{
				return;
			}
			
			//スキップを許可するかの判定結果を反映する
			SkipEffect(m_CurrentState);
			
			m_CurrentState.Touch = cState.eTouch.Done;
		}
		
		/// <summary>
		/// Acts only on elements whose skip is Standby. It ends the element and marks it Done so a
		/// second touch does nothing, and mutes SE until PlayElement restores it.
		/// </summary>
		private void SkipEffect(cState state)
		{
			if(cSceneState.eSkip.None == state.Skip)
			{
				return;
			}
			if(state.Skip == cSceneState.eSkip.Done)
			{
				return;
			}
			
			//スキップ用の変更
			state.IsEnd = true;
			state.Skip = cSceneState.eSkip.Done;
			
			//真っ暗画面になるのでSEを消す
			MuteSE(true);
		}
		
		/// <summary>
		/// True only when the final element has ended and its branch is Fix.
		/// </summary>
		public bool isEndState()
		{
			//終了カウンター
			int max = m_SequenceCollection.Count;
			cState endState = m_SequenceCollection[max - 1];
			return endState.IsEnd && (endState.Branch == cState.eBranch.Fix);
		}
		
		/// <summary>
		/// Searches SoundCueSheet in order and plays the cue from the first sheet that has it; if
		/// no sheet has the cue, nothing plays.
		/// </summary>
		public void PlaySoundEffect(string queName)
		{
			foreach(string cue in SoundCueSheet)
			{
				if(m_SoundManager.HasCue(cue, queName))
				{
					printf(string.Format("【SE】{0}を再生！！", queName) );
					PlaySE(cue, queName);
					break;
				}
			}
		}
		
		/// <summary>
		/// Uses the same sheet lookup and plays the cue through PlaySE.
		/// </summary>
		public void PlaySoundVoice(string queName)
		{
			foreach(string cue in SoundCueSheet)
			{
				if(m_SoundManager.HasCue(cue, queName))
				{
					printf(string.Format("【Voice】{0}を再生！！", queName) );
					PlaySE(cue, queName);
					break;
				}
			}
		}
		
		/// <summary>
		/// At most one helper acts: the normal one when no debug level is set, the debug one when a
		/// debug level is set.
		/// </summary>
		public void PlaySoundEffectLevelUp(string[] QueNameList)
		{
			//レベルアップ、レベルダウンを選択する
			SwitchLevelUpSound(m_DemoSceneDebug, QueNameList);
			
			//DEBUG専用切り替え
			DebugSwitchLevelUpSound(m_DemoSceneDebug, QueNameList);
		}
		
		public void SwitchLevelUpSound(cDebug debug, string[] QueNameList)
		{
			//DEBUGの制御時は処理しない
			if( debug != null && debug.LevelUp != cDebug.eLevel.None)
			{
				return;
			}
			
			// Index 0 is used for a level-up and index 1 otherwise, so the array needs at least
			// two cues.
			int switchIndex = this.m_ModeLevelUp ? 0 : 1;
			PlaySoundEffect(QueNameList[switchIndex]);
		}
		
		public void DebugSwitchLevelUpSound(cDebug debug, string[] QueNameList)
		{
			//DEBUGの制御時以外は処理しない
			if(debug == null)
			{
				return;
			}
			if( debug.LevelUp == cDebug.eLevel.None)
			{
				return;
			}
			
			//DEBUG経由のEnumと再生する文字列IDが一致しているかを考慮する必要あり
			int cueid = (int)debug.LevelUp;
			PlaySoundEffect(QueNameList[cueid]);
		}
		
		public bool JudgeEnd()
		{
			bool stateEnd = IsEndFinalState(m_SequenceCollection);
			bool isTouch = m_CurrentState.Touch == cState.eTouch.Done ? true : false;
			return stateEnd && isTouch;
		}
		
		public bool JudgeSkip()
		{
			// Always returns true.
			return true;
		}
		
		/// <summary>
		/// Uses the same split between normal and debug handling as PlaySoundEffectLevelUp.
		/// </summary>
		public void ShowLevelUp(GameObject levelUpTop, GameObject levelUpBottom)
		{
			//レベルアップ、レベルダウンを選択する
			SwitchLevelUpShow(m_DemoSceneDebug, levelUpTop, levelUpBottom);
			
			//DEBUG専用切り替え
			DebugSwitchLevelUpShow(m_DemoSceneDebug, levelUpTop, levelUpBottom);
		}
		
		private void SwitchLevelUpShow(cDebug debug, GameObject levelUpTop, GameObject levelUpBottom)
		{
			//DEBUGの制御時は処理しない
			if( debug != null && debug.LevelUp != cDebug.eLevel.None)
			{
				return;
			}
			
			levelUpTop.SetActive(m_ModeLevelUp);			
			levelUpBottom.SetActive(m_ModeLevelUp);
		}
		
		private void DebugSwitchLevelUpShow(cDebug debug, GameObject levelUpTop, GameObject levelUpBottom)
		{
			//DEBUGの制御時以外は処理しない
			if(debug == null)
			{
				return;
			}
			if( debug.LevelUp == cDebug.eLevel.None)
			{
				return;
			}
			
			bool isLevelUp = debug.LevelUp == cDebug.eLevel.Up ? true : false;
			levelUpTop.SetActive(isLevelUp);			
			levelUpBottom.SetActive(isLevelUp);
		}
		
		/// <summary>
		/// Does nothing when the current element was skipped or no skill is pooled. Otherwise it
		/// builds the cut-in with the pooled kunoichi ids and skill, plays its start animation, and
		/// keeps it in m_Cutin for HideKunoichiCutIn.
		/// </summary>
		public IEnumerator IsKunoichiSkill()
		{
			//カットインを出していなかったら処理しない
			if(m_CurrentState.Skip == cSceneState.eSkip.Done)
			{
				yield break;
			}
			
			//スキルを持っていなければ処理しない
			if(GalnovoDemoDataPool.WeaponPowerup_KunoichiSkillID == eKunoichiSkill.None)
			{
				yield break;
			}
			
			m_Cutin = new cPrefabControllerHomeUIKunoichiSkillCutIn(m_SceneController);
			
			yield return cGameManager.StartCoroutine( m_Cutin.Setup(
				m_SceneController,
				GalnovoDemoDataPool.WeaponPowerup_KunoichiIDArray,
				GalnovoDemoDataPool.WeaponPowerup_KunoichiSkillID ));
			
			yield return cGameManager.StartCoroutine( m_Cutin.StartAnimation() );
		}
		
		public IEnumerator HideKunoichiCutIn()
		{
			if(m_Cutin == null)
			{
				yield break;
			}
			
			yield return cGameManager.StartCoroutine( m_Cutin.Finish() );
		}
		
		/// <summary>
		/// Predicate for FindIndex in Load: the first null entry marks the end of the materials.
		/// </summary>
		private bool EndMaterial(cWeapon weapon)
		{
			if(weapon == null)
			{
				//Nullになる配列が見つかったらバイバイ
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// For cut ids Cut1, Cut2, Cut3, Cut3, index 1 hides the Cut1 object, while index 3 leaves
		/// the previous Cut3 object active because the ids match.
		/// </summary>
		private void ManagementBeforeStateCut(int targetIndex, List<cState> list)
		{
			if(targetIndex == 0)
			{
				return;
			}
			
			cState target = list[targetIndex];
			cState before = list[targetIndex - 1];
			bool sameCut = target.m_CutID == before.m_CutID;
			before.Cut.SetActive(sameCut);
		}
	} //class cMbDemoSceneweaponCutweapon_strength end
}
