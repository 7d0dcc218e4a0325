/*
 * Collects the enemy order position objects of a battle UI prefab when it wakes, so other code can
 * fetch them by index and set the panel's draw depth.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUITeamOrderEnemy : aPrefabController{

		GameObject[] m_EnemyPosition = new GameObject[cBattleUIUtility.EnemyMax];

		public cPrefabControllerBattleUITeamOrderEnemy(aSceneController parentScene) : base(parentScene){

		}

		public override void Awake(){

			cMbUIControlIndexer Indexer = Object.GetComponent<cMbUIControlIndexer>();

			for( int i = 0;i < cBattleUIUtility.EnemyMax;i++)	{
				// Names are built as "EnemyOrder0" plus a one-based number, so index 0 maps to
				// EnemyOrder01 and index 2 maps to EnemyOrder03.
				m_EnemyPosition[i] = Indexer.getGameObject("EnemyOrder0" + (i+1));
			}

			ShowInit();
		}

		public override void Start(){
			InitializeEnd();
		}

		public override void Update(){

			if(!IsInitialize){
				return;
			}

			if(IsPlaying){
				return;
			}
		}

		/// <summary>
		/// i must be from 0 to EnemyMax - 1.
		/// </summary>
		public GameObject GetEnemyPosition(int i){
			return m_EnemyPosition[i];
		}

		public void setDepth(int depth){
			Object.GetComponent<UIPanel>().depth = depth;
		}


	}

}
