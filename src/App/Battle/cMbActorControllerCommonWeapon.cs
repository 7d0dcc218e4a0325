/*
 * Weapon components that attach themselves to a battle actor's hand node. Each class exposes
 * static flags for which hands it may go to and which side is shown at start, and overrides
 * AttachToLeft and AttachToRight. Most attachments go through AttachTo with a dummy node name and
 * a hand. The bow's left-hand case reparents by hand and rebinds both animators. Bow and kunoichi
 * weapons destroy the unused side's dummy and then bind themselves to the actor.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
	[AddComponentMenu("Samurai/Actor Controller/Editor")]
	public class cMbActorControllerCommonWeaponBow : aMbActorControllerCommonWeapon
	{
		public static bool isAttachableToLeft(){ return true;}
		public static bool isAttachableToRight(){ return true;}
		public static bool isShowableLeftInit(){ return true;}
		public static bool isShowableRightInit(){ return false;}

		/// <summary>
		/// Order matters here. The dummy's local transform is reset, then the weapon and dummy are
		/// parented under the actor's left node, then renderers are registered. Only then are the
		/// animators rebound, so they pick up the new hierarchy.
		/// </summary>
		public override void AttachToLeft(aMbActorControllerCommonBattle samurai)
		{
			var lefthand = CSTransform.SearchObjectFromName(gameObject, "L_Buki_Dummy");
			
			lefthand.transform.localPosition = Vector3.zero;
			lefthand.transform.localEulerAngles = Vector3.zero;
			lefthand.transform.localScale = Vector3.one;
			
			var bone = samurai.GetBukiNodeLeft();
			
			CSTransform.SetParentNoChangeLocalTransform(gameObject, bone, true);
			CSTransform.SetParent(lefthand, bone, true);
			AddRendererToSamurai(samurai, lefthand, LABEL_WEAPON_L_RENDERER);
			
			// SKINの変更を行うのでリバインドします.
			samurai.Anim.Rebind();
			Anim.Rebind();
			
			// A left-held bow has no use for the right-hand dummy. Destroy takes effect at the end
			// of the frame.
			var right = CSTransform.SearchObjectFromName(gameObject, "R_Buki_Dummy");
			
			if(right != null){
				UnityEngine.Object.Destroy(right);
			}

			samurai.BindBukiLeft( this );
		}
		
		public override void AttachToRight(aMbActorControllerCommonBattle samurai)
		{
			// Attaches through the right dummy, then drops the left one before binding to the
			// actor's right side.
			AttachTo(samurai, "R_Buki_Dummy", aMbActorControllerCommonBattle.eAttachTo.RightHand, false);
			
			// 左手を持つオブジェクトの 削除を行います.
			var left = CSTransform.SearchObjectFromName(gameObject, "L_Buki_Dummy");
			if (left != null)
			{
				UnityEngine.Object.Destroy(left);
			}

			samurai.BindBukiRight( this );
		}
	};
	
	
	[AddComponentMenu("Samurai/Actor Controller/Editor")]
	public class cMbActorControllerCommonWeaponKunoichi : aMbActorControllerCommonWeapon
	{
		public static bool isAttachableToLeft(){ return true;}
		public static bool isAttachableToRight(){ return true;}
		public static bool isShowableLeftInit(){ return false;}
		public static bool isShowableRightInit(){ return true;}

		/// <summary>
		/// Attaches through the matching dummy, drops the other dummy, then binds to the actor's
		/// left side.
		/// </summary>
		public override void AttachToLeft(aMbActorControllerCommonBattle samurai)
		{
			AttachTo(samurai, "L_Buki_Dummy", Samurai.App.Battle.aMbActorControllerCommonBattle.eAttachTo.LeftHand, false);
			
			// 反対側のボーンを破棄します.
			var right = CSTransform.SearchObjectFromName(gameObject, "R_Buki_Dummy");
			if(right != null){
				UnityEngine.Object.Destroy(right);
			}
			
			samurai.BindBukiLeft( this );
		}
		
		public override void AttachToRight(aMbActorControllerCommonBattle samurai)
		{
			AttachTo(samurai, "R_Buki_Dummy", Samurai.App.Battle.aMbActorControllerCommonBattle.eAttachTo.RightHand, false);
			
			// 左手を持つオブジェクトの 削除を行います.
			var left = CSTransform.SearchObjectFromName(gameObject, "L_Buki_Dummy");
			if (left != null)
			{
				UnityEngine.Object.Destroy(left);
			}
			
			samurai.BindBukiRight( this );
		}
	};
	
	
	[AddComponentMenu("Samurai/Actor Controller/Editor")]
	public class cMbActorControllerCommonWeaponLeft : aMbActorControllerCommonWeapon
	{
		public static bool isAttachableToLeft(){ return true;}
		public static bool isAttachableToRight(){ return true;}
		public static bool isShowableLeftInit(){ return true;}
		public static bool isShowableRightInit(){ return false;}

		/// <summary>
		/// Both hands attach through "R_Buki_Dummy". Only the eAttachTo value differs, and no dummy
		/// is destroyed or bound here.
		/// </summary>
		public override void AttachToLeft(aMbActorControllerCommonBattle samurai)
		{
			AttachTo(samurai, "R_Buki_Dummy", Samurai.App.Battle.aMbActorControllerCommonBattle.eAttachTo.LeftHand, false);
		}
		
		public override void AttachToRight(aMbActorControllerCommonBattle samurai)
		{
			AttachTo(samurai, "R_Buki_Dummy", Samurai.App.Battle.aMbActorControllerCommonBattle.eAttachTo.RightHand, false);
		}
	};

	
	[AddComponentMenu("Samurai/Actor Controller/Editor")]
	public class cMbActorControllerCommonWeaponRight : aMbActorControllerCommonWeapon
	{
		/// <summary>
		/// Same as the left-held class except that the right side is shown at start.
		/// </summary>
		public static bool isAttachableToLeft(){ return true;}
		public static bool isAttachableToRight(){ return true;}
		public static bool isShowableLeftInit(){ return false;}
		public static bool isShowableRightInit(){ return true;}
		
		public override void AttachToLeft(aMbActorControllerCommonBattle samurai)
		{
			AttachTo(samurai, "R_Buki_Dummy", Samurai.App.Battle.aMbActorControllerCommonBattle.eAttachTo.LeftHand, false);
		}

		public override void AttachToRight(aMbActorControllerCommonBattle samurai)
		{
			AttachTo(samurai, "R_Buki_Dummy", Samurai.App.Battle.aMbActorControllerCommonBattle.eAttachTo.RightHand, false);
		}
	};
}
