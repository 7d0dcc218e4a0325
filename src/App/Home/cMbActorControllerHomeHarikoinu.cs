/*
 * Shows and hides the dog's model and resets the auto-bone component on its Dummy001 child. While
 * SetMotionRandom is called every frame, it plays a random animator trigger from Idle at random
 * intervals of 6 to 8 seconds.
 */
using UnityEngine;
using Samurai.App;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	// ハリコイヌ用のアクターコントローラー
	[AddComponentMenu("Samurai/Actor Controller/Editor")]
    public class cMbActorControllerHomeHarikoinu : aMbActorController 
	{		
	#region Const Param
		private const float IgnoreTimeMin = 6.0f;
		private const float IgnoreTimeMax = 8.0f;
	#endregion

	#region Property 
		private float IgnoreTime {
			get {
				// A fresh random wait is drawn on each read.
				float ignore_time = UnityEngine.Random.Range(IgnoreTimeMin, IgnoreTimeMax);
				return ignore_time;
			}
		}

		private bool IsNotIdle {
			get {
				return !Anim.GetCurrentAnimatorStateInfo(0).IsName("Idle");
			}
		}
	#endregion
		
	#region Private Param
		/// <summary>
		/// Starts at the minimum wait, so the first random motion comes after 6 seconds of calls.
		/// </summary>
		private float IgnoreCount = IgnoreTimeMin;
	#endregion

		public override void Show ()
		{
			if(Object != null)
			{
				CSTransform.SetSafeActive(Object, true);
			}
		}

		public override void Hide ()
		{
			if(Object != null)
			{
				CSTransform.SetSafeActive(Object, false);
			}
		}

		public void ResetAutoBone() {
			// Transform.Find with a plain name searches only the direct children of Object.
			Transform wepon_obj = Object.transform.Find("Dummy001");
			if(wepon_obj != null) {
				cAutoBoneManager auto_bone = wepon_obj.gameObject.GetComponent<cAutoBoneManager>();
				if(auto_bone != null) {
					auto_bone.Reset();
				}
			}
		}
		
		public void SetMotionRandom() {
			IgnoreCount -= Time.deltaTime;
			// 指定Triggerパラメータをランダムで送る
			if(IgnoreCount > 0)
				return;
			
			// If the timer has run out while another motion is playing, the timer is not reset, so
			// a trigger fires on the first call back in Idle.
			if(IsNotIdle)
				return;
			int trigger_num = Anim.parameters.Length;
			if(trigger_num > 0) {
				// The integer Range excludes its upper bound, so any parameter index from 0 to
				// Length minus 1 can be chosen.
				int r = UnityEngine.Random.Range(0, trigger_num);
				Anim.SetTrigger( Anim.parameters[r].name );
			}
			IgnoreCount = IgnoreTime;
		}
	}
}
