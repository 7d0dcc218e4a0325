/*
 * Fills an experience gauge and a "remaining" label, either from current and max values or from a
 * precomputed ratio and remainder.
 */
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.UICommon{
	[AddComponentMenu(Constant.cSamuraiRootName + "/" + Constant.cUserInterfaceName + "/CommonStatusExpGauge")]
	public class cMbUICommonStatusExpGauge : aMb {

		[SerializeField]
		cMbUIParallelogramSprite m_Gauge;

		[SerializeField]
		UILabel m_Next;


		public void SetParam( int current , int max )
		{

			if ( m_Gauge != null ) {
				float power = 0.0f;
				// Full when current equals max or max is 0; otherwise current/max for positive
				// current (30 of 120 gives 0.25), else empty. The label shows max minus current.
				if( max == current ) {
					power = 1.0f;
				}else if( max == 0 ){
					// このルートはありえないがあり得ないのでいれとく
					power = 1.0f;
				}else if( current > 0 ) {
					power = (float)current / (float)max;
				}
				
				m_Gauge.power = power;

			}

			if( m_Next != null ){
				m_Next.text = string.Format( Text.Get("CommonLevelRemain"), (max - current) );
			}
		}
		
		public void SetParamForGrowthDetail( float ratio , int remain )
		{

			if ( m_Gauge != null ) {
				m_Gauge.power = ratio;
			}
			
			if( m_Next != null ){
				m_Next.text = string.Format( Text.Get("CommonLevelRemain"), remain);
			}
		}
	}

}
