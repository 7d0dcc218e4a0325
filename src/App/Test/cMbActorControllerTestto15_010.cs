/*
 * Feeds an Animator's Speed, AngularSpeed, Direction and Attack parameters from values that other
 * code sets through the Speed, Direction and Attack properties. It also answers animation events
 * that toggle a demo walk, start an attack and spawn particles on hits. Awake must hash the
 * parameter names before Update uses them. The Load coroutine, started in Start, must finish
 * before OnHit reads the common settings and the cached bomb prefab. OnDestroy releases the loaded
 * resource.
 */
using System;
using UnityEngine;
using System.Collections;


namespace Samurai.App.Test
{
	[AddComponentMenu("Samurai/Actor Controller/Test/to15_010")]
	public class cMbActorControllerTestto15_010 : aMbActorController
	{
		private int m_SpeedId;
		private int m_AgularSpeedId;
		private int m_DirectionId;
		public int m_AttackId;

		public float m_SpeedDampTime = 0.1f;
		public float m_AnguarSpeedDampTime = 0.25f;
		public float m_DirectionResponseTime = 0.2f;
	
	    public cSoCommonSettings	m_CommonSettings;		// 共有アクターリソース.

		private cSoResource	m_SoResource;

		/// <summary>
		/// Set while an attack is running outside Idle; once the animator is back in Idle, it
		/// triggers a reset of all parameters and of the Attack flag.
		/// </summary>
		private bool	m_IsAttackNow = false;
		private float	m_Speed       = 0.0f;
		private float	m_Direction   = 0.0f;
		private UnityEngine.Object m_TestBomb;

		private bool m_OnDemo = false;

		public float Speed
		{
			get { return m_Speed; }
			set { m_Speed = value; }
		}
		public float Direction
		{
			get { return m_Direction; }
			set{ m_Direction = value; }
		}
		public bool Attack
		{
			get { return this.Anim.GetBool( m_AttackId ); }
			// Clearing m_IsAttackNow first keeps a pending reset from an earlier attack from
			// cancelling the newly set one.
			set{ m_IsAttackNow = false; this.Anim.SetBool( m_AttackId, value ); }
		}

	    public override void Awake()
		{
			base.Awake();
			m_SpeedId     = Animator.StringToHash( "Speed" );
			m_AgularSpeedId = Animator.StringToHash( "AngularSpeed" );
			m_DirectionId = Animator.StringToHash( "Direction" );
			m_AttackId    = Animator.StringToHash( "Attack" );
		}

	    public override void Start()
		{
			base.Start();
			StartCoroutine( this.Load() );
		}

		private IEnumerator Load()
		{
			// Polls the async loader once per frame, keeps its resource for release in OnDestroy,
			// and frees the loader itself.
			cMbResourceAsyncLoader loader = ResourceManager.LoadSoAsync( "Actor/Public/CommonSettings/test", false );
			while( loader.IsLoading )
			{
				yield return null;
			}
	
			m_SoResource = loader.SoResource;
			loader.Release();
			loader = null;
	
			m_CommonSettings = m_SoResource.So as cSoCommonSettings;

			m_TestBomb = m_CommonSettings.GetParticle( "Bomb" ).ParticlePrefab;

			yield return null;
		}

		public void OnDemoFootStepOn()
		{
			m_OnDemo = true;
		}
		
		public void OnDemoFootStepOff()
		{
			m_OnDemo = false;
		}

		
		private void OnDemoAttackOn()
		{
			this.Attack = true;
		}

		private void OnHit( int count )
		{
			// Only the first hit spawns effects: a reserved Bomb that follows this object, a
			// second Bomb from the cached prefab 1.5 units above it, and a reserved Explode
			// particle; both Bombs get this object's rotation through cParticleTestBomb.
			if( count == 1 )
			{
				cMbParticleController bomb = null;
				bomb = m_CommonSettings.InstantiateReservedParticle( "Bomb", this.gameObject,ActorSettings.cReservedParticle.eLayerParticle.Follow );
				cParticleTestBomb script = bomb.gameObject.AddComponent<cParticleTestBomb>();
			    script.SetParentObject(gameObject);

				Vector3	pos = gameObject.transform.position;
				pos.y += 1.5f;
				bomb = ResourceManager.InstantiateParticle( m_TestBomb, pos, this.gameObject.transform.rotation, eLayer.Action3D );
				script = bomb.gameObject.AddComponent<cParticleTestBomb>();
			    script.SetParentObject(gameObject);
				
				this.InstantiateReservedParticle( "Explode" );
			}
			
			Debug.Log( "hit:"+count );
		}


	    public override void Update()
	    {
			base.Update();

			// In demo mode the parent moves along world z at 6.5 units per second, about 0.11 per
			// frame at 60 fps, and the animator parameters are left untouched.
			if( m_OnDemo )
			{
				Vector3 pos = this.transform.parent.position;
				pos.z += Time.deltaTime * 6.5f;
				this.transform.parent.position = pos;
				return;
			}
			
			AnimatorStateInfo currentState = Anim.GetCurrentAnimatorStateInfo( 0 );
			bool isTran = Anim.IsInTransition( 0 );
			
			bool check_idle_state = currentState.IsName( "Locomotion.Idle" ); 
			bool check_Turn       = currentState.IsName( "Locomotion.TurnOnSpot" ) || currentState.IsName( "Locomotion.PlantNTurnLeft" ) || currentState.IsName( "Locomotion.PlantNTurnRight" );
			bool check_WalkRun    = currentState.IsName( "Locomotion.WalkRun" );

			// While attacking, WalkRun and turn states change nothing and other non-Idle states
			// mark the attack as running; a return to Idle after that zeroes the parameters and
			// clears Attack.
			if( Attack )
			{
				
				if( check_WalkRun  ){ return; }		// WalkRunの時は配置しない.
				if( check_Turn     ){ return; }		// Turnの時は配置しない.

			    //Idleの時のみ配置する
				if( check_idle_state )
				{
					if( m_IsAttackNow )
					{
						Anim.SetFloat( m_SpeedId, 0 );
						Anim.SetFloat( m_AgularSpeedId, 0);
						Anim.SetFloat( m_DirectionId, 0 );
						Anim.SetBool( m_AttackId, false );
						m_IsAttackNow = false;
					}
				}else{
					m_IsAttackNow = true;
				}
				return;
			}
			
			// Speed is applied undamped in Idle, and angular speed is damped only in WalkRun or
			// during a transition. Direction gets a damp time of 1000000 during turns or
			// transitions, which keeps it nearly frozen there.
			float speedDampTime = ( !check_idle_state ) ? m_SpeedDampTime : 0;
			float angularDampTime = ( check_WalkRun == false && isTran == false ) ? 0 : m_AnguarSpeedDampTime;
			int directionDampTime = ( check_Turn    == false && isTran == false ) ? 0 : 1000000;
			// A Direction of 0.5 with the default response time of 0.2 gives an angular speed of
			// 2.5.
			float angularSpeed = Direction / m_DirectionResponseTime;

			Anim.SetFloat( m_SpeedId, Speed, speedDampTime, Time.deltaTime );
			Anim.SetFloat( m_AgularSpeedId, angularSpeed, angularDampTime, Time.deltaTime );
			Anim.SetFloat( m_DirectionId, Direction, directionDampTime, Time.deltaTime );
	    }
	
	    public override void FixedUpdate()
	    {
			base.FixedUpdate();
	    }

		public override void OnDestroy()
		{
			base.OnDestroy();
			if( m_SoResource != null )
			{
				m_SoResource.Release();
			}
			m_TestBomb = null;
		}
	}
}
