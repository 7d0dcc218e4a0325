/*
 * Implements each overridden deck controller member with an empty body, loading nothing and
 * holding no units.
 */
using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Field
{
    public class cPrefabControllerNullDeck : aPrefabControllerFieldUIDeck
	{
        public cPrefabControllerNullDeck( aSceneController parentScene ) : base( parentScene )
		{
			
		}

        public override void Awake()
		{
		}

        public override void Start()
		{
		}

        public override void Update()
		{	
		}
        /// <summary>
        /// Shared zero-length array returned by Unit, so loops over Unit run zero times and never
        /// meet null.
        /// </summary>
        private static readonly cPrefabControllerFieldUIUnit[] empty = new cPrefabControllerFieldUIUnit[0];      

        public override void setUnit(cPrefabControllerFieldUIUnit[] unit)
        {
			
		}

		public override void updateUnit(bool force = false)
		{
		}

        public override void SetDeckSamurai()
        {
        }

        public override cPrefabControllerFieldUIUnit[] Unit
        {
            get { return empty; }
        }
	}
}
