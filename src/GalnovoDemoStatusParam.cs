/*
 * Shows a status value on labels and animates a parallelogram gauge. InitParam writes whichever
 * labels are assigned and sets the gauge directly. GaugeStart sets how many times the gauge fills
 * and wraps to zero. Update then steps it by 0.1 each frame, settles it at the final ratio and
 * raises the finish flag.
 */
using UnityEngine;
using Samurai.UI;


/// <summary>
/// ステータス画面上の数字やゲージを制御します
/// </summary>
public class GalnovoDemoStatusParam : MonoBehaviour {

	private int mGaugeFullCount = 0;
	private float mGaugeFinishRatio = 0f;

	private bool m_IsPlayGauge = false;

	private bool m_IsGaugeFinish = false;

	[SerializeField] private UILabel ValueLabel;
	[SerializeField] private UILabel ValueUpLabel;
	[SerializeField] private UILabel CriticalLabel;
	[SerializeField] private UILabel ValueMaxLabel;
	[SerializeField] private UILabel ValueNextlLabel;
	[SerializeField] private cMbUIParallelogramSprite Gauge;

	public bool IsPlayGauge {
		get {
			return m_IsPlayGauge;
		}
		set {
			m_IsPlayGauge = value;
		}
	}

	public bool IsGaugeFinish {
		get {
			return m_IsGaugeFinish;
		}
		set{
			m_IsGaugeFinish = value;
		}
	}

	public cMbUIParallelogramSprite MGauge {
		get{
			return Gauge;
		}
	}

	public void GaugeStart( int gaugeFullCount , float gaugeFinishRatio )
	{
		mGaugeFullCount = gaugeFullCount;
		mGaugeFinishRatio = gaugeFinishRatio;
		// A ratio above 1 is cut to 1, so the final stage ends within one full gauge; 1.5 becomes
		// 1.
		if ( mGaugeFinishRatio > 1 )
		{
			mGaugeFinishRatio = 1;
		}

		m_IsPlayGauge = true;
	}

	// Update is called once per frame
	void Update () {
		if ( Gauge != null && m_IsPlayGauge)
		{
			GaugeAddValue(0.1f);
		}
	}

	/// <summary>
	/// 数値とゲージを初期化
	/// </summary>
	/// <param name="value"></param>
	/// <param name="valueMax"></param>
	/// <param name="valueNext"></param>
	public void InitParam(int value = 0 , int valueUp = 0, int valueCrt = 0, int valueMax = 0, int valueNext = 0, float gaugeRatio = 0f)
	{
		if ( ValueLabel != null )
		{
			ValueLabel.text = value.ToString();
		}
		if ( ValueUpLabel != null )
		{
			// valueUp 5 shows "+5", -3 shows "-3", and 0 leaves the label empty.
			if ( valueUp > 0 )
			{
				ValueUpLabel.text = "+"+valueUp.ToString();
			}else if( valueUp < 0 ){
				ValueUpLabel.text = "-"+(-valueUp).ToString();
			}else {
				ValueUpLabel.text = string.Empty;
			}
		}
		if ( CriticalLabel != null )
		{
			CriticalLabel.text = valueCrt.ToString();
		}
		if ( ValueMaxLabel != null )
		{
			ValueMaxLabel.text = "/"+valueMax.ToString();
		}
		if ( ValueNextlLabel != null )
		{
			ValueNextlLabel.text = "あと"+valueNext.ToString();
		}
		if ( Gauge != null )
		{
			Gauge.power = gaugeRatio;
		}
	}

	/// <summary>
	/// ゲージを加算する
	/// 
	/// </summary>
	/// <param name="value"></param>
	public void GaugeAddValue( float value )
	{
		// With no wraps left the step can overshoot for one frame. With ratio 0.5 and power 0.45
		// it becomes 0.55, and the next call pins it to 0.5 and stops.
		if ( mGaugeFullCount > 0  )
		{
			if ( Gauge.power < 1 )
			{
				Gauge.power = Gauge.power+value;
			}else{
				mGaugeFullCount--;
				Gauge.power = 0;
			}
		}else{
			if ( Gauge.power < mGaugeFinishRatio )
			{
				Gauge.power = Gauge.power+value;
			}else{
				Gauge.power = mGaugeFinishRatio;
				m_IsPlayGauge = false;
				m_IsGaugeFinish = true;
			}
		}
	}

	/// <summary>
	/// ゲージを初期化
	/// </summary>
	/// <param name="value"></param>
	public void InitGauge( float value  )
	{
		// Sets power only; the wrap count and play flag are left as they are.
		Gauge.power = value;
	}

	/// <summary>
	/// Zeroes the wrap count, so a running gauge skips its remaining wraps and heads straight to
	/// the finish ratio; the play flag stays set.
	/// </summary>
	public void GaugeStop()
	{
		mGaugeFullCount = 0;
	}

	/// <summary>
	/// Only makes the label visible; its text comes from InitParam.
	/// </summary>
	public void ViewUpParam()
	{
		if ( ValueUpLabel != null)
		{
			ValueUpLabel.gameObject.SetActive(true);
		}
	}

}
