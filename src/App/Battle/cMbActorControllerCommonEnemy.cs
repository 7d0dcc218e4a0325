/*
 * Enemy actor controllers: spawn and death particles, neck look-at aiming, and a per-subclass
 * choice of which hand weapons to show. setupEnemyWeapon does nothing in the base class. Each
 * hand-specific subclass overrides it with a show or hide call for the right weapon and one for
 * the left. Particles are skipped whenever the battle scene's EnableParticle flag is off.
 */
using UnityEngine;



namespace Samurai.App.Battle
{
	[AddComponentMenu("Samurai/Actor Controller/Editor")]
	public class cMbActorControllerCommonEnemy : aMbActorControllerCommonBattle
	{
		public override void DisplayAdventEffect()
		{
			if (false == cSceneControllerBattleMain.EnableParticle)
				return;

			// The spawned particle copies the actor's scale, is moved under the actor's parent and
			// is placed at that parent's position, so it stays where the actor stood.
			var particle = CommonSettings_InstantiateReservedParticle("EnemyAdvent", gameObject);
			if (particle != null)
			{
				particle.transform.localScale = transform.localScale;
				particle.transform.parent = transform.parent.transform;
				particle.transform.position = transform.parent.transform.position;
				particle.name = "EnemyAdvent";
			}
		}

		public virtual void setupEnemyWeapon()
		{
		}

		/// <summary>
		/// With effect false, or when m_Getaway is set, no particle is played and the actor is
		/// simply destroyed.
		/// </summary>
		public override void Dead( bool effect = true )
		{
			if (effect)
			{
				cMbParticleController particle = null;
				if( m_Getaway ){
				}else{
					particle = DisplayOneShotEffect("Dead01", null, string.Empty);
				}
				// Moving the particle under the actor's parent keeps it out of the hierarchy that
				// Destroy removes below.
				if (particle != null) particle.transform.parent = gameObject.transform.parent;
			}
			Destroy(gameObject);
		}
		
		public override void Escape()
		{
		}

		public override void OnDemoHideBody()
		{
			base.OnDemoHideBody();
			if (false == cSceneControllerBattleMain.EnableParticle)
				return;

			CommonSettings_InstantiateReservedParticle("Warp", gameObject);
		}

		/// <summary>
		/// Aims the neck at the target's "Bip001 Neck" bone. A null target or a missing bone uses
		/// dummy instead, and without a cMbNeckLookat component nothing changes.
		/// </summary>
		public virtual void LookAtCharacter( aMbActorController target, GameObject dummy ){
			
			
			cMbNeckLookat neck_look_at = gameObject.GetComponent<cMbNeckLookat>();
			
			// 対象のキャラクターを取得します.
			GameObject look_target;
			if( target != null ){
				
				look_target = target.SearchObjectFromName( "Bip001 Neck" );
			}else{
				look_target = null;
			}
			if( neck_look_at != null ){
				
				// ターゲットが見つからない場合は、しきゅうのボーンをターゲットにします.
				if( look_target != null ){
					
					neck_look_at.setTarget( look_target );
				}else{
					neck_look_at.setTarget( dummy );
				}
			}
		}
		

		public override string getQueNameBattleStatus(Samurai.App.Common.eBattleStatus status)
		{
		
			// Returns the enemy voice entry for the status, or an empty string when no status data
			// exists.
			var info = cGameManager.GetInstance().ParamManager.getBattleStatusData(status);
			if(info!=null)
			{
				return info.EffVoiceEnemy;
			}
			return string.Empty;
		}
		
	}

	public class cMbActorControllerCommonEnemyRightHand : cMbActorControllerCommonEnemy
	{
		public override void setupEnemyWeapon()
		{
			OnDemoShowWeaponR();
			OnDemoHideWeaponL();
		}

	}

	
	public class cMbActorControllerCommonEnemyLeftHand : cMbActorControllerCommonEnemy
	{
		public override void setupEnemyWeapon()
		{
			OnDemoHideWeaponR();
			OnDemoShowWeaponL();
		}
	}

	
	public class cMbActorControllerCommonEnemyDualHand : cMbActorControllerCommonEnemy
	{
		public override void setupEnemyWeapon()
		{
			OnDemoShowWeaponR();
			OnDemoShowWeaponL();
		}

	}

	
	public class cMbActorControllerCommonEnemyWeaponNone : cMbActorControllerCommonEnemy
	{
		public override void setupEnemyWeapon()
		{
			OnDemoHideWeaponR();
			OnDemoHideWeaponL();
		}
	};
}
