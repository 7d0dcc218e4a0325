/*
 * Kunoichi battle actor. It plays a chakra pickup effect for every queued element, forwards the
 * end of the attack-instruction animation to the battle scene, and picks its own voice entry for
 * battle statuses.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
	[AddComponentMenu("Samurai/Actor Controller/Editor")]
	public class cMbActorControllerCommonKunoichi : aMbActorControllerCommonBattle
	{

		
		/// <summary>
		/// Handles at most one queued element per call, and only once wait lets it through. Every
		/// element gets an effect, whatever its type. The effect index cycles 0, 1, 2, 0: four
		/// queued elements play with indices 0, 1, 2 and 0.
		/// </summary>
		protected override void updateGetChakra()
		{
			if( 1 > m_GetChakra.Count ) return;
			if( wait( 0.16666667f ) ) return;
			
			// エレメントを取得します.（指定子から生成を行います）.
			DisplayChakraGetEffect( (Samurai.App.Common.eElement)m_GetChakra[ 0 ], m_GetChakraEffectCount );
			
			// 先頭の要素を消去します.
			m_GetChakra.RemoveAt( 0 );
			
			// 取得したエフェクトのインデックスを更新します.
			if( ++m_GetChakraEffectCount >= 3 ){
				m_GetChakraEffectCount = 0;
			}
			
		}

        /// <summary>
        /// Does nothing when no parent scene is set.
        /// </summary>
        public void OnAnimationAttackInstructionEnd()
        {
            if (ParentScene != null)
            {
                Samurai.App.Battle.cSceneControllerBattleMain scene = (System.Object)ParentScene as Samurai.App.Battle.cSceneControllerBattleMain;
                scene.KunoichiAttackInstructionEnd();
            }
        }
		
		public override void OnDemoShowReset(){
			base.OnDemoShowReset();
		}

		public override void OnDemoDamage(string label)
		{
			//Interceptの事情によりオーバーライド
			//※aMbActorControllerCommonBattle.OnDemoDamageと差し替え
		}
		
		//Kunoichi専用カットイン
		public void setMotionKunoichiCutin()
		{
			//Interceptの時と同じ値でN/C
			Anim.SetInteger( "State", 4 );
			return;
		}

		public override string getQueNameBattleStatus(Samurai.App.Common.eBattleStatus status)
		{
		
			// Returns the kunoichi voice entry for the status, or an empty string when no status
			// data exists.
			var info = cGameManager.GetInstance().ParamManager.getBattleStatusData(status);
			if(info!=null)
			{
				return info.EffVoiceKunoichi;
			}
			return string.Empty;
		}
		
		
		private void OnDemoDamage_Intercept(string Label)
		{
		}
	}
}
