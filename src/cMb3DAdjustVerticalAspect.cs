/*
 * Scales a camera's field of view so that the view fitting a fixed base aspect still fits on
 * narrower screens. The unscaled value is kept as BaseFieldOfView. AdjustVerticalAspect runs on
 * Awake, on every Update and through Adjust, and LateUpdate records the final value so the next
 * pass can tell whether something else changed the camera in between.
 */
namespace Samurai
{
	namespace ThreeD
	{
		using UnityEngine;

		[AddComponentMenu("Samurai/3D/Adjust Vertical Aspect(3D)")]
		public class cMb3DAdjustVerticalAspect : aMb
		{		
			private bool			m_initialize = false;
			private Camera			m_camera = null;
			private float 			m_baseFieldOfView;
			public float			BaseFieldOfView{ get{ return m_baseFieldOfView; } set { m_baseFieldOfView = value; m_initialize = true; } }
			private float			m_LastFieldOfView = 0.0f;

			private aMbManager m_ChachedMbManager;

			public override void Awake()
			{
				this.AdjustVerticalAspect();
			}
			
			public void Update()
			{
				AdjustVerticalAspect();
			}
			
			private void LateUpdate()
			{
				if( this.m_camera != null )
				{
					this.m_LastFieldOfView = this.m_camera.fieldOfView;
				}
			}
			private void AdjustVerticalAspect()
			{
				bool bEnable = true;
				
				if( m_camera == null )
				{
					m_camera = GetComponent<Camera>();
					
					if( !m_initialize )
					{
						// 最初にビューの情報を記憶しておく
						m_baseFieldOfView = m_camera.fieldOfView;
					}
				}
				else
				{
					// A field of view that differs from the last recorded one was set from
					// outside, so it becomes the new base.
					if( m_camera.fieldOfView != m_LastFieldOfView )
					{
						// ビューの情報を記憶しておく
						m_baseFieldOfView = m_camera.fieldOfView;
					}
				}

				if( m_ChachedMbManager == null )
				{
					m_ChachedMbManager = cUtility.GetManager();
				}
				
				// Without a manager the method returns here, before any field of view is written.
				if( m_ChachedMbManager == null )
				{
					return;
				}
				
				float	BaseW;
				float	BaseH;
				
				//	スクリーンの座標系を決定する
				if( m_ChachedMbManager.DisplayMode == eDisplayMode.Portrait )
				{
					BaseW = 640.0f;
					BaseH = 1136.0f;
				}
				else
				{
					BaseW = 1136.0f;
					BaseH = 640.0f;
				}
				
				float aspect = BaseW/BaseH;
				
				float current_aspect = (float)Screen.width/(float)Screen.height;
				
				// Example in portrait: the base aspect is 640/1136 ≈ 0.563 and a 1080×2340 screen
				// is ≈ 0.462, so a base of 60 becomes about 73. Screens as wide as the base or
				// wider keep the base value.
				if( bEnable == true && aspect > current_aspect )
				{
					// 標準解像度のアスペクト比より広い端末上では、標準状態の位置を指定するように画角をずらす
					m_camera.fieldOfView = m_baseFieldOfView * (aspect / current_aspect);
				}
				else
				{
					m_camera.fieldOfView = m_baseFieldOfView;
				}
				m_LastFieldOfView = m_camera.fieldOfView;
			}
			
			public void Adjust()
			{
				AdjustVerticalAspect();
			}

		}
	}
}
