/*
 * Blends the field colour from a start colour to a target over a set time, shaped by an
 * AnimationCurve, and sends each step to ChangeFieldColor. Initialize applies the first value, and
 * each Update adds Time.deltaTime until isFinished.
 */
using UnityEngine;

namespace Samurai.App {
	public class cFieldSettingsControllerFieldColor {

		//=================================================
		//メンバ変数

		//変化先色
		private Color  m_color_target;	
		//遷移時間
		private float  m_time_length;	
		//カーブ
		private AnimationCurve m_curve;	
		//変化元色
		private Color  m_color_prev;
		//前フレームから経過した時間
		private float m_time_current;	

		private float m_time_curve;

		// field 制御
		private cMbFieldSettings m_field;

		//=================================================
		//メンバ関数
		public cFieldSettingsControllerFieldColor( cMbFieldSettings field , Color col_target , Color col_prev , float time , AnimationCurve curve ) {
			m_color_target = col_target;
			m_time_length = time;
			m_curve = curve;
			m_time_current = 0.0f;
			m_color_prev = col_prev;
			m_time_curve = m_curve.keys[m_curve.length - 1].time;
			m_field = field;
		}

		public void Initialize(){
			updateColor();
		}
		public bool isFinished(){
			if( m_time_current >= m_time_length ) {
				return true;
			}
			return false;
		}
		private void updateColor(){
			if( m_time_length > 0 ) {
				// Scales elapsed time onto the curve's span: with a 2-second length and a last key
				// at 1, one second in reads the curve at 0.5; the result is clamped to 0..1.
				float a = m_curve.Evaluate( ( m_time_current * m_time_curve ) / ( m_time_length ) );
				a = Mathf.Max( 0 , Mathf.Min( a , 1.0f ) );
				m_field.ChangeFieldColor( Color.Lerp( m_color_prev , m_color_target , a ) );
			} else {
				m_field.ChangeFieldColor( m_color_target );
			}
		}
		public void Update ( ){
			m_time_current += Time.deltaTime;
			updateColor();
		}
	}
}
