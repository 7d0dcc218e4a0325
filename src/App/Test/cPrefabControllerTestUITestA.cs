using Samurai;
using Samurai.UI;
using Samurai.App.Generic;
using UnityEngine;



namespace Samurai.App.Test {
// ***************************************************************
/// UITESTAプレファブのコントロールクラス
// ***************************************************************
public class cPrefabControllerTestUITestA : aPrefabController
{
	// コンストラクタ
	public cPrefabControllerTestUITestA(aSceneController parentScene) : base(parentScene)
	{
		
	}

	// public プロパティ部 
	public bool Button0 { get { return m_button0; } }
	public bool Button1 { get { return m_button1; } }
	public float GetSliderValue { get { return m_sliderValue; } }

	// 初期化時処理
	public override void Awake ()
	{
		// ボタン初期化
		m_controlButton = new cMbUIControlButton[3];

		string[] id = {
			"タイトル",
			"なにもなし",
			"ダイアログテスト",
		};
		
		for( int i = 0 ; i < m_controlButton.Length ; i++ )
		{
			string name = "Button" + i;

			// ボタン
			m_controlButton[i] = SearchUIController<cMbUIControlButton>(name);

			// ラベル
			SearchUILabelAndSetTextID( name + "/Label", id[i] );
		}

		GameObject obj = SearchObjectFromName("Slider");
		m_slider = CSTransform.GetSafeComponent<UISlider>(obj);

		// 一旦リセット
		ShowInit();
	}

	// プレファブが完全に生成された後の開始処理
	public override void Start ()
	{
		// スタート完了を呼ぶ！
		InitializeEnd();
	}
	
	// 更新
	public override void Update ()
	{
		if( IsInitialize == false )
			return;

		if( IsPlaying == true )
			return;

		// ボタンの押下処理
		for( int i = 0 ; i < m_controlButton.Length ; i++ )
		{
			if( m_controlButton[i].State == eBtnState.Release )
			{
				switch(i)
				{
				case 0:
					// タイトル
					m_button0 = true;
					break;
				case 1:
					// なにもなし
					m_button1 = true;
					break;
				case 2:
					// ダイアログテスト
					GenericUI.ShowYesNoDialog( Text.Get("Test1TEST"), Text.Get("Test1Dialog"), delegate( bool yes ){
						if( yes )
						{
							GenericUI.ShowCommonDialog( Text.Get("Test1TEST"), Text.Get("Test1PushedYes"), 3 );
						}
						else
						{
							GenericUI.ShowCommonDialog( Text.Get("Test1TEST"), Text.Get("Test1PushedNo"), 3 );
						}
					}, 1);
					break;
				}
		
				break;
			}
		}

		m_sliderValue = m_slider.value;
	}
	

	// リソース
	private cMbUIControlButton[] m_controlButton;
	private UISlider m_slider;
	private float m_sliderValue;

	// フラグ
	private bool m_button0;
	private bool m_button1;

}

} // namespace Samurai.App.Test end
