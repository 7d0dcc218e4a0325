/*
 * Enemy variant that keeps its weapon setup untouched and takes status voices from the samurai
 * entry rather than the enemy one.
 */
using UnityEngine;



namespace Samurai.App.Battle
{
	[AddComponentMenu("Samurai/Actor Controller/Editor")]
	public class cMbActorControllerEnemySamurai : cMbActorControllerCommonEnemy
	{
		public override void setupEnemyWeapon()
		{
			return;
		}

		public override string getQueNameBattleStatus(Samurai.App.Common.eBattleStatus status)
		{
		
			var info = cGameManager.GetInstance().ParamManager.getBattleStatusData(status);
			if(info!=null)
			{
				return info.EffVoiceSamurai;
			}
			return string.Empty;
		}
		
	}
}
