/*
 * Samurai battle actor with element-specific spawn particles and warp-out and warp-back effects
 * around hiding and showing the body. A dead flag blocks showing the body, and a one-shot
 * intercept demo is triggered by damage events. Each damage handler runs the base behaviour first,
 * then checks the intercept. Chakra pickups are taken from a queue one at a time.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
	[AddComponentMenu("Samurai/Actor Controller/Editor")]
	public class cMbActorControllerCommonSamurai : aMbActorControllerCommonBattle
	{

		/// <summary>
		/// Name of the demo played in reverse when an armed intercept sees an "Attack" damage
		/// label.
		/// </summary>
		private string					m_InterceptDemoName;
		/// <summary>
		/// Arms the intercept. It is cleared once the demo starts, so each arming fires at most
		/// once.
		/// </summary>
		private bool					m_Intercept;
		private Samurai.App.Common.eWeaponType	m_WeaponType;

		public string InterceptDemoName
		{
			get{ return m_InterceptDemoName; }
			set{ m_InterceptDemoName = value; }
		}
		
		public bool Intercept
		{
			get{ return m_Intercept; }
			set{ m_Intercept = value; }
		}
		
		public Samurai.App.Common.eWeaponType WeaponType
		{
			get{ return m_WeaponType; }
			set{ m_WeaponType = value; }
		}
		
		/// <summary>
		/// Removes the queue head every time it gets past the wait, but shows the after-effect only
		/// when that element matches m_Element.
		/// </summary>
		protected override void updateGetChakra()
		{
			if( 1 > m_GetChakra.Count ) return;
			if( wait( 0.16666667f ) ) return;
			
			// 自分のエレメント以外は無視します.
			if( (int)m_GetChakra[ 0 ] == (int)m_Element ){
				
				// エレメントを取得します.（指定子から生成を行います）.
				DisplayChakraGetAfterEffect( (Samurai.App.Common.eElement)m_GetChakra[ 0 ] );
			}
			
			// 先頭の要素を消去します.
			m_GetChakra.RemoveAt( 0 );
			
		}
		
		public override void DisplayAdventEffect()
		{
			if (false == cSceneControllerBattleMain.EnableParticle)
				return;

			// Maps the element to a two-digit suffix: Thunder gives 4 and so "SamuraiAdvent04".
			// Elements outside these six return with no particle.
			int elemNo = 0;
			switch (Element)
			{
				case Common.eElement.Fire:		elemNo = 1; break;
				case Common.eElement.Water:		elemNo = 2; break;
				case Common.eElement.Thunder:	elemNo = 4; break;
				case Common.eElement.Wind:		elemNo = 3; break;
				case Common.eElement.Light:		elemNo = 5; break;
				case Common.eElement.Dark:		elemNo = 6; break;
				default:
					return;
			}

			var name = string.Format("SamuraiAdvent{0:D2}", elemNo);
			var particle = CommonSettings_InstantiateReservedParticle(name, gameObject);
			if (particle != null)
			{
				particle.transform.localScale = transform.localScale;
				particle.transform.parent = transform.parent.transform;
				particle.transform.position = transform.parent.transform.position;
				particle.name = name;
			}
		}
		
		public void DisplaySpecialEffectEffect()
		{
			
		}

		public override void DisplayWarpEffect()
		{
			if (false == cSceneControllerBattleMain.EnableParticle)
				return;

			var particle = CommonSettings_InstantiateReservedParticle("Warp", gameObject);
			if (particle != null)
			{
				particle.transform.localScale = transform.localScale;
				particle.transform.parent = transform.parent.transform;
				particle.transform.position = transform.parent.transform.position;
				particle.name = "Warp";
			}
		}
		
		public override void DisplayWarpBackEffect()
		{
			if (false == cSceneControllerBattleMain.EnableParticle)
				return;

			var particle = CommonSettings_InstantiateReservedParticle("WarpBack", gameObject);
			if (particle != null)
			{
				particle.transform.localScale = transform.localScale;
				particle.transform.parent = transform.parent.transform;
				particle.transform.position = transform.parent.transform.position;
				particle.name = "WarpBack";
			}
		}
		
		/// <summary>
		/// m_Dead is set before hiding so that a later OnDemoShowBody keeps the body hidden. The
		/// body is hidden without the warp effect that OnDemoHideBody adds.
		/// </summary>
		public override void Dead( bool effect = true ){
			
			// フラグを立てます.
			m_Dead = true;
			if( effect ){
				if( m_Getaway ){
				}else{
					DisplayOneShotEffect("Dead02", null, string.Empty);
				}
			}
			
			OnDemoHideBodyWithoutEffect();
		}
		
		public override void Escape()
		{
		}
		
		
		
		/// <summary>
		/// m_Dead must be cleared before OnDemoShowBody, which returns early while it is set.
		/// </summary>
		public override void Resurrection()
		{
			// フラグを下げます.
			m_Dead = false;
			
			OnDemoShowBody();
			return;
		}
		
		public override void showSpecialEffect( bool isshow ){
		
		}
		
		public override void OnDemoHideBody()
		{
			base.OnDemoHideBody();
			DisplayWarpEffect();
			
		}
		
		public override void OnDemoShowBody()
		{
			if( m_Dead ) return;

			base.OnDemoShowBody();

			// Only IndexBattleMain values below 4 play the warp-back effect on showing.
			if( IndexBattleMain < 4 ){
				DisplayWarpBackEffect();
			}
		}

		public override void OnDemoShowReset(){
			base.OnDemoShowReset();
		}
		
		
		/// <summary>
		/// Needs the flag, a parent scene and the exact label "Attack". Any other label leaves the
		/// intercept armed.
		/// </summary>
		private void OnDemoDamage_Intercept(string Label)
		{
			if(m_Intercept){
			if(ParentScene!=null){
				if(Label == "Attack"){
					OnInterruptDemo(m_InterceptDemoName, eInterruptBattleDemoPlayMode.Reverse);
					m_Intercept = false;
				}
			}
			}
		}
		
		public override void OnDemoDamage(string Label)
		{
			base.OnDemoDamage(Label);
			OnDemoDamage_Intercept(Label);
		}
		
		public override void OnDemoDamage2(string Label)
		{
			base.OnDemoDamage2(Label);
			OnDemoDamage_Intercept(Label);
		}
		
		public override void OnDemoDamageRandom(string Label)
		{
			base.OnDemoDamageRandom(Label);
			OnDemoDamage_Intercept(Label);
		}
		

		//※HealEffectはOnUpdateMechanim()保管のモーション情報で再生されるので
		// ここでは何もしない
		public void OnDemoHealOwner(){

			if(ParentScene==null)
			{
				Debug.Log(eTTY.Battle,"Samurai : OnHealOwner() in Demo Editor");
			}else{
				Debug.Log(eTTY.Battle,"Samurai : OnHealOwner() in Battle Main");

			}

		}

		public void OnDemoHealTarget()
		{
			//エフェクトはデモ側で
			Debug.Log(eTTY.Battle,"Samurai : OnDemoHealTarget()");
		}


		//ALLOUTは中断を実装していないので
		//当面の間一力事故を防止するために処理を飛ばす

		public void OnDemoAllOutAttackNext()
		{
		}

		public void OnDemoAllOutAttackCameraChange()
		{
		}

		public override void OnDemoMechanimReset()
		{
			base.OnDemoMechanimReset();

			// Interceptは、24へ設定しないと遷移しないため、ここでIdle状態に戻しておきます.
			int hash = Animator.StringToHash( "InterceptState" );
			Anim.SetInteger( hash, 0 );
		}
		
		public void SetSamuraiCenterPosition()
		{
			// The battle point is expected three levels above this actor. A missing cMbBattlePoint
			// component there makes this a no-op.
			GameObject battle_point = transform.parent.parent.parent.gameObject;
			if (battle_point == null)
			{
				return;
			}

			// 戦場設置点の取得.
			ThreeD.cMbBattlePoint point = battle_point.GetComponent<ThreeD.cMbBattlePoint>();
			if (point == null)
			{
				return;
			}

			// 戦場設置点にセンター位置を設位置を設置します.
			point.SetSamuraiCenterPosition();

		}

		public void ResetAutoBone()
		{
			// Looks up the child "Dummy001". When it or its cAutoBoneManager is missing, nothing
			// happens.
			var busuObj = Object.transform.Find("Dummy001");

			if (busuObj != null)
			{
				var autoBone = busuObj.gameObject.GetComponent<cAutoBoneManager>();
				if (autoBone != null) autoBone.Adapt(30);
			}
		}

		public override string getQueNameBattleStatus(Samurai.App.Common.eBattleStatus status)
		{
		
			// Returns the samurai voice entry for the status, or an empty string when no status
			// data exists.
			var info = cGameManager.GetInstance().ParamManager.getBattleStatusData(status);
			if(info!=null)
			{
				return info.EffVoiceSamurai;
			}
			return string.Empty;
		}
		
	}
}
