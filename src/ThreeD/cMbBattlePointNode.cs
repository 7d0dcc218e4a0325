/*
 * Anchors a battle camera setup at a scene point and drives it from lists of camera settings
 * edited in the inspector. CameraSet applies a fixation or followup entry to its camera at once,
 * looked up by index or by label. StartAnimation instead chooses a start entry and an entry from
 * the animation list. LateUpdate then interpolates between the two each frame until the target's
 * duration has passed. The node also remembers its initial local pose so it can restore itself and
 * any attached actor. The cameras must be assigned through the fixationCamera and followupCamera
 * setters before any camera call, because those setters cache the helper components the other
 * methods use.
 */
using System.Collections.Generic;
using UnityEngine;
using Samurai.App;

namespace Samurai.ThreeD
{
	[AddComponentMenu("Samurai/3D/Battle Point Node")]
	public class cMbBattlePointNode : aMb
	{
		/// <summary>
		/// Entries are looked up by list index or by their Label. SetScale overwrites the Scale of
		/// every entry in all three lists.
		/// </summary>
		[SerializeField]
		List<cBattleCameraData> m_FixationParameter = new List<cBattleCameraData>();
		[SerializeField]
		List<cBattleCameraData> m_FollowupParameter = new List<cBattleCameraData>();
		[SerializeField]
		List<cBattleCameraAnimationData> m_AnimationParameter = new List<cBattleCameraAnimationData>();

		/// <summary>
		/// Seconds elapsed in the current animation. StartAnimation resets it, and LateUpdate
		/// advances it until the target's Duration is reached.
		/// </summary>
		float m_Timer;
		/// <summary>
		/// m_From is the start entry, taken from the fixation or followup list. m_To comes from the
		/// animation list. ResetAnimation reuses m_From to snap the camera back to the start pose.
		/// </summary>
		cBattleCameraData m_From;
		cBattleCameraAnimationData m_To;
		/// <summary>
		/// None means LateUpdate does no interpolation. m_LastAnimation keeps the mode after an
		/// animation finishes, so ResetAnimation knows which camera to restore.
		/// </summary>
		eBattlePointCamera m_Animation;
		eBattlePointCamera m_LastAnimation;

		Camera m_fixationCamera;
		Camera m_followupCamera;
		cMb3DAdjustVerticalAspect m_fixationCameraAspect;
		cMb3DAdjustVerticalAspect m_followupCameraAspect;
		cMbBattleCamera m_fixationBattleCamera;
		/// <summary>
		/// The node's world position and yaw, captured when a fixation entry is applied. Fixation
		/// animations interpolate around this stored pose, while followup animations read the live
		/// transform every frame.
		/// </summary>
		Vector3 m_fixationTargetPosition;
		float m_fixationTargetEulerAnglesY;
		GameObject m_cameraTargetObject;

		/// <summary>
		/// Local pose captured in Awake. ResetTransform restores it, and ResetRotationDelay eases
		/// back to its rotation.
		/// </summary>
		Vector3 m_defaultPosition;
		Quaternion m_defaultRotation;

		aMbActorController m_Actor;

		// アニメータ
		Animator m_AnimatorNode;

		/// <summary>
		/// アニメータ
		/// </summary>
		public Animator AnimatorNode
		{
			get { return m_AnimatorNode; }
			set{ m_AnimatorNode = value; }
		}

		/// <summary>
		/// 視点
		/// </summary>
		public GameObject target
		{
			get{ return m_cameraTargetObject; }
			set{ m_cameraTargetObject = value; }
		}
		/// <summary>
		/// 固定カメラ
		/// </summary>
		public Camera fixationCamera
		{
			get { return m_fixationCamera; }
			// Caches the camera's aspect adjuster and battle camera components. Either may be
			// absent; SetFieldOfView then writes the FOV straight to the camera.
			set
			{
				m_fixationCamera = value;
				m_fixationCameraAspect = value.GetComponent<cMb3DAdjustVerticalAspect>();
				m_fixationBattleCamera = value.GetComponent<cMbBattleCamera>();
			}
		}

		/// <summary>
		/// 追随カメラ
		/// </summary>
		public Camera followupCamera
		{
			get { return m_followupCamera; }
			set
			{
				m_followupCamera = value;
				m_followupCameraAspect = value.GetComponent<cMb3DAdjustVerticalAspect>();
			}
		}

		/// <summary>
		/// パラメータ取得 固定カメラ
		/// </summary>
		/// <value>The fixation.</value>
		public List<cBattleCameraData> Fixation
		{
			get { return m_FixationParameter; }
		}
		/// <summary>
		/// パラメータ取得 追随カメラ
		/// </summary>
		/// <value>The followup.</value>
		public List<cBattleCameraData> Followup
		{
			get { return m_FollowupParameter; }
		}

		/// <summary>
		/// 追随カメラのアニメーション用パラメータ
		/// </summary>
		/// <value>The animation.</value>
		public List<cBattleCameraAnimationData> Animation
		{
			get { return m_AnimationParameter; }
		}

		/// <summary>
		/// カメラにアタッチされているActor
		/// </summary>
		public aMbActorController Actor
		{
			get { return m_Actor; }
		}

		// カメラノード
		GameObject m_CamraNode;
		/// <summary>
		/// カメラノードの取得
		/// </summary>
		public GameObject CameraNode
		{
			// Looks up the direct child named "CameraNode" on first access and caches it for later
			// calls.
			get
			{ 
				if(m_CamraNode == null)
				{
					m_CamraNode = gameObject.transform.FindChild ("CameraNode").gameObject;
				}
				return m_CamraNode;
			}
		}

		/// <summary>
		/// 生成時に一回だけ呼ばれる 
		/// </summary>
		public override void Awake()
		{
			m_defaultPosition = transform.localPosition;
			m_defaultRotation = transform.localRotation;
		}

		/// <summary>
		/// Snaps the node back to its Awake pose. It then parents the attached actor under the node
		/// and zeroes the actor's local position and rotation.
		/// </summary>
		public void ResetTransform()
		{
			transform.localPosition = m_defaultPosition;
			transform.localRotation = m_defaultRotation;

			if(Actor != null)
			{
				CSTransform.SetParent(
					Actor.gameObject,
					gameObject,
					true
				);

				Actor.transform.localPosition = Vector3.zero;
				Actor.transform.localRotation = Quaternion.Euler(Vector3.zero);
			}
		}

		/// <summary>
		/// Eases the rotation of the node, and of the actor if one is attached, back to their rest
		/// values over the coroutine's default 0.2 seconds, instead of snapping.
		/// </summary>
		public void ResetRotationDelay()
		{
			StartCoroutine(resetRotationDelaySequence(transform.gameObject, m_defaultRotation, m_defaultPosition));
			if(Actor != null)
			{
				StartCoroutine(resetRotationDelaySequence(Actor.gameObject, Quaternion.identity, Vector3.zero));
			}
		}

		private System.Collections.IEnumerator resetRotationDelaySequence(GameObject obj, Quaternion targetRotation, Vector3 targetPosition, float delayTime_sec = 0.2f)
		{
			// Interpolation always runs from the rotation captured here, not from the current one,
			// so the turn is linear in time. For example, with a 0.2 s delay, after 0.05 s the
			// timer is 0.15 and the rate is 1 - 0.75 = 0.25.
			var firstRotation = obj.transform.localRotation;
			var timer = delayTime_sec;
			while(0f < timer)
			{
				timer -= Time.deltaTime;
				var rate = 1f - Mathf.Max(0f, timer/delayTime_sec);

				// Unity's boolean check on the object fails once it is destroyed, so the coroutine
				// keeps running without touching a dead transform.
				if(obj)
				{
					obj.transform.localRotation = Quaternion.Lerp(firstRotation, targetRotation, rate);
				}
				yield return null;
			}
			// Sets the exact target at the end, so frame-time rounding cannot leave a small
			// residual angle.
			if(obj)
			{
				obj.transform.localRotation = targetRotation;
			}
		}

		/// <summary>
		/// Attachs the actor.
		/// </summary>
		/// <param name="actor">Actor.</param>
		public void AttachActor(aMbActorController actor)
		{
			// Parents the actor under the node, then copies the node's world position and rotation
			// onto it, so the actor starts exactly at the node.
			CSTransform.SetParentNoChangeLocalTransform( actor.gameObject, gameObject, true );
			actor.transform.position = transform.position;
			actor.transform.rotation = transform.rotation;

			m_Actor = actor;
		}

		/// <summary>
		/// Retrieve data with label (Fixation camera).
		/// </summary>
		public cBattleCameraData GetFixationFromLabel(string label)
		{
			// Find returns the first entry whose Label matches, so if labels repeat the earliest
			// one wins. When nothing matches it returns null and logs a warning.
			cBattleCameraData data = m_FixationParameter.Find(delegate(cBattleCameraData d)
				{
					return ( d.Label == label )? true:false;
				}
			);

			if( data == null ){ Debug.LogWarning( "Label is not found! : " + label );}

			return data;
		}

		/// <summary>
		/// Retrieve data with label (Followup camera).
		/// </summary>
		public cBattleCameraData GetFollowupFromLabel(string label)
		{
			cBattleCameraData data = m_FollowupParameter.Find(delegate(cBattleCameraData d)
				{
					return ( d.Label == label )? true:false;
				}
			);

			if( data == null ){ Debug.LogWarning( "Label is not found! : " + label );}

			return data;
		}

		/// <summary>
		/// Retrieve data with label (Followup animation).
		/// </summary>
		public cBattleCameraAnimationData GetFollowupAnimationFromLabel(string label)
		{
			cBattleCameraAnimationData data = m_AnimationParameter.Find(delegate(cBattleCameraAnimationData d)
				{
					return ( d.Label == label )? true:false;
				}
			);

			if( data == null ){ Debug.LogWarning( "Label is not found! : " + label );}

			return data;
		}

		/// <summary>
		/// Prefers the aspect adjuster's base FOV over the camera's own fieldOfView. Modes other
		/// than Fixation and Followup are ignored.
		/// </summary>
		public void SetFieldOfView(eBattlePointCamera mode,float fov)
		{
			cMb3DAdjustVerticalAspect aspect = null;
			Camera cam = null;
			switch(mode)
			{
			case eBattlePointCamera.Fixation:       aspect = m_fixationCameraAspect; cam = m_fixationCamera; break;
			case eBattlePointCamera.Followup:       aspect = m_followupCameraAspect; cam = m_followupCamera; break;
			default: return;
			}

			if (aspect != null)
			{
				aspect.BaseFieldOfView = fov;
			}
			else if(cam != null)
			{
				cam.fieldOfView = fov;
			}
		}

		private void CameraSetPrivateProcess(eBattlePointCamera mode, cBattleCameraData data, Camera cam)
		{
			// A null entry or a null camera makes this a no-op; the camera is not even activated.
			if ((data != null)&&(cam != null))
			{
				CSTransform.SetSafeActive( cam.gameObject, true );

				// The entry first computes its pose from this node's transform, then applies its
				// parameters to the camera, and finally the FOV is routed through SetFieldOfView.
				data.CalcCameraLegacy (this.transform);
				data.SetCameraParam (cam);

				SetFieldOfView (mode, data.FieldOfView);

			}
		}

		/// <summary>
		/// Set camera settings with index.
		/// </summary>
		/// <param name="index">Index.</param>
		/// <param name="mode">For Fixation or Followup.</param>
		public void CameraSet(int index, eBattlePointCamera mode)
		{
			cBattleCameraData data = null;
			Camera cam = null;

			switch(mode)
			{
			case eBattlePointCamera.Fixation:  
				// An out-of-range index logs a warning and returns before any field or camera
				// changes.
				if( (0 > index) || (index >= m_FixationParameter.Count) )
				{
					Debug.LogWarning( "CameraSet : index is Failed ! index = " + index ); return;
				}
				data = m_FixationParameter[ index ];
				cam = fixationCamera;
				// Captures the node's current pose for later fixation animations. In this index
				// overload the battle camera's target position is also updated.
				m_fixationBattleCamera.targetPosition = transform.position;
				m_fixationTargetPosition = transform.position;
				m_fixationTargetEulerAnglesY = transform.eulerAngles.y;
				break;
			case eBattlePointCamera.Followup: 
				if( (0 > index) || (index >= m_FollowupParameter.Count) )
				{
					Debug.LogWarning( "CameraSet : index is Failed ! index = " + index ); return;
				}
				data = m_FollowupParameter[ index ];
				cam = followupCamera;
				break;

			default: return;
			}

			CameraSetPrivateProcess (mode, data, cam);
		}

		/// <summary>
		/// Set camera settings with label.
		/// </summary>
		public void CameraSet(string label, eBattlePointCamera mode)
		{
			cBattleCameraData data = null;
			Camera cam = null;
			switch(mode)
			{
			case eBattlePointCamera.Fixation:  
				data = GetFixationFromLabel( label ); 
				cam = fixationCamera;
				m_fixationTargetPosition = transform.position;
				m_fixationTargetEulerAnglesY = transform.eulerAngles.y;
				break;
			case eBattlePointCamera.Followup: 
				data = GetFollowupFromLabel( label ); 
				cam = followupCamera;
				break;

			default: return;
			}

			CameraSetPrivateProcess (mode, data, cam);
		}

		/// <summary>
		/// Start animation with index.
		/// </summary>
		public void StartAnimation( int FromIndex, int ToIndex, eBattlePointCamera mode )
		{
			// The timer resets before validation runs. m_Animation and m_LastAnimation change only
			// after both entries have been found.
			m_Timer = 0;

			// 補間開始位置
			switch(mode)
			{
			case eBattlePointCamera.Fixation:  
				if( (0 > FromIndex) || (FromIndex >= m_FixationParameter.Count) )
				{
					Debug.LogWarning( mode.ToString() + " : FromIndex is Failed ! FromIndex = " + FromIndex ); return;
				}
				m_From = m_FixationParameter[ FromIndex ];
				break;

			case eBattlePointCamera.Followup:	
				if( (0 > FromIndex) || (FromIndex >= m_FollowupParameter.Count) )
				{
					Debug.LogWarning( mode.ToString() + " : FromIndex is Failed ! FromIndex = " + FromIndex ); return;
				}
				m_From = m_FollowupParameter[ FromIndex ];
				break;
			default: return;
			}

			// 補間終了位置
			if( (0 > ToIndex) || (ToIndex >= m_AnimationParameter.Count) )
			{
				Debug.LogWarning( mode.ToString() + " : ToIndex is Failed ! ToIndex = " + ToIndex ); return;
			}
			m_To = m_AnimationParameter[ ToIndex ];

			m_Animation = mode;
            m_LastAnimation = mode;
		}

		/// <summary>
		/// Start animation with label.
		/// </summary>
		public void StartAnimation( string FromLabel, string ToLabel, eBattlePointCamera mode )
		{
			m_Timer = 0;

			// 補間開始位置
			switch(mode)
			{
			case eBattlePointCamera.Fixation:  
				m_From = GetFixationFromLabel( FromLabel );
				break;

			case eBattlePointCamera.Followup:	
				m_From = GetFollowupFromLabel( FromLabel );
				break;
			default: return;
			}

			// Only the start entry is checked here; the target is looked up and checked after it.
			if (m_From == null) 
			{
				Debug.LogWarning( mode.ToString() + " : FromLabel is Failed ! ToLabel = " + FromLabel ); return;
			}
			m_To = GetFollowupAnimationFromLabel ( ToLabel );
			if (m_To == null) 
			{
				Debug.LogWarning( mode.ToString() + " : Tolabel is Failed ! ToLabel = " + ToLabel ); return;
			}
			m_Animation = mode;
            m_LastAnimation = mode;
		}

        /// <summary>
        /// Animation停止
        /// </summary>
        public void ResetAnimation()
        {
            // Reapplies the start entry to the camera of the last mode, which returns the camera
            // to its pre-animation pose, and then stops playback. If m_From is null,
            // CameraSetPrivateProcess leaves the camera alone.
            Camera cam = null;
            switch( m_LastAnimation )
            {
            case eBattlePointCamera.Fixation: cam = fixationCamera; break;
            case eBattlePointCamera.Followup: cam = followupCamera; break;
            default: m_Animation = eBattlePointCamera.None; return;
            }

            CameraSetPrivateProcess( m_LastAnimation, m_From, cam );

            m_Animation = eBattlePointCamera.None;
        }
        /// <summary>
        /// UpdateAnimation（Perspective）再生中フラグ
        /// </summary>
        public bool IsAnimationPlaying{get { return (m_Animation != eBattlePointCamera.None); }}

		/// <summary>
		/// Sets the scale.
		/// </summary>
		/// <param name="scale">Scale.</param>
		public void SetScale(float scale)
		{
			// Pushes one uniform scale into every fixation, followup and animation entry, then
			// scales the node by the same factor on all axes.
			m_FixationParameter.ForEach(delegate(cBattleCameraData d)
				{
					d.Scale = scale;
				}
			);
			m_FollowupParameter.ForEach(delegate(cBattleCameraData d)
				{
					d.Scale = scale;
				}
			);
			m_AnimationParameter.ForEach(delegate(cBattleCameraAnimationData ad)
				{
					ad.Scale = scale;
				}
			);
			gameObject.transform.localScale = new Vector3(scale, scale, scale);
		}

		/// <summary>
		/// LateUpdateは1フレームの最後に呼ばれる。
		/// LateUpdateはUpdateの実行完了後に呼ばれる。
		/// </summary>
		void LateUpdate()
		{
			// Runs after every Update, so the camera follows positions that were moved earlier in
			// the same frame.
			if( m_Animation != eBattlePointCamera.None )
			{
				cBattleCameraAnimationData To = m_To;

				// 補間処理
				float timeRate = 0f;
				// The curve input is the elapsed fraction of Duration. For example, with a
				// Duration of 2 and a timer of 0.5, the curve is evaluated at 0.25. A Duration of
				// 0 goes straight to the end value.
				if( m_Timer < To.Duration ){ timeRate = To.Curve.Evaluate( m_Timer / To.Duration ); }
				else                       { timeRate = To.Curve.Evaluate( 1f );                    }

				// mode取得
				if( m_Animation == eBattlePointCamera.Fixation )
				{
					To.LerpCameraLegacy (m_fixationTargetPosition, m_fixationTargetEulerAnglesY, m_From, timeRate);
					To.SetCameraParam (fixationCamera);
					SetFieldOfView (m_Animation, To.FieldOfViewWork);
				} 
				else
				{
					var trans = transform;
					To.LerpCameraLegacy(trans.position, trans.eulerAngles.y, m_From, timeRate);
					To.SetCameraParam (followupCamera);
					SetFieldOfView (m_Animation, To.FieldOfViewWork);
				}

				// The frame on which the timer reaches Duration applies the end pose once and then
				// clears the mode. The last frame of an animation therefore always uses
				// Curve.Evaluate(1).
				if( m_Timer < To.Duration ){ m_Timer += Time.deltaTime; }
				else
				{
					m_Animation = eBattlePointCamera.None;
				}
			}
		}
		/// <summary>
		/// カメラノードの高さ指定
		/// </summary>
		public void setCameraNodeHeight(float height)
		{
			if(this.CameraNode == null) { return;}

			// Replaces the whole local position with (0, height, 0), so any x or z offset on the
			// camera node is dropped.
			Vector3 pos = Vector3.zero;
			pos.y += height;
			this.CameraNode.transform.localPosition = pos;
		}

		/// <summary>
		/// カメラノードの高さ指定開放（アンカー基準に戻る）
		/// </summary>
		public void resetCameraNodeHeight()
		{
			if(this.CameraNode == null) { return;}

			this.CameraNode.transform.localPosition = Vector3.zero;
		}
	}
}
