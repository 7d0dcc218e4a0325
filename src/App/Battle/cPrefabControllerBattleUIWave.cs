/*
 * Shows the battle wave label. Awake finds the "Label" component, and SetWave writes both numbers
 * into the localized BattleMainWaveRoundFmt format.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUIWave : aPrefabController{

		cMbUIControlIndexer m_Indexer;
		UILabel m_Label;

		public cPrefabControllerBattleUIWave(aSceneController parentScene) : base(parentScene){

		}

		public override void Awake(){

			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_Label = m_Indexer.getComponent<UILabel>("Label");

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
		/// m_Label is null until Awake has run, so SetWave must come after it.
		/// </summary>
		public void SetWave(int num1, int num2){
			m_Label.text = string.Format( Text.Get( "BattleMainWaveRoundFmt" ), num1, num2 );
		}

	}

}
