/*
 * Adds a charge gauge driven the same way as the inherited gauge. Each frame, Update steps both
 * gauges by 0.1 while their play flags are set. ChargeGaugeStart stores how many times the fill
 * wraps and the ratio it ends at.
 */
using UnityEngine;
using Galnovo.Demo.StringExtensions;

/// <summary>
/// ゲージやラベルを制御します
/// 指令部です
/// </summary>
public class GalnovoDemoStatusCommand : GalnovoDemoStatusParam {

	[SerializeField] private UISprite ChargeGauge;
	private int mChargeGaugeFullCount = 0;
	private float mChargeGaugeFinishRatio = 0f;

	private bool m_IsPlayChargeGauge = false;

	private bool m_IsChargeGaugeFinish = false;

	/// <summary>
	/// Setting this to true resumes stepping without resetting the wrap count or the finish ratio.
	/// </summary>
	public bool IsPlayGaugeGauge {
		get {
			return m_IsPlayChargeGauge;
		}
		set {
			m_IsPlayChargeGauge = value;
		}
	}

	public bool IsGaugeGaugeFinish {
		get {
			return m_IsChargeGaugeFinish;
		}
	}


	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="ratio"></param>
	public void InitChargeGauge( float ratio )
	{
		ChargeGauge.fillAmount = ratio;
	}

	// Update is called once per frame
	void Update () {
		if ( MGauge != null && IsPlayGauge)
		{
			GaugeAddValue(0.1f);
		}

		if ( ChargeGauge != null && m_IsPlayChargeGauge )
		{
			ChargeGaugeAddValue(0.1f);
		}
	}

	public void ChargeGaugeStart( int gaugeFullCount , float gaugeFinishRatio )
	{
		Debug.Log( "ChargeGaugeStart".LightBlue() );
		mChargeGaugeFullCount = gaugeFullCount;
		mChargeGaugeFinishRatio = gaugeFinishRatio;
		Debug.Log( "mChargeGaugeFullCount:"+name+":"+mChargeGaugeFullCount );
		Debug.Log( "mGaugeFinishRatio:"+name+":"+mChargeGaugeFinishRatio );

		m_IsPlayChargeGauge = true;
	}

	public void ChargeGaugeAddValue( float value )
	{
		Debug.Log( "ChargeGaugeAddValue".LightBlue() );

		// For ChargeGaugeStart(2, 0.5) from fill 0, the fill climbs to 1 in steps of 0.1. The next
		// call resets it to 0 and the count to 1. After a second wrap the count is 0, and the fill
		// rises until it reaches 0.5, where it is pinned, play stops and the finish flag is set. A
		// wrapping call adds nothing.
		if ( mChargeGaugeFullCount > 0  )
		{
			if ( ChargeGauge.fillAmount < 1 )
			{
				ChargeGauge.fillAmount = ChargeGauge.fillAmount + value;
			}else{
				mChargeGaugeFullCount--;
				ChargeGauge.fillAmount = 0;
			}
		}else{
			if ( ChargeGauge.fillAmount < mChargeGaugeFinishRatio )
			{
				ChargeGauge.fillAmount = ChargeGauge.fillAmount + value;
			}else{
				Debug.Log( "ゲージ停止:"+name );
				ChargeGauge.fillAmount = mChargeGaugeFinishRatio;
				m_IsPlayChargeGauge = false;
				m_IsChargeGaugeFinish = true;
			}
		}
	}

	/// <summary>
	/// Only zeroes the wrap count; if still playing, the gauge keeps stepping up to the finish
	/// ratio.
	/// </summary>
	public void ChargeGaugeStop()
	{
		mChargeGaugeFullCount = 0;
	}
}
