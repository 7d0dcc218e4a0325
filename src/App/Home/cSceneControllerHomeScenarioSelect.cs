using UnityEngine;
using System.Collections;
using Samurai.App.Common;

namespace Samurai.App.Home{
	/// <summary>시나리오 선택 화면의 씬 컨트롤러. </summary>
	public class cSceneControllerHomeScenarioSelect : aSceneController {
		// BGM 명
		private const string BgmName = "BGM_0003";
		// 시나리오 선택 UI
		private cPrefabControllerHomeUIScenarioSelect m_Select = null;
		/// <summary>예약된 스토리 번호</summary>
		private int m_Story;
		/// <summary>난이도</summary>
		private eQuestDifficulty m_Difficulty;

		/// <summary>콘스트럭터 </summary>
		public cSceneControllerHomeScenarioSelect(){
		}

		/// <summary>초기화 </summary>
		public override void Awake() {
			base.Awake();
		}

		/// <summary>갱신 </summary>
		public override void Update() {
	    	//준비 완료 대기
			if(!ExecWait){return;}

			base.Update();
		}
		
		/// <summary>[Async] 리소스 로드를 시작합니다. </summary>
		public override IEnumerator  Load(){
			GenericUI.ShowLoading(true);
			
			// 예약된 스토리 받기
			m_Story = SceneManager.GetValueInt("Story", false);
			m_Difficulty = (eQuestDifficulty)SceneManager.GetValueInt("Difficulty", false);

			// 로드 대기
			while(!LoadWait){ yield return null; }

			// QuestMarker를 불러온다
			cAssetBundleBinder binder = ResourceManager.LoadBinder("UI/Home", new string[]{
				"UIQuestMarker",
				"UIScenarioSelectItem",
				"UIScenarioSelect"
			});
			
			while(binder.IsLoading){
				yield return null;
			}

			// 표시 이미지 아틀라스 로드
			yield return cGameManager.StartCoroutine(GameManager.ParamManager.Player.Kunoichi.loadMarkAtlas(false));

			// 시나리오 선택 UI
			m_Select = new cPrefabControllerHomeUIScenarioSelect(this);
			yield return cGameManager.StartCoroutine(m_Select.create(m_Difficulty));
			

			// 아틀라스 폐기
			binder.Release();

			GenericUI.ShowLoading(false);

			LoadEnd();
		}

		/// <summary>[Include] 리소스 Unload</summary>
		private void release() {
			GameManager.ParamManager.Player.Kunoichi.releaseMarkAtlas();
		}

		/// <summary>[Async] 씬 처리를 실행합니다. </summary>
		public override IEnumerator Exec(){
			//BGM 준비
			yield return cGameManager.StartCoroutine( this.playBGM() );

	    	//준비 완료 대기
			while(!ExecWait){ yield return null; }

			// Waits until the selection UI has finished initializing before Story is set on it.
			while(!m_Select.IsInitialize){
				yield return null;
			}

			//First Show 대기
			while( this.IsFirstShowWait() ){ yield return null; }

			// 예약된 스토리가 없을 시 1로 설정한다
			if(m_Story <= 0) {
				// Zero or a negative value from the scene values means no story was reserved, so
				// story 1 is used.
				m_Story = 1;
			}

			//루프하지 않고 한번만 실행한다
			while(!this.IsDestroy){
				
				// The loop body ends in break, so execute runs at most once, and never if the
				// scene is already destroyed.
				m_Select.Story = m_Story;
				yield return cGameManager.StartCoroutine( m_Select.execute() );
				// 스토리 번호
				// 시연출 재생으로 변경
				m_Story = m_Select.Story;
				break;
			}
			
			//Last Hide 대기
			while( this.IsLastHideWait() ){ yield return null; }

			// 리소스 폐기
			this.release();


			// 시연출과 BGM이 겹치지 않도록 퀘스트 선택에서 시연출 씬 이동

			// 시연출 호출
			if(m_Story > 0){
				// The story number is handed to the quest select scene, which plays the story
				// scene, so the story scene and this BGM do not overlap.
				Samurai.App.Home.cSceneControllerHomeQuestSelect.setStoryNo(m_Story);
				SceneManager.NextScene("HomeQuestSelect?Argument=0");
			}


			// 시연출이 없을 시 BGM 정지
			// 정지 
			else {
				// With no story to play, the BGM is stopped and its cue sheet released before
				// leaving.
				yield return cGameManager.StartCoroutine( this.stopBGM() );

				// Static quest select state is reset so no earlier story number is carried into
				// the next scene.
				Samurai.App.Home.cSceneControllerHomeQuestSelect.InitializeStaticComponent();
				SceneManager.NextScene(m_Select.NextScene);
			}

			yield break;
		}
		
		/// <summary>FirstShown 대기를 실행할 것인지 결정합니다. </summary>
		protected override bool IsFirstShowWait(){ return false; }
		
		/// <summary>LastHide 대기를 실행할 것인지 결정합니다. </summary>
		protected override bool IsLastHideWait(){ return false; }
		
		/// <summary>[Async][Include] BGM를 플레이합니다. </summary>
		private IEnumerator playBGM(){
			// BGM 재생처리
			// ※큐 시트가 없으면 먼저 로드한다.
			if(!SoundManager.HasCueSheet(BgmName)){
				// The cue sheet must be loaded before PlayBGM; it is loaded only if absent, so it
				// is not loaded twice.
				yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet(BgmName, false));
			}
		
			//BGM을 재생한다.
			SoundManager.PlayBGM(
				BgmName,
				true,
				string.Empty,
				string.Empty
			);
		}
		
		/// <summary>[Async][Include] BGM을 정지합니다. </summary>
		private IEnumerator stopBGM(){
			
			//BGM을 정지한다.
			SoundManager.StopBGMReserved();

			SoundManager.ReleaseCueSheet(BgmName);

			yield break;
		}
	}
}
