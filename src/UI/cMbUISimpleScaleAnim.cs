/*
 * Fades a widget in and out while scaling it between 0.75 and 1 of its size. apply only stores the
 * target scale, and the alpha is written together with it later in OnGUI. At zero progress the
 * widget is instead hidden and shrunk to 0.01 at once.
 */
namespace Samurai.UI
{
	using UnityEngine;


	/// <summary>
	/// シンプルスケールフェードイン・アウトクラス.
	/// </summary>
	[AddComponentMenu("Samurai/UI/cMbUISimpleScaleAnim")]
	public class cMbUISimpleScaleAnim : aMbUISimpleInOutBase
	{
		private const float ScaleMin = 0.75f;
		private const float ScaleStopper = 0.01f;
		
		private enum eScaleType
		{
			Default         = 0,
			X_Only          = 1,
			Y_Only          = 2,
		};
		
		[SerializeField]eScaleType m_Type;

		private bool  m_UpdateScale;
		private float m_Scale = ScaleStopper;

		protected override void initialize()
		{
			if (m_Progress < 0f){
				// Unity側には負は存在しないから、その場合は現在の値
				m_Progress = m_Rect.alpha;
			}
		}

		protected override void apply()
		{
			if (m_Progress == 0f){
				m_Rect.alpha = 0;
				this.setScale(ScaleStopper);
			}else{
				// Progress 0.5 gives 0.75 + 0.5 × 0.25 = 0.875.
				m_Scale = ScaleMin + (m_Progress * (1f - ScaleMin));
				m_UpdateScale = true;
			}
		}
		
		private void OnGUI()
		{
			if(m_UpdateScale){
				float progress = m_Progress;
				m_Rect.alpha = progress;
				m_UpdateScale = false;
				setScale(m_Scale);
			}
		}
		
		private void setScale(float scale)
		{
			Transform cachedTrans = m_Rect.cachedTransform;
			// Z is always kept; X_Only keeps the current Y and Y_Only keeps the current X.
			float x = scale, y = scale, z = cachedTrans.localScale.z;
			
			if (m_Type == eScaleType.Y_Only){
				x = cachedTrans.localScale.x;
			}
			if (m_Type == eScaleType.X_Only){
				y = cachedTrans.localScale.y;
			}
			
			transform.localScale = new Vector3(x, y, z);
		}
	}
}
