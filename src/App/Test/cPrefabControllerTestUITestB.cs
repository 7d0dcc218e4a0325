using Samurai;
using Samurai.UI;
using Samurai.App.Generic;
using UnityEngine;



namespace Samurai.App.Test {
// ***************************************************************
/// UITESTBプレファブのコントロールクラス
// ***************************************************************
public class cPrefabControllerTestUITestB : aPrefabController
{
	// コンストラクタ
	public cPrefabControllerTestUITestB(aSceneController parentScene) : base(parentScene)
	{

	}

	// public プロパティ部 
	public bool Button0 { get{ return m_button0; } }
	public bool Button1 { get{ return m_button1; } }
	public bool Button2 { get{ return m_button2; } }
	public bool Button3 { get{ return m_button3; } }
	public bool Button4 { get{ return m_button4; } }
	public bool Button5 { get{ return m_button5; } }

	// 商品名と値段の設定
	public void SetGoodsNameAndPrice( int num, string name, int price )
	{
		SearchUILabelAndSetTextID( "GoodsList/goods" + num + "/name",  name );
		SearchUILabelAndSetTextID( "GoodsList/goods" + num + "/price", price.ToString() );
	}

	// 所持金の設定
	public void SetMoney( int price )
	{
		SearchUILabelAndSetTextID( "Money/money",  price.ToString() );
	}

	// 初期化時処理
	public override void Awake ()
	{
		// ボタン初期化
		m_controlButton = new cMbUIControlButton[6];

		for( int i = 0 ; i < m_controlButton.Length ; i++ )
		{
			string name = "GoodsList/goods" + i;

			// ボタン
			m_controlButton[i] = SearchUIController<cMbUIControlButton>(name + "/button");

			// 名前と値段
			SearchUILabelAndSetTextID( name + "/name", "NONE" );
			SearchUILabelAndSetTextID( name + "/price", "999999" );
		}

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
					// ダイアログテスト
					GenericUI.ShowYesNoDialog( Text.Get("Test1TEST"), Text.Get("Test1Dialog"), delegate( bool yes ){
						if( yes )
						{
							GenericUI.ShowCommonDialog( Text.Get("Test1TEST"), Text.Get("Test1PushedYes"), 3 );
							m_button0 = true;
						}
						else
						{
							GenericUI.ShowCommonDialog( Text.Get("Test1TEST"), Text.Get("Test1PushedNo"), 3 );
						}
					}, 1);
					break;
				case 1:
					// ダイアログテスト
					GenericUI.ShowYesNoDialog( Text.Get("Test1TEST"), Text.Get("Test1Dialog"), delegate( bool yes ){
						if( yes )
						{
							GenericUI.ShowCommonDialog( Text.Get("Test1TEST"), Text.Get("Test1PushedYes"), 3 );
							m_button1 = true;
						}
						else
						{
							GenericUI.ShowCommonDialog( Text.Get("Test1TEST"), Text.Get("Test1PushedNo"), 3 );
						}
					}, 1);
					break;
				case 2:
					// ダイアログテスト
					GenericUI.ShowYesNoDialog( Text.Get("Test1TEST"), Text.Get("Test1Dialog"), delegate( bool yes ){
						if( yes )
						{
							GenericUI.ShowCommonDialog( Text.Get("Test1TEST"), Text.Get("Test1PushedYes"), 3 );
							m_button2 = true;
						}
						else
						{
							GenericUI.ShowCommonDialog( Text.Get("Test1TEST"), Text.Get("Test1PushedNo"), 3 );
						}
					}, 1);
					break;
				case 3:
					// ダイアログテスト
					GenericUI.ShowYesNoDialog( Text.Get("Test1TEST"), Text.Get("Test1Dialog"), delegate( bool yes ){
						if( yes )
						{
							GenericUI.ShowCommonDialog( Text.Get("Test1TEST"), Text.Get("Test1PushedYes"), 3 );
							m_button3 = true;
						}
						else
						{
							GenericUI.ShowCommonDialog( Text.Get("Test1TEST"), Text.Get("Test1PushedNo"), 3 );
						}
					}, 1);
					break;
				case 4:
					// ダイアログテスト
					GenericUI.ShowYesNoDialog( Text.Get("Test1TEST"), Text.Get("Test1Dialog"), delegate( bool yes ){
						if( yes )
						{
							GenericUI.ShowCommonDialog( Text.Get("Test1TEST"), Text.Get("Test1PushedYes"), 3 );
							m_button4 = true;
						}
						else
						{
							GenericUI.ShowCommonDialog( Text.Get("Test1TEST"), Text.Get("Test1PushedNo"), 3 );
						}
					}, 1);
					break;
				case 5:
					// ダイアログテスト
					GenericUI.ShowYesNoDialog( Text.Get("Test1TEST"), Text.Get("Test1Dialog"), delegate( bool yes ){
						if( yes )
						{
							GenericUI.ShowCommonDialog( Text.Get("Test1TEST"), Text.Get("Test1PushedYes"), 3 );
							m_button5 = true;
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
	}
	
	// リソース
	private cMbUIControlButton[] m_controlButton;

	// フラグ
	private bool m_button0;
	private bool m_button1;
	private bool m_button2;
	private bool m_button3;
	private bool m_button4;
	private bool m_button5;
}

} // namespace Samurai.App.Test end
