/*
 * Turns battle camera presets into a world-space camera position and look-at point, and wraps a
 * Unity camera with restorable defaults. CalcCameraLegacy or LerpCameraLegacy must run before
 * SetCameraParam, which only copies the cached results onto a camera. cBattleCameraAnimationData
 * adds a duration and an easing curve to a preset. cCamera snapshots a camera's position, rotation
 * and field of view, caps its clip planes, and routes field-of-view access through
 * cMb3DAdjustVerticalAspect when that component is attached.
 */
namespace Samurai
{
	namespace ThreeD
	{
		/// <summary>
		/// バトルシーンで使うカメラ情報
		/// </summary>
		
		using System;
		
		using UnityEngine;
		
		using Samurai.ThreeD;

	
		/// <summary>
		/// バトル中のカメラ設定
		/// </summary>
		[Serializable]
		[ExecuteInEditMode]
		public class cBattleCameraData
		{
			/// <summary>
			/// The initializers match InitializePlayer, so a new instance is already the player
			/// preset. Distance, height and both offsets are multiplied by m_scale during the
			/// calculation.
			/// </summary>
			[SerializeField] protected string		m_label					= "Default";
			[SerializeField] protected float		m_distance				= 2.00f;
			[SerializeField] protected float		m_height				= 1.5f;
			[SerializeField] protected float		m_Angle					= 240f;
			[SerializeField] protected float		m_cameraHeightOffset	= 0.95f;
			[SerializeField] protected Vector3		m_TargetOffset			= Vector3.zero;
			[SerializeField] protected float		m_FieldOfView			= 60.0f;	//	カメラの視野

			/// <summary>
			/// 実際のカメラ位置：計算後
			/// </summary>
			private Vector3 m_camPos;

			/// <summary>
			/// 実際の視点：計算後
			/// </summary>
			private Vector3 m_camLookAt;

			/// <summary>
			/// Written only by LerpCameraLegacy, and SetCameraParam does not apply it to the
			/// camera.
			/// </summary>
			private float m_FieldOfViewWork;

			/// <summary>
			/// スケール値
			/// </summary>
			
			private float m_scale = 1.0f;


			/// <summary>
			/// コンストラクタ
			/// </summary>

			public cBattleCameraData (
				)
			{
			}

			/// <summary>
			/// プレイヤー用のデフォルト値で初期化する
			/// </summary>
			
			public void InitializePlayer (
				)
			{
				m_label					= "Default";
				m_distance				= 2.00f;
				m_height				= 1.5f;
				m_Angle					= 240f;
				m_cameraHeightOffset	= 0.95f;
				m_TargetOffset			= Vector3.zero;
			}
			
			/// <summary>
			/// エネミー用のデフォルト値で初期化する
			/// </summary>
			
			public void InitializeEnemy (
				)
			{
				m_label					= "Default";
				m_distance				= 2.00f;
				m_height				= 1.5f;
				// Only the angle differs from the player preset. Take a target at the origin with
				// yaw 0, distance 2 and scale 1. Angle 240 puts the camera at about (1.73, 1.5,
				// 1.0), and angle 120 puts it at about (-1.73, 1.5, 1.0), mirror images across the
				// target's forward axis.
				m_Angle					= 120f;
				m_cameraHeightOffset	= 0.95f;
				m_TargetOffset			= Vector3.zero;
			}

			/// <summary>
			/// CamLabel
			/// </summary>
			public string Label{ get{ return m_label; } set { m_label = value; } }
			/// <summary>
			/// 視点からの距離
			/// </summary>
			public float Distance{ get{ return m_distance; } set { m_distance = value; } }
			/// <summary>
			/// 高さ補正
			/// </summary>
			public float Height{ get{ return m_height; } set { m_height = value; } }
			/// <summary>
			/// 横位置補正
			/// </summary>
			public float Angle{ get { return m_Angle; } set { m_Angle = value; } }
			
			public float CameraHeightOffset{ get{ return m_cameraHeightOffset; } set { m_cameraHeightOffset = value; } }
			
			public Vector3 TargetOffset{ get{ return m_TargetOffset; } set { m_TargetOffset = value; } }
			public float FieldOfView{ get{ return m_FieldOfView; } set { m_FieldOfView = value; } }
			
			public Vector3 CamPosWork { get { return m_camPos; } }
			public Vector3 CamLookAtWork { get { return m_camLookAt;} }
			public float FieldOfViewWork { get { return this.m_FieldOfViewWork;} }

			/// <summary>
			/// スケール値の取得
			/// </summary>
			
			public float Scale{ get { return m_scale; } set { m_scale = value; } }

			/// <summary>
			/// 画面表示系カメラにデータを適用する
			/// </summary>
			
			public void SetCameraParam( Camera cam )
			{
				// A null camera is ignored. Position is set before LookAt because LookAt builds
				// the rotation from the camera's current position. The values are whatever the
				// last calculation cached, or zero vectors if none has run.
				if (cam != null)
				{
					// 3D用カメラ
					cam.transform.position = CamPosWork;
					cam.transform.LookAt (CamLookAtWork);
				}
			}

			/// <summary>
			/// カメラ位置を計算してデータとして保持する
			/// </summary>
			public static void CalcCameraLegacy(
				Vector3	targetPosition,		// オブジェクト情報
				float	eulerAnglesY,
				// バトル用カメラデータ
				Vector3	_TargetOffset,
				float	_Angle,
				float	_Height,
				float	_Distance,
				float	_CameraHeightOffset,
				float	_scale,
				out Vector3	_camPos,
				out Vector3	_camLookAt,
				out Vector3	position
			)
			{
				//	視点位置はTargetOffsetを加えた位置（キャラクターの位置が原点）
				position = targetPosition + _TargetOffset * _scale;
				float	cameraAngle = eulerAnglesY + _Angle;
				float	cameraHeight	= position.y + _Height * _scale;

				//	自キャラからのカメラ位置を計算
				Quaternion	rot = Quaternion.Euler( 0.0f, cameraAngle, 0.0f );
				Vector3	vect = position;
				// The preset angle is added to the target's yaw, so the camera turns with the
				// target. rot * forward is (sin a, 0, cos a), and the camera steps back along it
				// by distance times scale. For example, a = 240, distance 2 and scale 1 give a
				// step of (-0.87, 0, -0.5) * 2, so the camera ends 1.73 along x and 1.0 along z
				// from position.
				vect -= rot * Vector3.forward * _Distance*_scale;
				// The rotation is about Y only, so the step leaves y alone. y is then replaced by
				// position.y plus height times scale, which makes the height relative to the
				// offset target point rather than to targetPosition.
				vect.y	= cameraHeight;

				_camPos = vect;
				
				//	見る位置を自キャラクターの頭の位置にする
				Vector3	vecHead = position;
				vecHead.y	+= _CameraHeightOffset * _scale;
				_camLookAt	= vecHead;
			}
			// 以下Legacyモードで使われるメソッド
			void CalcCameraLegacy(
				Vector3	targetPosition,		// オブジェクト情報
				float	eulerAnglesY,
				// バトル用カメラデータ
				Vector3	_TargetOffset,
				float	_Angle,
				float	_Height,
				float	_Distance,
				float	_CameraHeightOffset
			)
			{
				//	視点位置はTargetOffsetを加えた位置（キャラクターの位置が原点）
				Vector3	position;
				// This instance form uses this object's m_scale and writes the results straight
				// into the cached m_camPos and m_camLookAt that SetCameraParam reads. The offset
				// target position is discarded.
				CalcCameraLegacy( targetPosition, eulerAnglesY, _TargetOffset, _Angle, _Height, _Distance, _CameraHeightOffset, m_scale, out m_camPos, out m_camLookAt, out position );
			}

			public void CalcCameraLegacy(
				Transform	target
			)
			{
				CalcCameraLegacy(
					target.position,
					target.eulerAngles.y,
					this.TargetOffset,
					this.Angle,
					this.Height,
					this.Distance,
					this.CameraHeightOffset
				);
			}

			/// <summary>
			/// Blends each value from From toward this preset by f, then calculates the camera from
			/// the blend. f = 0 gives From and f = 1 gives this preset, and Unity's Lerp clamps f
			/// to that range. Scale is not blended: this object's m_scale is used.
			/// </summary>
			public void LerpCameraLegacy(
				// オブジェクト情報
				Vector3 targetPosition,
				float eulerAnglesY,
				// 比較データ
				cBattleCameraData From,
				// 補間係数
				float f
			)
			{
				cBattleCameraData	data = this;
				Vector3 _TargetOffset			= Vector3.Lerp(From.TargetOffset, data.TargetOffset, f);
				// Angles blend as plain numbers, so 240 to 120 at f = 0.5 gives 180, and 350 to 10
				// passes through 180 rather than across 0.
				float _Angle					= Mathf.Lerp(From.Angle, data.Angle, f);
				float _Height					= Mathf.Lerp(From.Height, data.Height, f);
				float _Distance					= Mathf.Lerp(From.Distance, data.Distance, f);
				float _CameraHeightOffset		= Mathf.Lerp(From.CameraHeightOffset, data.CameraHeightOffset, f);
				float _FieldOfView				= Mathf.Lerp(From.FieldOfView, data.FieldOfView, f);

				CalcCameraLegacy(
					targetPosition, eulerAnglesY, _TargetOffset, _Angle, _Height, _Distance, _CameraHeightOffset
				);
				this.m_FieldOfViewWork = _FieldOfView;
			}
		}

		/// <summary>
		/// カメラ移動で秒数を設定できるもの
		/// </summary>
		[Serializable]
		[ExecuteInEditMode]
		public class cBattleCameraAnimationData : cBattleCameraData
		{
			/// <summary>
			/// カメラの移動にかける時間
			/// </summary>
			[SerializeField]
			private float m_duration = 1.0f;
			
			/// <summary>
			/// カメラ移動の緩急
			/// </summary>
			[SerializeField]
			private AnimationCurve m_curve;

			public cBattleCameraAnimationData()
			{
				m_duration = 1;
				m_curve = new AnimationCurve();
				m_curve.AddKey( new Keyframe( 0.0f, 0.0f ) );
				m_curve.AddKey( new Keyframe( 1.0f, 1.0f ) );
			}
		
			/// <summary>
			/// Copies distance, height, angle, head offset and target offset from data. Label,
			/// field of view and scale keep their field initializer values.
			/// </summary>
			public cBattleCameraAnimationData( cBattleCameraData data )
			{
				m_duration = 1;
				m_curve = new AnimationCurve();
				m_curve.AddKey( new Keyframe( 0.0f, 0.0f ) );
				m_curve.AddKey( new Keyframe( 1.0f, 1.0f ) );

				this.Distance				= data.Distance;
				this.Height					= data.Height;
				this.Angle					= data.Angle;
				this.CameraHeightOffset		= data.CameraHeightOffset;
				this.TargetOffset			= data.TargetOffset;
			}

			public float Duration{ get{ return m_duration; } set{ m_duration = value; } }
			public AnimationCurve Curve{ get{ return m_curve; } set{ m_curve = value; } }
		}

		/// <summary>
		/// カメラを管理する構造体
		/// </summary>
		public class cCamera
		{
			/// <summary>
			/// The constructor caps the far clip plane at this value. For example, 1000 becomes 600
			/// and 300 stays 300.
			/// </summary>
			private const float FAR_CLIP_LIMIT = 600.0f;
            private const float NEAR_CLIP_DEFAULT = 0.1f;
            public cMbCameraTransform cameraTransform { private set; get; }
			public cMbBattlePointCameraSettings cameraSettings { private set; get; }

			/* 管理しているカメラに対しての制御データ等を保持する構造体 */
			private cMb3DAdjustVerticalAspect m_aspect = null;
			private Camera m_camera = null;
			public Camera	  camera{ get{ return m_camera; } }
			public cMb3DAdjustVerticalAspect aspect{ get{ if( m_aspect == null ) m_aspect = m_camera.GetComponent<cMb3DAdjustVerticalAspect>(); return m_aspect; } }
			public int entireIndex { get; set; }
			public Vector3 lateUpdatePosition { get; set; }
			public Quaternion lateUpdateRotation { get; set; }

			private Vector3 m_defaultPosition;
			public Vector3 defaultPosition { get { return m_defaultPosition; } set { m_defaultPosition = value; } }

			private Quaternion m_defaultRotation;
			public Quaternion defaultRotation { get { return m_defaultRotation; } set { m_defaultRotation = value; } }

			/// <summary>
			/// When the aspect component is present, reads and writes go to its BaseFieldOfView,
			/// because that component derives camera.fieldOfView from the base and scales it for
			/// narrower screens.
			/// </summary>
			public float fieldOfView
			{
				get
				{
					if( m_aspect != null ){ 
						return m_aspect.BaseFieldOfView;
					}
					return m_camera.fieldOfView; }
				set
				{
					if( m_aspect != null ){ 
						m_aspect.BaseFieldOfView = value;
					}
					else
					{
						m_camera.fieldOfView = value;
					}
				}
			}

			private float m_eulerAnglesY;
			private float m_defaultFieldOfView;
			public float defaultFieldOfView { get { return m_defaultFieldOfView; } set { m_defaultFieldOfView = value; } }



			public cCamera( Camera _camera )
			{
				this.m_camera = _camera;
				this.m_aspect = _camera.GetComponent<cMb3DAdjustVerticalAspect>();
				
				m_defaultFieldOfView = this.m_aspect != null ? this.m_aspect.BaseFieldOfView : _camera.fieldOfView;
				// BaseFieldOfView stays 0 until the component has run AdjustVerticalAspect or been
				// assigned, so a value of 0 or less falls back to the camera's own field of view.
				if( m_defaultFieldOfView <= 0.0f )
				{
					m_defaultFieldOfView = _camera.fieldOfView;
				}
				m_defaultPosition = _camera.transform.position;
				m_defaultRotation = _camera.transform.rotation;
				if( this.m_camera.farClipPlane >= FAR_CLIP_LIMIT )
				{
					this.m_camera.farClipPlane = FAR_CLIP_LIMIT;
				}
				this.m_camera.nearClipPlane = NEAR_CLIP_DEFAULT;
				
				// 常にデフォルトのカメラ情報を保持しておく
				cameraTransform = _camera.gameObject.GetComponent<cMbCameraTransform>();
				// The transform component is added when it is missing, so cameraTransform is
				// non-null after construction. cameraSettings is only looked up and may be null.
				if( cameraTransform == null )
				{
					cameraTransform = _camera.gameObject.AddComponent<cMbCameraTransform>();
				}
				cameraSettings = _camera.gameObject.GetComponent<cMbBattlePointCameraSettings>();

				cUtility.FixedCameraClearFlags( this.m_camera );
			}

			/// <summary>
			/// Restores the position and rotation captured at construction or assigned through the
			/// default setters. With resetFOV false the current field of view is kept. Otherwise
			/// the default goes to the aspect base when that component was found.
			/// </summary>
			public void ResetTransform( bool resetFOV = true )
			{
				m_camera.transform.position = m_defaultPosition;
				m_camera.transform.rotation = m_defaultRotation;
				if( resetFOV == true )
				{
					if( m_aspect != null)
					{
						m_aspect.BaseFieldOfView = m_defaultFieldOfView;
					}
					else
					{
						m_camera.fieldOfView = m_defaultFieldOfView;
					}
				}
			}
		}
	}
}
