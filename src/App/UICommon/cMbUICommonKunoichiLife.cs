/*
 * Unity component that draws a kunoichi's crest and life gauge. Assigning Kunoichi refreshes at
 * once, and Update refreshes every frame. The atlas is reassigned only when it changes, and the
 * gauge fill and colors are recomputed only when the life rate differs from the cached fill.
 */
namespace Samurai.App.UICommon {
	using Samurai.App.Common;
	using UnityEngine;

	[AddComponentMenu( "Samurai/UI/UIKunoichiLife" )]
	public class cMbUICommonKunoichiLife : MonoBehaviour {

		public cKunoichi Kunoichi {
			get { return m_Kunoichi; }
			set {
				m_Kunoichi = value;
				updateAtlas();
				updateGauge();
			}
		}

		public void Update() {
			updateAtlas();
			updateGauge();
		}

		private void updateAtlas() {
			if( m_Kunoichi == null ) {
				// With no kunoichi the crest atlas is cleared, while the gauge keeps whatever it
				// last drew.
				m_Atlas = null;
				m_KamonSprite.atlas = null;
				return;
			}
			var atlas = m_Kunoichi.getMarkAtlas();
			if( m_Atlas != atlas ) {
				m_Atlas = atlas;
				m_KamonSprite.atlas = atlas;
			}
		}

		private void updateGauge() {
			if( m_Kunoichi == null ) {
				return;
			}

			m_Kunoichi.cure();
			var r = m_Kunoichi.LifeRate;

			if(m_FillRate != r) {
				// The life rate maps linearly into 0.2 to 0.8 of the gauge: 0 gives 0.2, 0.5 gives
				// 0.5 and 1 gives 0.8.
				var fillRate = FillRateMin + ( FillRateMax - FillRateMin ) * r;
				m_FillRate = fillRate;
				m_Gauge.fillAmount = fillRate;

				// Brightness runs from 0.3 at zero life to 1.0 at full life; a rate of 0.5 gives
				// 0.65, applied to both the crest and back colors.
				var l = m_Kunoichi.LifeRate * ( 1.0f - 0.3f ) + 0.3f;
				m_KamonSprite.color = new Color(
					m_Kunoichi.Data.Color1.r * l,
					m_Kunoichi.Data.Color1.g * l,
					m_Kunoichi.Data.Color1.b * l
				);
				m_BackSprite.color = new Color(
					m_Kunoichi.Data.Color2.r * l,
					m_Kunoichi.Data.Color2.g * l,
					m_Kunoichi.Data.Color2.b * l
				); 
				m_Gauge.color = m_Kunoichi.Data.Color1;
			}
		}

		[SerializeField]
		private UISprite m_KamonSprite;
		[SerializeField]
		private UISprite m_BackSprite;
		[SerializeField]
		private UISprite m_Gauge;
		private cKunoichi m_Kunoichi;
		private UIAtlas m_Atlas;
		/// <summary>
		/// Starts at -1, so the first refresh redraws for any rate other than -1.
		/// </summary>
		private float m_FillRate = -1.0f;
		private const float FillRateMin = 0.2f;
		private const float FillRateMax = 0.8f;
	}
}
