/*
 * Runs a weapon-repair demo scene in three phases driven by the scene controller. Load counts the
 * weapons being repaired and queues one cState per scene cut. Exec builds and shows weapon
 * thumbnails and chooses between the single-weapon and the multi-weapon result. It then plays the
 * queued states in order and waits until the last state has ended and a tap has been taken. End
 * fades out, waits for the thumb manager and releases atlases. StateEnd, Stop, InputHandler and
 * the reposition methods act on the state currently playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Demo;
using Galnovo.Demo.Common;
using Galnovo.Demo.SceneWeaponRepair;
using Galnovo.Demo.Atlas;
using Samurai.Sound;

using cState = Galnovo.Demo.SceneWeaponRepair.cState;

namespace Samurai.App.Demo
{
	public class cMbDemoSceneweapon_repairCutweapon_repair : aMbDemoScene
	{
		/// <summary>
		/// Carries the cSceneCut components. Load reads the first three, in sequence order.
		/// </summary>
		[SerializeField]
		GameObject m_Root;
		[SerializeField]
		UISprite m_WeaponAfterRepairSprite;
		[SerializeField]
		UISprite m_WeaponAfterRepairSpriteShadow;
		[SerializeField]
		GameObject m_ResultOne;
		[SerializeField]
		GameObject m_ResultMulti;
		[SerializeField]
		GalnovoDemoAtlasProcessing m_AtlasProcessing;
		cSoundManager m_SoundManage;

		[SerializeField]
		cDebug m_DemoSceneDebug;

		/// <summary>
		/// The state being played. InputHandler, StateEnd, Stop and JudgeEnd all act on it, so they
		/// assume the sequence has started.
		/// </summary>
		cState m_CurrentState;
		List<cState> m_SequenceCollection = new List<cState>();

		cPrefabControllerCommonItemThumb[] m_ThumbList = null;
		cThumbAtlasManager	m_ThumbManager = null;
		
		/// <summary>
		/// Count of leading non-null weapons in the data pool. It sizes the thumbnail array and
		/// bounds every layout loop.
		/// </summary>
		int m_NumRepairWeapon;

#region Standard methods
		public override IEnumerator Load(aSceneController sceneController)
		{
			Debug.Log("Load");
			
			cSceneCut[] cutCollection = m_Root.GetComponents<cSceneCut>();
			cCutRepair1 cut1Script =cutCollection[0].Cut.GetComponent<cCutRepair1>();

			// The first cut's move-set count caps how many debug weapons may be made.
			int weaponMax = cut1Script.LengthMoveSet;
			//武器の生成
			if(GalnovoDemoDataPool.WeaponRepair_ID == null)
			{
				// Without a repair id in the data pool, a debug weapon list is generated and
				// stored in the pool instead.
				cWeapon[] weaponList = DebugInitWeaponList(weaponMax);
				GalnovoDemoDataPool.WeaponRepair_Weapons = weaponList;
			
				Debug.LogWarning("repariCutweapon error : GalnovoDemoDataPool.WeaponRepair_ID is not found");
			}

			// Counting stops at the first null slot: weapons [a, b, null] give 2, and an array
			// with no null gives its full length.
			m_NumRepairWeapon = Array.FindIndex(GalnovoDemoDataPool.WeaponRepair_Weapons, EndRepairWeapon);
			if(m_NumRepairWeapon < 0){
				m_NumRepairWeapon = GalnovoDemoDataPool.WeaponRepair_Weapons.Length;
			}


			//line分けしたステートを一つのキューに統合
			Action<cState, cSceneCut> SetState = (cState state, cSceneCut target) =>
			{
				// Only the cut's first id variation is kept; it later becomes the animator trigger
				// name.
				state.Current = target.IdVariation[0];
				state.Cut = target.Cut;
				state.Animator = target.Animator;
				return;
			};
			// Curried builder: the skip and touch settings create a state, the cut fills in its
			// id, cut and animator, and the list receives it. Each full call adds exactly one
			// state.
			Func<cSceneState.eSkip, cState.eTouch, Func<cSceneCut, Action<List<cState>>>>AddToSequence = (skip, touch) =>
			{
				cState state = new cState();
				state.Skip = skip;
				state.Touch = touch;

				return (target) =>
				{
					SetState(state, target);
					return (list) =>
					{
						list.Add(state);
						return;
					};
				};
			};
			
			//最後に終わりのステートを探して 表示 = false にするため
			//1ステート = 1カットのイメージ
			//ステート0 : 武器描写
			//ステート1 : 武器描写
			//ステート2 : 武器を画面いっぱいに映した状態で止める
			AddToSequence(cSceneState.eSkip.None,cState.eTouch.None)(cutCollection[0])(m_SequenceCollection);
			// The second cut can be skipped by a tap. The third cannot be skipped, but its Standby
			// touch lets a tap mark it Done, which JudgeEnd needs.
			AddToSequence(cSceneState.eSkip.Standby,cState.eTouch.Standby)(cutCollection[1])(m_SequenceCollection);
			AddToSequence(cSceneState.eSkip.None,cState.eTouch.Standby)(cutCollection[2])(m_SequenceCollection);
			
			sceneController.GenericUI.FadeBlackOut();
			yield return null;
		}

		public override IEnumerator Exec(aSceneController sceneController)
		{
			Debug.Log("Exec");
			
			//サウンドマネージャ取得
			m_SoundManage = sceneController.SoundManager;

			// Must exist before CreateItem runs, because CreateItem starts the thumb manager at
			// its end.
			m_ThumbManager = new cThumbAtlasManager ( );

			//生成する武器の個数ぶんの配列を生成
			yield return cGameManager.StartCoroutine(CreateItem(sceneController));
			//Thumb表示開始
			ShowThumb(m_NumRepairWeapon,m_ThumbList);

			//Weapon 何個
			if(m_NumRepairWeapon == 1){
				m_ResultOne.SetActive(true);
				m_ResultMulti.SetActive(false);

				// With a count of 1 the only weapon is in slot 0, so only that slot is read.
				eWeapon ew = GalnovoDemoDataPool.WeaponRepair_Weapons[0].Data.ID;

				//1個描写用
				yield return cGameManager.StartCoroutine(m_AtlasProcessing.SetWeaponAtlas(sceneController,ew,m_WeaponAfterRepairSprite,"all"));
				yield return cGameManager.StartCoroutine(m_AtlasProcessing.SetWeaponAtlas(sceneController,ew,m_WeaponAfterRepairSpriteShadow,"all"));

			}else{
				m_ResultOne.SetActive(false);
				m_ResultMulti.SetActive(true);
			}



			sceneController.GenericUI.FadeIn(0);

			// Stepping the enumerator by hand keeps the sequence inside this coroutine instead of
			// starting a separate one.
			IEnumerator e = PlaySequence(sceneController);
			while(e.MoveNext())
			{
				yield return e.Current;
			}
			Debug.Log("全ステート終了");
			// After the sequence the current state is the last one, so this waits for that state
			// to end and for a tap.
			while(JudgeEnd() == false)
			{
				yield return null;
			}
			yield return null;
		}

		public override IEnumerator End(aSceneController sceneController)
		{
			Debug.Log("End");
			
			sceneController.GenericUI.FadeBlackOut();	//破壊前に隠す
			m_AtlasProcessing.PurgeAtlas();
			// Waits for the thumb manager coroutine before the thumbnail atlases are released.
			yield return FinishThumbManager();
			ReleaseThumb();

			yield return null;
		}
		
		// Debug
		public cWeapon CreateDummyWeapon(eWeapon id, int param)
		{
			cWeapon dummyWeapon = new cWeapon(id, (uint)param);
			dummyWeapon.Level = param + 10;
			return dummyWeapon;
		}
		
		/// <summary>
		/// Expects a non-empty list; after Load it holds three states.
		/// </summary>
		bool IsEndFinalState(List<cState> list)
		{
			int finalState = list.Count - 1;
			cState state = list[finalState];
			return state.IsEnd;
		}
#endregion

#region original funcs (Init)

		/// <summary>
		/// With no debug settings, or a debug count above weaponMax, only slot 0 is filled, with an
		/// axe, which gives a count of 1. Otherwise WeaponCount dummies are made with consecutive
		/// ids and levels 10, 11 and so on. A WeaponCount of 0 leaves every slot null and gives a
		/// count of 0.
		/// </summary>
		public cWeapon[] DebugInitWeaponList(int weaponMax){
			cWeapon[] weaponList = new cWeapon[weaponMax];;
			if(m_DemoSceneDebug == null || m_DemoSceneDebug.WeaponCount > weaponMax){
				// Debug
				cWeapon dummyWeapon = CreateDummyWeapon(eWeapon.Axe001,0);
				weaponList.SetValue(dummyWeapon,0);
				return weaponList;
			}

			for (var i = 0; i < m_DemoSceneDebug.WeaponCount; ++i) {
				cWeapon dummyWeapon = CreateDummyWeapon((eWeapon)(35+i),i);
				weaponList.SetValue(dummyWeapon,i);
			}
			return weaponList;
		}

		public void ShowBroken(bool broken){
			for (int i = 0; i < m_NumRepairWeapon ; ++i) {
				m_ThumbList[i].setBroken(broken);
			}
		}

		public IEnumerator CreateItem(aSceneController ParentScene){

			cWeapon[] weaponList = GalnovoDemoDataPool.WeaponRepair_Weapons;

			// 武器サムネの定義
			m_ThumbList = new cPrefabControllerCommonItemThumb[m_NumRepairWeapon];
			// 生成
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, m_ThumbList, eLayer.UI, 1f,0,true));
			// 初期化
			for(int i=0;i<m_NumRepairWeapon;++i){
				m_ThumbList[i].setWeapon(weaponList[i],false,eItemThumbType.None);
				m_ThumbList[i].setSimple();
				m_ThumbList[i].setButtonMode(eBtnInputMode.NoInput);
				yield return cGameManager.StartCoroutine(m_ThumbList[i].loadAtlas());
			}

			// Started only after every atlas has loaded; End waits on its finish coroutine.
			StartThumbManager();
		}

		public void ShowThumb(int numRepairWeapon,cPrefabControllerCommonItemThumb[] thumbList){
			for(int i=0;i<numRepairWeapon;++i){
				thumbList[i].Show(0f);
			}
		}
#endregion
		IEnumerator PlaySequence(aSceneController sceneController)
		{
			MuteBGM(true);
			foreach(cState state in m_SequenceCollection)
			{
				state.Cut.SetActive(true);
				m_CurrentState = state;
				IEnumerator e = PlayElement(state);
				while(e.MoveNext())
				{
					yield return e.Current;
				}
				// A cut is hidden once its state finishes unless the final state has already
				// ended, so only the last cut stays on screen.
				state.Cut.SetActive(IsEndFinalState(m_SequenceCollection));
			}
			MuteBGM(false);
		}

		IEnumerator PlayElement(cState state)
		{
			// The state id becomes the trigger name, so id 3 fires trigger "3". The loop then
			// waits for IsEnd, which StateEnd or a skip sets.
			yield return cGameManager.StartCoroutine(m_CurrentState.NextState(state.Animator, state.Current));
			while(state.IsEnd == false)
			{
				yield return null;
			}
			// SkipEffect muted SE, so sound is restored once a skipped state finishes.
			if(m_CurrentState.Skip == cState.eSkip.Done)
			{
				MuteSE(false);
			}
		}
		
		public void StateEnd()
		{
			m_CurrentState.IsEnd = true;
			return;
		}
		
		public void Stop()
		{
			// Only the current state's speed is set to 0.
			m_CurrentState.Speed = 0;
			return;
		}
		
		/// <summary>
		/// Shows only the move set at index count minus one and parents each thumbnail under that
		/// set's child weapon_1 to weapon_n. For example, three weapons use moveSet[2] and its
		/// children weapon_1 to weapon_3.
		/// </summary>
		public void RepositionItem(GameObject[] moveSet)
		{
			
			GameObject[] weaponSlots = new GameObject[m_NumRepairWeapon];
			GameObject moveSetParent = moveSet[(m_NumRepairWeapon -1)];

			for(int i = 0;i < moveSet.Length;i++){
				if(i != (m_NumRepairWeapon-1)){
					moveSet[i].SetActive(false);
				}else{	
					moveSet[i].SetActive(true);
				}
			}

			// 指定した数の親を作り その親にアイテムを配置
			for (int i = 0; i < m_NumRepairWeapon; ++i) {
				string weaponName = "weapon_" + (i+1); //0スタートではない
				weaponSlots[i] = moveSetParent.transform.FindChild(weaponName).gameObject;
			}
			
			for (int i = 0; i < m_NumRepairWeapon; ++i) {
				
				//アイテムを親に移動
				CSTransform.SetParentNoChangeLocalTransform(m_ThumbList[i].Object, weaponSlots[i]);

			}
		}

		// gridを使用したやり方
		public void RepositionItemGrid(UIGrid gridTop,UIGrid gridCenter,UIGrid gridBottom,GameObject[] thumbAnchorTop,GameObject[] thumbAnchorCenter,GameObject[] thumbAnchorBottom)
		{			
			// Both methods are called, but each returns early for the other case. Four or fewer
			// weapons use the center grid, and more than four use the top and bottom grids.
			RepositionFewItem(gridTop,gridCenter,gridBottom, thumbAnchorCenter,m_NumRepairWeapon,m_ThumbList);
			RepositionManyItem(gridTop,gridCenter,gridBottom, thumbAnchorTop,thumbAnchorBottom,m_NumRepairWeapon,m_ThumbList);

			if(m_NumRepairWeapon == 1){
				//センターアンカー非表示
				thumbAnchorCenter[0].SetActive(false);
			}
		}
		
		void RepositionFewItem(UIGrid gridTop,UIGrid gridCenter,UIGrid gridBottom,GameObject[] thumbAnchor,int numWeapon,cPrefabControllerCommonItemThumb[] thumbList){
			if(numWeapon > 4){
				return;
			}
			gridCenter.gameObject.SetActive(true);
			gridTop.gameObject.SetActive(false);
			gridBottom.gameObject.SetActive(false);

			//アイテムの配置
			
			for (int i = 0; i < (numWeapon); ++i) {
				CSTransform.SetParentNoChangeLocalTransform(m_ThumbList[i].Object, thumbAnchor[i]);
				thumbAnchor[i].SetActive(true);
			}

			//武器サムネンが4個より少ない時 残りのアンカーを非表示にし 配置を最適化
			for (int i = thumbAnchor.Length; i > numWeapon ; --i) {
				// Anchors are hidden from the last one down to index numWeapon. For example, four
				// anchors and two weapons hide indices 3 and 2.
				thumbAnchor[i-1].SetActive(false);
			}

			gridCenter.Reposition();
			return;
		}

		void RepositionManyItem(UIGrid gridTop,UIGrid gridCenter,UIGrid gridBottom,GameObject[] thumbAnchorTop,GameObject[] thumbAnchorBottom,int numWeapon,cPrefabControllerCommonItemThumb[] thumbList){
			if(numWeapon <= 4){
				return;
			}
			gridCenter.gameObject.SetActive(false);
			gridTop.gameObject.SetActive(true);
			gridBottom.gameObject.SetActive(true);
			
			// The top row takes the larger half. Seven weapons give halfSize 4, so the top row
			// holds thumbnails 0 to 3 and the bottom row holds 4 to 6 at bottom anchors 0 to 2.
			int halfSize = Mathf.CeilToInt(numWeapon/2f);
			int activeTopSize = 0;
			int activeBottomSize = 0;

			// Top、Bottom両方にアイテムを参照
			for (int i = 0; i < (numWeapon); ++i) {
				if(i < halfSize){
					//TopにThumbを入れる
					CSTransform.SetParentNoChangeLocalTransform(thumbList[i].Object, thumbAnchorTop[i]);
					
					activeTopSize++;
				}else{
					//BottomにThumbを入れる
					CSTransform.SetParentNoChangeLocalTransform(thumbList[i].Object, thumbAnchorBottom[(i-halfSize)]);
					
					activeBottomSize++;
				}
				thumbList[i].Show(0f);
			}
			//武器の数が奇数の時、奇数側のアイテム配置用アンカーをオフにしておく	
			
			for (int i = thumbAnchorTop.Length; i > activeTopSize ; --i) {
				// Anchors past the filled count are hidden from the end of each row, so an odd
				// count leaves one more anchor off in the bottom row.
				thumbAnchorTop[i-1].SetActive(false);
			}

			for (int i = thumbAnchorBottom.Length; i > activeBottomSize ; --i) {
				thumbAnchorBottom[i-1].SetActive(false);
			}

			gridTop.Reposition();
			gridBottom.Reposition();
			return;

		}
		void StartThumbManager ( )
		{
			cGameManager.StartCoroutine( m_ThumbManager.execute ( ) );
		}

		UnityEngine.Coroutine FinishThumbManager( )
		{
			return cGameManager.StartCoroutine( m_ThumbManager.finish ( ) );
		}

		public void ReleaseThumb( )
		{
			// Runs from End and again from OnDestroy, over every created thumbnail.
			for( int i = 0; i < m_ThumbList.Length; ++i ){

				cPrefabControllerCommonItemThumb p = m_ThumbList[i];
				p.releaseAtlas();
			}
		}

		public override void OnDestroy( )
		{
			ReleaseThumb( );
		}
#region original funcs (Input)
		public void InputHandler()
		{
			// Each state takes one tap. After that its touch is Done and further taps are ignored.
			if(m_CurrentState.Touch == cState.eTouch.Done)
			{
				return;
			}
			SkipEffect(m_CurrentState);
			m_CurrentState.Touch = cState.eTouch.Done;
		}
		void SkipEffect(cState state)
		{
			// States with skip None (the first and third) or already skipped keep running.
			// InputHandler still records the tap.
			if(state.Skip == cState.eSkip.None ||
				state.Skip == cState.eSkip.Done )
			{
				return;
			}
			state.IsEnd = true;
			state.Skip = cState.eSkip.Done;
			MuteSE(true);
		}

#endregion
		public void PlaySoundEffect(string queName)
		{
			// Plays the cue from the first cue sheet that contains it. If no sheet does, nothing
			// plays.
			foreach(string label in SoundCueSheet){
				if(m_SoundManage.HasCue(label,queName)){
					aMb.printf(string.Format("【SE】{0}を再生！！",queName));
					PlaySE(label,queName,false);
					break;
				}
			}
		}

		public void PlaySoundVoice(string queName)
		{
			// Voices go through the same SE call as effects.
			foreach(string label in SoundCueSheet){
				if(m_SoundManage.HasCue(label,queName)){
					aMb.printf(string.Format("【Voice】{0}を再生！！",queName));
					PlaySE(label,queName,false);
					break;
				}
			}
		}

		public bool JudgeEnd(){
			return  (IsEndFinalState(m_SequenceCollection))&&(m_CurrentState.Touch == cState.eTouch.Done);

		}

		/// <summary>
		/// Predicate for FindIndex in Load: the first null slot marks the end of the weapon list.
		/// </summary>
		bool EndRepairWeapon(cWeapon weapon){
			if(weapon == null){
				return true;
			}else{
				return false;
			}
		}
	}
}

namespace Galnovo.Demo.SceneWeaponRepair
{
	/// <summary>
	/// Scene state with an added touch flag. The skip flag and IsEnd come from cSceneState, and a
	/// new state starts with skip None.
	/// </summary>
	internal class cState : cSceneState {
		
		public enum eTouch
		{
			None,
			Standby,
			Done,
		}
		
		public eTouch Touch { get; set; }	// タッチ状態
		
		// コンストラクタ
		public cState() : base(eSkip.None)
		{
			
			return;
		}

		// Animation コントロール
		public IEnumerator NextState(Animator animator, int stateId)
		{
			// The integer id is fired as a string trigger and the coroutine yields one frame.
			animator.SetTrigger(stateId.ToString());
			yield return null;
		}
	}
}
