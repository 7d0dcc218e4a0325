/*
 * Base component for a playable demo: Play and Stop toggle IsPlaying and manage a list of particle
 * controllers. A static slot holds one current demo that is shared across all instances.
 */
namespace Samurai
{
	namespace ThreeD
	{
		using System;
		using System.Collections.Generic;
		using UnityEngine;
		using Samurai.App;

		public class aMbDemo : aMb
		{
			private static aMbDemo g_currentDemo = null;
			public static aMbDemo currentDemo { get{ return g_currentDemo; } set{ g_currentDemo = value; } }

			protected bool m_IsPlaying = false;
			public bool IsPlaying{ get{ return this.m_IsPlaying; } }

			private List<cMbParticleController> m_ParticleControllerList = new List<cMbParticleController>();
			public List<cMbParticleController> ParticleControllerList{ get{ return this.m_ParticleControllerList; } }

			public virtual void Play()
			{
				this.m_IsPlaying = true;
				this.m_ParticleControllerList.Clear();
			}
			public virtual void Stop( bool reset )
			{
				this.m_IsPlaying = false;
				// With reset, listed controllers whose object name ends in "_K" survive and the
				// others' GameObjects are destroyed. The list is emptied either way, so the
				// survivors are no longer tracked.
				if ( reset == true )
				{
					foreach( cMbParticleController _PC in this.m_ParticleControllerList )
					{
						if( _PC != null )
						{
							//	終了時点で再生終了していない物は消さない
							if( _PC.name.EndsWith( "_K" ) )	continue;
							GameObject.Destroy( _PC.gameObject );
						}
					}
				}
				this.m_ParticleControllerList.Clear();
			}

			public override void Awake()
			{
			}
	
			public override void OnDestroy()
			{
				if ( g_currentDemo == this )
				{
					// Clears the shared static only when the demo it points to is destroyed.
					g_currentDemo = null;
				}
			}
		}
	}
}
