/*
 * Shows the player's deck in the multiplayer field UI with a single unit slot. Awake takes the
 * "Unit0" root from the control indexer, setUnit attaches the unit controllers to the roots by
 * index, and updateUnit refreshes that one slot.
 */
using UnityEngine;
using System;
using Samurai.Network;
using RpcClient.Define;
using Field.FieldRpc;


namespace Samurai.App.Field {
	public class cPrefabControllerFieldUIDeckMulti : aPrefabControllerFieldUIDeck {

		private cPrefabControllerFieldUIUnit[] m_Unit = null;
		private GameObject[] m_UnitRoot = null;

		public cPrefabControllerFieldUIDeckMulti(aSceneController parentScene) : base(parentScene) { }

		public override void Awake()
		{
			Samurai.UI.cMbUIControlIndexer idx = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

			// A single root; unit i is attached to root i.
			m_UnitRoot = new GameObject[1];
			m_UnitRoot[0] = idx.getGameObject("Unit0");
			ShowInit();
		}
		
		public override void Start()
		{

			InitializeEnd();
		}
		
		public override void Update()
		{
			if (!IsInitialize)
			{
				return;
			}
			
			if (IsPlaying)
			{
				return;
			}
		}
		
		public override void setUnit(cPrefabControllerFieldUIUnit[] unit)
		{
			m_Unit = unit;
			// Each non-null unit is re-parented under its root, registered as a child controller
			// and centred on that root.
			for(int i=0; i<unit.Length; i++)
			{
				if(m_Unit[i] != null)
				{
	                m_Unit[i].setRootObject(m_UnitRoot[i], false);
		            AddChildPrefabController(m_Unit[i]);
		            m_Unit[i].Object.transform.localPosition = Vector3.zero;
		        }
	        }
		}

		public override void SetDeckSamurai()
		{
		}

		/// <summary>
		/// Refreshes only slot 0 and requires setUnit to have run first.
		/// </summary>
		public override void updateUnit( bool force = false )
		{
			m_Unit[0].updateParam( force );
		}
		
		public override cPrefabControllerFieldUIUnit[] Unit
		{
			get
			{
				return m_Unit;
			}
		}


	} 
}
