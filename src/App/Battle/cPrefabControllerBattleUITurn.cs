/*
 * Drives the battle turn-number banner. Awake finds the turn label and SetNumber writes the number
 * into it. After initialization, and while no animation is playing, Update counts a timer down
 * from 2 seconds. Once the timer drops below zero, Press reads true and stays true. getMoveEnd
 * turns true once the timer falls below 1.2 seconds. Create2nd separately loads the
 * UI/Battle/UITurn_2 bundle and instantiates it under this controller.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Battle
{

	public class cPrefabControllerBattleUITurn : aPrefabController{

		private GameObject m_NumObj010;
		private GameObject m_NumObj001;
		private GameObject m_TurnObj;
		private UISprite m_Num100;
		private UISprite m_Num010;
		private UISprite m_Num001;
		private UILabel m_TurnLabel;
		private float m_Timer = 2.0f;
		private bool m_Press = false;
		private bool m_Finished = false;
		private float c_TimePeak = 1.2f;

		public bool Press{
			get{
				return m_Press;
			}
		}

		public cPrefabControllerBattleUITurn(aSceneController parentScene) : base(parentScene){

		}

		public System.Collections.IEnumerator Create2nd(){

			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Battle/UITurn_2", false);

			while(ab.IsLoading){
				yield return null;
			}
			//------------------------------------

			rm.InstantiatePrefabUI(ab.Object, this, eLayer.Generic, string.Empty);

			ab.Unload(false);

		}

		public override void Awake(){

			cMbUIControlIndexer Indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_TurnObj = Indexer.getGameObject("TurnLabel");
			m_TurnLabel = m_TurnObj.GetComponent<UILabel>();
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

			// Press is cleared on every frame and set again only when m_Finished is true. Because
			// m_Finished is never reset, Press stays true on every frame after the timeout.
			m_Press = false;
			m_Timer -= Time.deltaTime;

			if(m_Timer < 0.0f){
				m_Finished = true;
			}
			if(m_Finished){
				m_Press = true;
			}
		}

		private void TweenCallback(){

			m_Finished = true;
		}

		public void SetNumber(int num){
			if(m_TurnLabel != null){

				int _num = num;
				// Values above c_TurnMax are clamped to it. The D2 format pads to two digits, so 7
				// shows as "07".
				if(Constants.c_TurnMax < _num){
					_num = Constants.c_TurnMax;
				}

				m_TurnLabel.text = string.Format("{0:D2}",_num);
			}
		}

		public bool getMoveEnd(){

			return m_Timer < c_TimePeak ? true : false;
		}
	}

}
