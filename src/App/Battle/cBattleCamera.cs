/*
 * Drives the battle camera by forwarding requests to the battle point object. It picks presets
 * from the calculator's actor, target and action range and from the demo's actors. Index-based
 * moves, samurai-relative moves (which convert a samurai slot to a preset index) and enemy-group
 * moves all end in cMbBattlePoint calls; the enemy-group moves also compute the center of the
 * living enemies and a focus samurai. Most entry points return early when no battle point is set,
 * and several do nothing during the first action.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
	//バトルのカメラ本体クラス
	public class cBattleCamera : Samurai.ThreeD.aBattleCameraBase
	{
		/// <summary>
		/// References are copied from main at construction. The setters can replace the calculator,
		/// demo and point later.
		/// </summary>
		cSceneControllerBattleMain m_BattleMain;
		cBattleCalc m_BattleCalc;				//バトルの計算クラスインスタンス
		cBattleDemo m_BattleDemo;				//バトルのデモクラスインスタンス
		Samurai.ThreeD.cMbBattlePoint m_BattlePoint;		//カメラポイント
		
		/// <summary>
		/// Last computed center of the enemies. It is reused when no enemy qualifies and is zero
		/// until the first successful average.
		/// </summary>
		Vector3 m_PreEnemyPosAvg = Vector3.zero;		// 生き残っている敵の中心点前回位置

        public cBattleCamera(cSceneControllerBattleMain main)
        {
			m_BattleMain = main;
            m_BattleCalc = m_BattleMain.BattleCalc;
            m_BattleDemo = m_BattleMain.BattleDemo;
            m_BattlePoint = m_BattleMain.BattlePoint;
        }

		public 	cBattleCalc BattleCalc
		{
			set{m_BattleCalc = value;}
			get{return m_BattleCalc;}
		}
		public 	cBattleDemo BattleDemo
		{
			set{m_BattleDemo = value;}
			get{return m_BattleDemo;}
		}
		
		public 	Samurai.ThreeD.cMbBattlePoint BattlePoint
		{
			set{m_BattlePoint = value;}
			get{return m_BattlePoint;}
		}


		//---------------------------------------------------------------------
		///カメラを基礎位置に設定
		public void changeEntireCamera( int num )
		{
			if( m_BattlePoint == null ){
				return;
			}
			m_BattlePoint.SetActiveEntireCamera(num);
		}
		
		//侍を対象にした基礎位置に設定
		public void changeSamuraiEntireCamera( int index )
		{
			int entireIndex = getSamuraiEntireIndex(index);
			changeEntireCamera(entireIndex);
		}

		//基礎カメラを最後の位置に設定させる
		public void changeLastEntireCamera()
		{
			if( m_BattlePoint == null ){
				return;
			}
			m_BattlePoint.SetActiveLastEntireCamera();
		}
		
		//アクターの侍を対象にした基礎位置に設定
		public void changeActorSamuraiEntireCamera()
		{
			changeSamuraiEntireCamera(m_BattleCalc.ActorIndex);
		}
		
		//ターゲットの侍を対象にした基礎位置に設定
		public void changeTargetSamuraiEntireCamera()
		{
			// EnemySingle focuses the targeted samurai's preset, EnemyAll selects preset 0, and
			// any other range leaves the camera unchanged.
			if(m_BattleCalc.EnemyActionData.Range == Samurai.App.Common.eAttackRange.EnemySingle){
				changeSamuraiEntireCamera(m_BattleCalc.TargetIndex);
			}else if(m_BattleCalc.EnemyActionData.Range == Samurai.App.Common.eAttackRange.EnemyAll){
				m_BattlePoint.SetActiveEntireCamera(0);
			}
		}
		
		//---------------------------------------------------------------------
		///カメラを移動
		public void moveGlobalCameraToEntire( int index, float sec = 0.0f, float dist = 0.0f, bool isRateControl = false ){
			if( m_BattlePoint == null ){
				return;
			}
			
			m_BattlePoint.moveGlobalCameraToEntire( index, sec, dist, isRateControl );
		}
		
		public override void moveGlobalCameraToEnemyEntireBase( int index, bool isEnemyAttack, global::Samurai.ThreeD.cMbBattlePoint battlePoint )
		{
			moveGlobalCameraToEnemyEntire( index, 0.0f, 0.0f, isEnemyAttack, false );
		}
		
		//敵一覧の基礎位置にカメラを移動させる
		public void moveGlobalCameraToEnemyEntire( int index, float sec = 0.0f, float dist = 0.0f, bool isEnemyAttack = false, bool isRateControl = false ){
			// Three exits come before any movement: no battle point, an enemy attack (which uses
			// the plain preset move), and a one-shot cancel flag.
			if( m_BattlePoint == null ){
				return;
			}
			
			// 敵からの攻撃中は通常通りの侍アングルで
			if (isEnemyAttack) {
				moveGlobalCameraToEntire(index, sec, dist, false);
				return;
			}

			// The flag is cleared when it is consumed, so only this one call is suppressed.
			if (m_BattlePoint.isCancelMoveGlobalCameraToEnemyEntire) {
				// 一度使ったらそれまでなのでフラグを下す
				m_BattlePoint.isCancelMoveGlobalCameraToEnemyEntire = false;
				return;
			}
			
			cMbActorControllerCommonEnemy[] enemy = m_BattleDemo.Enemy;
			Vector3 avg = Vector3.zero;
			int enemyCount = 0;
			// Averages the positions of enemies that were alive at battle start and whose
			// controller still exists. For example, two enemies at x 2 and x 4 give a center x of
			// 3.
			for( int i=0; i < enemy.Length; ++i ){
				if( m_BattleCalc.isEnemyDeadOnStart[i] ){
					continue;
				}
				if( !enemy[i] ){
					continue;
				}
				avg += enemy[i].transform.position;
				++enemyCount;
			}
			// With no qualifying enemy, the previous center is reused.
			if( enemyCount == 0 ){
				avg = m_PreEnemyPosAvg;
			}else{
				avg *= 1.0f/enemyCount;
				m_PreEnemyPosAvg = avg;
			}
			
			int samuraiIndex = -1;
			// Focus samurai: Solo uses the actor, Multi uses the first acting samurai, and PVP
			// uses the target when the enemy acts and the actor otherwise. An index of -1 falls
			// back to the first acting samurai. Other modes keep -1 and end at the log below.
			switch( m_BattleMain.Mode ){
			case cSceneControllerBattleMain.eMode.Solo:
				samuraiIndex = ( m_BattleCalc.ActorIndex == -1 ? m_BattleCalc.getFirstActionSamurai() : m_BattleCalc.ActorIndex);
				break;
			case cSceneControllerBattleMain.eMode.Multi:
				samuraiIndex = m_BattleCalc.getFirstActionSamurai();
				break;
			case cSceneControllerBattleMain.eMode.PVPStandard:
				if( m_BattleCalc.ActorSide == eActorSide.Enemy ){
					samuraiIndex = ( m_BattleCalc.TargetIndex == -1 ? m_BattleCalc.getFirstActionSamurai() : m_BattleCalc.TargetIndex);
				}else{
					samuraiIndex = ( m_BattleCalc.ActorIndex == -1 ? m_BattleCalc.getFirstActionSamurai() : m_BattleCalc.ActorIndex);
				}
				break;
			}
			
			if( samuraiIndex == -1 || m_BattleDemo.Samurai[samuraiIndex] == null ){
				Debug.Log( global::Samurai.eTTY.Battle, "BattleDemo.Samurai["+samuraiIndex+"] is null." );
				return;
			}
			// Fixed fallback position, used when the demo has no kunoichi.
			Vector3 kunoichiPos = new Vector3( 0, 0, -100 );
			if( m_BattleDemo.Kunoichi != null ){
				kunoichiPos = m_BattleDemo.Kunoichi.transform.position;
			}
			
			m_BattlePoint.moveGlobalCameraToEntire( index, kunoichiPos, avg, samuraiIndex, sec, dist, isRateControl );
		}
		
		//侍を対象に基礎位置にカメラを移動させる
		public void moveGlobalCameraToSamuraiEntire( int index, float sec = 0.0f, float dist = 0.0f, bool isEnemyAttack = false, bool isRateControl = false ){
			// Routes through the enemy-group path, so the enemy center and focus samurai are
			// recomputed for samurai presets as well.
			int entireIndex = getSamuraiEntireIndex( index );
			moveGlobalCameraToEnemyEntire( entireIndex, sec, dist, isEnemyAttack, isRateControl );
		}
		
		//アクターの侍を対象にした基礎位置にカメラを移動させる
		public void moveGlobalCameraToActorSamuraiEntire( int index, float sec = 0.0f, float dist = 0.0f ){
			if( m_BattleCalc.FirstAction ){			// 初回攻撃の場合、侍パーティ全体だったのでそのままにする
				return;
			}
			// Rate control is requested, and isEnemyAttack is false, so the enemy-group path is
			// taken.
			moveGlobalCameraToSamuraiEntire( index, sec, dist, false, true );
		}
		
		//フリーカメラに切り替える
		public void changeFreeCamera( float sec = 0.0f )
		{
			if( m_BattleCalc.FirstAction ){
				return;
			}
			// The mode flag is set before the move starts.
			m_BattlePoint.FreeCameraMode = true;
			m_BattlePoint.moveFreeCamera( sec );
		}
		
		//フリーカメラを無効にする
		public void disableFreeCamera()
		{
			m_BattlePoint.FreeCameraMode = false;
		}
		
		//ターゲットの侍を対象にした基礎位置にカメラを移動させる
		public void moveGlobalCameraToTargetSamuraiEntire( float sec = 0.0f, float dist = 0.0f ){
			Samurai.App.Common.cEnemyActionData enemyAction = m_BattleCalc.EnemyActionData;
			if( enemyAction != null ){
				if( enemyAction.Range == Samurai.App.Common.eAttackRange.EnemySingle ){
					// isEnemyAttack is true here, so the call ends in a plain preset move of the
					// converted index with zero duration. The EnemyAll case uses preset 0 with the
					// given duration.
					moveGlobalCameraToSamuraiEntire( m_BattleCalc.TargetIndex, 0.0f, dist, true );
				}else if( enemyAction.Range == Samurai.App.Common.eAttackRange.EnemyAll ){
					moveGlobalCameraToEntire( 0, sec, dist );
				}
			}
		}
		
		//---------------------------------------------------------------------
		///くノ一に侍を対象にした近くに移動させる
		public void moveGlobalCameraToKunoichiEntire( Transform cameraParameter, float sec = 0.0f )
		{
			// Free camera is turned off before the move, unlike in the near variant.
			disableFreeCamera();
			if( cameraParameter != null ){
				// The parameter transform supplies position and rotation, and its localScale.x is
				// passed as a further argument. Without a transform, the camera falls back to
				// preset 12.
				m_BattlePoint.moveGlobalCameraTransform(
					cameraParameter.position, cameraParameter.rotation, 45.0f, cameraParameter.localScale.x,
					1.0f, 1.0f, 
					Samurai.ThreeD.cMbBattlePoint.eCameraMoveType.EaseIn );
			}else{
				moveGlobalCameraToEntire( 12, sec );
			}
		}
		
		///くノ一に侍を対象にした近くに移動させる
		public void moveGlobalCemaraToKunoichiNearEntire( Transform cameraParameter, float sec = 0.0f )
		{
			if( cameraParameter != null ){
				// Same as the method above, but with linear movement and a different fixed value,
				// and free camera is not disabled.
				m_BattlePoint.moveGlobalCameraTransform(
					cameraParameter.position, cameraParameter.rotation, 20.0f, cameraParameter.localScale.x,
					1.0f, 1.0f, 
					Samurai.ThreeD.cMbBattlePoint.eCameraMoveType.Lenear );
			}else{
				moveGlobalCameraToEntire( 12, sec );
			}
		}
		
		//範囲設定-----------------------------------------
		//最後の位置にカメラを移動させる
		public void moveGlobalCameraToLastEntire()
		{
			if( m_BattlePoint == null ){
				return;
			}
			// Uses a fixed 0.25 as the time value.
			m_BattlePoint.moveGlobalCameraToLastEntire(0.25f);
		}
		//最後の位置に侍を対象に基礎位置にカメラを移動させる
		public void moveGlobalCameraToLastSamuraiEntire()
		{
			if( m_BattlePoint == null ){
				return;
			}
			m_BattlePoint.moveGlobalCameraToLastSamuraiEntire(0.25f);
		}
		//最後に見ていた敵グループエリアにカメラを移動させる.
		public void moveGlobalCameraToLastSamuraiEnemyEntire( bool isEnemyAttack )
		{
			if( m_BattlePoint == null ){
				return;
			}
			bool forceSamurai = isEnemyAttack;
			// Reuses the last samurai preset index through the enemy-group path with 0.25 as the
			// time. isEnemyAttack forces the plain preset move.
			moveGlobalCameraToEnemyEntire(
				m_BattlePoint.LastSamuraiEntireCameraIndex,
				0.25f, 0.0f, forceSamurai );
		}
		///基礎位置範囲指定
		public void setLastEntireCameraIndex(int index)
		{
			m_BattlePoint.setLastEntireCameraIndex(index);
		}
		
		///基礎位置範囲を指定する強制侍
		public void setLastSamuraiEntireCameraIndex(int index)
		{
			int entireIndex = getSamuraiEntireIndex(index);
			setLastEntireCameraIndex(entireIndex);
		}
        		
		//---------------------------------------------------------------------
			
		public void Update()
		{
		}
		
		private int getSamuraiEntireIndex( int index )
		{
			// Adds a fixed offset to the demo's node index; for example, node index 2 yields
			// preset index 8.
			int entireIndex = m_BattleDemo.getSamuraiNodeIndex(index) + 6;
			return entireIndex;
		}
		
		public bool isGlobalCameraMoving(){
			// Reports not moving when no battle point is set.
			if( m_BattlePoint == null ){
				return false;
			}
			return m_BattlePoint.MoveGlobalCamera;
		}

		public void skipGlobalCameraMoving()
		{
			if( m_BattlePoint == null ){
				return;
			}
			
			m_BattlePoint.skipCamera();
		}

		public void copyFreeCameraToGlobalCamera()
		{
			m_BattlePoint.copyFreeCameraToGlobalCamera();
		}
	}
}
