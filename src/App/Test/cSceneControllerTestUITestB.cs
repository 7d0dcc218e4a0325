using System.Collections;
using System.Collections.Generic;
using Samurai;
using Samurai.UI;
using UnityEngine;


namespace Samurai.App.Test {

// ***************************************************************
/// TEST1からTEST2へ遷移するシーン（シーン遷移だけする）
// ***************************************************************
public class cSceneControllerTestUITestB : aSceneController
{
	// 初期化時処理
	public override void Awake()
	{
		base.Awake ();
	}
	
	// 更新
	public override void Update()
	{
		if( ExecWait == false )
		{
			return;
		}
		
		base.Update();
	}
	
	
	
	
	
	// ロード時処理
	public override IEnumerator Load() 
	{
		// ロード可能ならロード開始
		while( LoadWait == false )
		{
			yield return null;
		}
		
		cAssetBundle assetBundle = ResourceManager.Load("Work/local_data/tester/UITestB", false);
		
		while( assetBundle.IsLoading )
		{
			yield return assetBundle;
		}
		
		m_testB = new cPrefabControllerTestUITestB(this);
		ResourceManager.InstantiatePrefabUI( assetBundle.Object, m_testB);

		assetBundle.Unload(false);
		
		// ロード完了
		LoadEnd();
	}
	
	
	// 実行時処理
	public override IEnumerator Exec()
	{
		while( ExecWait == false )
		{
			yield return null;
		}
		
		while( m_testB.IsInitialize == false )
		{
			yield return null;
		}

		string[] GOODS_ID = { "商品a", "商品b", "商品c", "商品d", "商品e", "商品f" };
		int[] PRICE_ID = {123456, 555, 98765, 1111, 2349, 999999 };
		
		// 文字設定
		for( int i = 0 ; i < 6 ; i++ )
		{
			m_testB.SetGoodsNameAndPrice( i, GOODS_ID[i], PRICE_ID[i] );
		}
		m_testB.SetMoney( m_money );
		m_testB.Show(0);
		
		while( IsFirstShowWait() )
		{
			yield return null;
		}
		
		while( IsDestroy == false )
		{
			// 連打防止
			// 買い物
			if( m_testB.Button0 )
			{
				if( m_buyflag[0] == false )
				{
					m_money -= PRICE_ID[0];
					m_testB.SetMoney( m_money );
					m_buyflag[0] = true;
				}
			}
			if( m_testB.Button1 )
			{
				if( m_buyflag[1] == false )
				{
					m_money -= PRICE_ID[1];
					m_testB.SetMoney( m_money );
					m_buyflag[1] = true;
				}
			}
			if( m_testB.Button2 )
			{
				if( m_buyflag[2] == false )
				{
					m_money -= PRICE_ID[2];
					m_testB.SetMoney( m_money );
					m_buyflag[2] = true;
				}
			}
			if( m_testB.Button3 )
			{
				if( m_buyflag[3] == false )
				{
					m_money -= PRICE_ID[3];
					m_testB.SetMoney( m_money );
					m_buyflag[3] = true;
				}
			}
			if( m_testB.Button4 )
			{
				if( m_buyflag[4] == false )
				{
					m_money -= PRICE_ID[4];
					m_testB.SetMoney( m_money );
					m_buyflag[4] = true;
				}
			}
			if( m_testB.Button5 )
			{
				if( m_buyflag[5] == false )
				{
					m_money -= PRICE_ID[5];
					m_testB.SetMoney( m_money );
					m_buyflag[5] = true;
				}
			}

			yield return null;
		}
		
		while( IsLastHideWait() )
		{
			yield return null;
		}
		
		SceneManager.NextScene("");
	}
	
	protected override bool IsFirstShowWait()
	{
		return false;
	}
	
	protected override bool IsLastHideWait()
	{
		return false;
	}
	
	// プレファブコントロールクラス
	private cPrefabControllerTestUITestB m_testB;
	
	// 購入フラグ
	private bool[] m_buyflag = new bool[6];
	
	// 所持金
	private int m_money = 999999999;
	
}

} // namespace Samurai.App.Test end
