/*
 * Binds up to four field unit controllers to slot objects named Unit0 to Unit3 in the deck prefab
 * and feeds them data. Awake must run before setUnit, because setUnit parents each unit under a
 * slot found in Awake; updateUnit and SetDeckSamurai then work on the array that setUnit stored.
 */
using UnityEngine;
using System;

using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	public class cPrefabControllerFieldUIDeck : aPrefabControllerFieldUIDeck
	{		
		/// <summary>
		/// Number of slots looked up in Awake and scanned in setUnit and updateUnit.
		/// </summary>
		const int QuestSamuraiMax = 4;
		
		cPrefabControllerFieldUIUnit[]	m_Unit;
		GameObject[] 	m_UnitRoot;
		
		public cPrefabControllerFieldUIDeck( aSceneController parentScene ) : base( parentScene )
		{
			
		}
		
		public override void Awake()
		{
         	cMbUIControlIndexer indexer = Object.GetComponent< cMbUIControlIndexer >();
         	
			m_UnitRoot = new GameObject[QuestSamuraiMax];
     		for( int i = 0; i < QuestSamuraiMax; i++ )
	     	{
     			m_UnitRoot[i] = indexer.getGameObject( "Unit" + i );
	     	}

	     	// 初期化完了を通知します.
            ShowInit();
		
		}
		
		public override void Start()
		{
	      	// 初期化終了
	      	InitializeEnd();
		}
		
		public override void Update()
		{	
	      	if( !IsInitialize ){
	      		return;
	      	}
	      	if( IsPlaying ){
	      		return;
	      	}

		}

        /// <summary>
        /// Stores the caller's array reference itself; entry i goes under slot Uniti, null entries
        /// are skipped, and each placed unit is set to the slot's local origin and registered as a
        /// child controller.
        /// </summary>
        public override void setUnit(cPrefabControllerFieldUIUnit[] unit)
        {
			
			m_Unit = unit;		
			
			for(var i = 0; i< QuestSamuraiMax; i++) {
				
				if(m_Unit[i] != null) {
					m_Unit[i].setRootObject (m_UnitRoot[i], false, true);
					AddChildPrefabController(m_Unit[i]);
					m_Unit[i].Object.transform.localPosition = Vector3.zero;
				}
			}
						
			
        }

		public override void updateUnit(bool force = false)
		{
			for(var i = 0; i< QuestSamuraiMax; i++) {
				if(m_Unit[i] != null) {
					m_Unit[i].updateParam(force);
				}
			}
		}

        public override void SetDeckSamurai()
        {
            cPlayer player = GameManager.ParamManager.Player;
            // Walks the stored unit array and gives each unit the samurai at the same deck
            // position, leaving units whose deck position is empty untouched.
            for (int index = 0; index < Unit.Length; ++index)
            {
                cSamurai samurai = player.Deck.getSamurai(index);
                if (null == samurai)
                {
                    continue;
                }

                Unit[index].SetSamurai(samurai);
            }
        }

        public override cPrefabControllerFieldUIUnit[] Unit
        {
            get { return m_Unit; }
        }
	}
}
