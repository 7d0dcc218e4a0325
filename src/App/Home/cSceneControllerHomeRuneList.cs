using UnityEngine;
using System.Collections;
using Samurai.App.Common;

namespace Samurai.App.Home{
  /// <summary>룬 목록 화면의 컨트롤러. </summary>
  public class cSceneControllerHomeRuneList : aSceneController {
    // 리소스
    private cPrefabControllerHomeUIRuneList m_RuneList = null;
    // 배경
    private Samurai.App.Common.cPrefabControllerCommonBackground m_UIBackground = null;

    //다음 씬
    private string m_NextScene = "HomeMain";
    /// <summary>용량 부족 다이얼로그가 자신을 호출할 때 자신의 씬 명을 설정합니다. </summary>
    private static string m_CapacityLimitDialogCaller = null;

    
    /// <summary>콘스트럭터 </summary>
    public cSceneControllerHomeRuneList(){
    }   

    /// <summary>제너릭 메뉴에서 씬이 변경되었을 시 호출되는 함수입니다. 용량 부족 다이얼로그 호출자를 초기화합니다. </summary>
    public static void OnGenericMenuSceneChange() {
      // Clears the stored caller so a later exit from this screen goes to the rune list's choice
      // or "HomeMain" instead.
      m_CapacityLimitDialogCaller = null;
    }   
    
    /// <summary>씬 처리를 실행합니다. </summary>
    public override IEnumerator Exec() {       
      // Home music is started only if not already playing, so returning from another home screen
      // does not restart it.
      if (!cSceneControllerHomeMain.IsBgmPlaying) {
        yield return cSceneControllerHomeMain.PlayHomeBgm(true);
      }

    // UI의 첫 번째 리프레시
      m_UIBackground.Show(0.0f);

    // 대미지 등 통지
      if(GameManager.Notice.Check()) {
        // Notices run before the rune list so they are shown first.
        yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());
      }

      yield return m_RuneList.Execute();

      // A scene chosen by the rune list wins over the dialog caller; the default "HomeMain" is
      // kept only when both are null or empty.
      if(!string.IsNullOrEmpty(this.m_RuneList.NextScene)) {
        this.m_NextScene = this.m_RuneList.NextScene;
      }else if(!string.IsNullOrEmpty(m_CapacityLimitDialogCaller)) {
        this.m_NextScene = m_CapacityLimitDialogCaller;
        // Cleared after one use so the return path to the dialog's caller is taken only once.
        m_CapacityLimitDialogCaller = null;
      }

      SceneManager.NextScene(this.m_NextScene);
    }

    //초기화
    public override void Awake() {
      base.Awake();
    }
    
    /// <summary>갱신 </summary>
    public override void Update() {
    // 준비 완료 대기
      if(!ExecWait) { return; }

      base.Update();
    }
    
    /// <summary>[Async] 리소스 로드를 시작합니다. </summary>
    public override IEnumerator  Load()  {
      GenericUI.ShowLoading(true);

      // 로드 대기
      while(!LoadWait){ yield return null; }
      
      cAssetBundleBinder Binder = ResourceManager.LoadBinder(
        "UI/Home",
        new string[]{
          "UIRuneList"
        }
      );
      
      while(Binder.IsLoading){
        yield return null;
      }

      // 클래스 구축
      // 룬 목록 UI
      m_RuneList = new cPrefabControllerHomeUIRuneList(this);
      yield return m_RuneList.Create();

      // 아틀라스 폐기
      Binder.Release(); 
      
      // 배경 로드
   
      // 배경
      cResourceManager rm = ResourceManager;
      // The bundle is loaded before the background is built and unloaded with false afterwards, so
      // objects already made from it are kept.
      cAssetBundle ab = rm.Load("UI/Common/Background", false);
      
      m_UIBackground = new Samurai.App.Common.cPrefabControllerCommonBackground(
        this
      );
      
      yield return cGameManager.StartCoroutine(
        m_UIBackground.create()
      );
      
      // 에셋 파일은 참조되지 않았으므로 폐기
      ab.Unload(false);

      // 제너릭 메뉴 작성
      if(GenericUI.IsNotExistGenericMenu) {
        yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());
      }

      // 용량 부족 다이얼로그 관련 처리
      int value = SceneManager.GetValueInt("FromQapacityLimitDialog", false);
      // Only a positive value means the storage-full dialog opened this screen; otherwise the
      // caller is set to empty, which Exec treats like null.
      if(value > 0) {
        m_CapacityLimitDialogCaller = Samurai.App.Common.cPrefabControllerCommonUICapacityLimitDlg.GetCallerSceneName(value);
      }else{
        m_CapacityLimitDialogCaller = string.Empty;
      }     

      GenericUI.ShowLoading(false);

       LoadEnd();
     }
   }
}
