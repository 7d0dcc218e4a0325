/*
 * Runs the hot spring finish once bath time has passed: it leaves the spa on the server, loads
 * sound and builds a result dialog, animates intimacy from its value before leaving to its value
 * after, plays sounds, waits for the player to confirm, then runs intimacy level-up and quest-open
 * checks in that order.
 */
using System.Collections;
using Samurai.Sound;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/**
	 * <pre>
	 * 温泉結果.
	 * </pre>
	 */
	public class cFacilitySpaResult
	{
		// SEキュー名.
		private const string SeCueSheetName = "Home";
		private const string SeCueName      = "JIN_0010";
		
		// ボイスキュー名.
		private const string VoiceCueName   = "kunoichi_kyara_0041";
		
		// 温泉実行
		public IEnumerator Execute( aSceneController ParentScene )
		{
			cGameManager GameManager = cGameManager.GetInstance();
			cGameParamManager GameParamManager = GameManager.ParamManager;
			cPlayer Player = GameParamManager.Player;
			cFacilitySpa Spa = GameParamManager.Spa;
			cSoundManager SoundManager = ParentScene.SoundManager;
			
			// 湯浴み時間が過ぎていなければ終了.
			if( !Spa.check() )
			{
				yield break;
			}
			
			// プールするコルーチンリスト.
			ArrayList corList = new ArrayList();
			
			Spa.update();
			
			// Intimacy is read before leave runs, because after the pooled coroutines finish the
			// kunoichi's intimacy holds the updated value.
			cKunoichi kunoichi = Player.SpaState.Kunoichi;
			eKunoichi kid = kunoichi.ID;
			
			eSamurai uid = Player.SpaState.Samurai;
			
			// 親密度更新前の値を記録.
			int i_old = kunoichi.GetIntimacy( uid );
			
			// 退場処理.
			cCoroutine.Pool( Spa.leave( Player.SpaState.Kunoichi ), corList, false );
			
			// 温泉結果ダイアログ用のCueを予約.
			cCoroutine.Pool( SoundManager.LoadCueSheet( SeCueSheetName , false ) ,corList , false );
			
			// ダイアログ作成.
			cPrefabControllerHomeUISpaResultDialog Dialog = new cPrefabControllerHomeUISpaResultDialog( ParentScene ) ;
			// The three pooled coroutines are driven together by the loop below until all have
			// finished.
			cCoroutine.Pool( Dialog.create( kid, uid ), corList, false );
			
			// キューシートの読み込み完了まで待つ.
			while( cCoroutine.Run( corList, 50 ) )
			{
				yield return null;
			}
			
			// この時点でのプロパティは、親密度更新後の値になっている.
			// 親密度を更新後の値.
			int i_new = kunoichi.GetIntimacy( uid );
			
			// ダイアログの初期化待ち.
			while( !Dialog.IsInitialize )
			{
				yield return null;
			}
			
			// 親密度を更新する（演出の第一段階）.
			Dialog.setIntimacy( i_old, i_new );
			
			// ＳＥを再生.
			SoundManager.PlaySE( SeCueName, false, string.Empty, string.Empty );
			
			// ダイアログ表示.
			Dialog.Show( 0f );
			
			// 鳴き声の再生.
			SoundManager.PlaySE( "se009", false, string.Empty, string.Empty );
			
			// ユーザから許可が出たら終了.
			while( true )
			{
				yield return null;
				// Checked after the first yield, so OK cannot end the wait in the frame the dialog
				// is shown.
				if( Dialog.isPressOK ) break;
			}
			
			// ダイアログ非表示待ち.
			Dialog.Hide( 0f );
			// Waits for the hide to finish before the dialog is destroyed and its cue sheet
			// released.
			while( Dialog.IsPlaying )
			{
				yield return null;
			}
			
			// 消す.
			Dialog.Destroy( true );
			
			// 温泉結果ダイアログのCueを開放.
			SoundManager.ReleaseCueSheetImmediate( SeCueSheetName );
			
			//○親密度レベルUPチェック.
			yield return GameParamManager.CheckIntimateLvUP( ParentScene, i_old );
			
			//○クエスト解放履歴チェック、ダイアログ表示.
			yield return GameParamManager.QuestOpenExec( ParentScene );
		}
	}
}
