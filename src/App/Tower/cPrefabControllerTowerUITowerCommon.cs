/*
 * Header UI shared across tower screens: menu and back buttons, a stamina gauge and a title. Awake
 * binds the named parts. Update publishes PressMenu and PressBack once the controller is
 * initialised and not animating. Create builds the stamina gauge as a child controller placed
 * under the stamina anchor, so ShowStaminaGauge's show and hide of that anchor also move the
 * gauge. The title and stamina toggles use zero-duration transitions.
 */
using System;
using System.Collections;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Tower
{
	//複数の部品から構成されるUI：タワー共通で出てくるUI
	public class cPrefabControllerTowerUITowerCommon : aPrefabController
	{
		//---------------------------------------------------------------
		private cMbUIControlButton m_MenuButton;	//メニュー
		private cMbUIControlButton m_BackButton;	//戻る
		private cMbUIInOutAnimationGeneralMove m_StaminaParent;		//スタミナ
		private cMbUIInOutAnimationGeneralMove m_TitleParent;		//タイトル
		//---------------------------------------------------------------
		//---------------------------------------------------------------
		//外部コンストラクタの作成
		public cPrefabControllerTowerUITowerCommon(aSceneController parentScene) : base(parentScene)
		{
			// NextScene starts as an empty string rather than null, and no other code here sets
			// it.
			this.NextScene = string.Empty;
		}
		
		//メニューボタンへのアクセス
		public cMbUIControlButton MenuControlButton
		{
			get{ return this.m_MenuButton; }
		}
		
		//戻るボタンへのアクセス
		public cMbUIControlButton BackControlButton
		{
			get{ return this.m_BackButton; }
		}
		
		//次のシーン
		public string NextScene
		{
			get;
			private set;
		}
		
		//メニュー押下移管
		public bool PressMenu
		{
			get;
			private set;
		}
		
		//戻る押下終了
		public bool PressBack
		{
			get;
			private set;
		}

		//---------------------------------------------------------------
		
		//初期化前処理
		public override void Awake ()
		{
			//物理編集
			cMbUIControlIndexer ci = base.Object.GetComponent<cMbUIControlIndexer>();
			this.m_MenuButton = ci.getComponent<cMbUIControlButton>("Menu");
			this.m_BackButton = ci.getComponent<cMbUIControlButton>("Back");
			this.m_StaminaParent = ci.getComponent<cMbUIInOutAnimationGeneralMove>("StaminaParent");
			this.m_TitleParent = ci.getComponent<cMbUIInOutAnimationGeneralMove>("Title");
			
			this.ShowInit();
		}
		
		//初期化
		public override void Start ()
		{
			base.InitializeEnd();
		}
	
		//更新
		public override void Update ()
		{
			if(!base.IsInitialize)
				return;
			
			// While an animation plays, the press flags keep their previous values instead of
			// being cleared.
			if(this.IsPlaying)
				return;
			
			this.PressMenu = this.m_MenuButton.State == eBtnState.Release;
			// Back is also raised by the BackButton input from the base controller, not only by
			// the on-screen button.
			this.PressBack = this.m_BackButton.State == eBtnState.Release || BackButton;
		}
	
		//外部生成命令生成から（接続は生成の後に行うように！）
		public IEnumerator Create()
		{
			//スタミナゲージ
			cPrefabControllerCommonUIStaminaGauge gauge = new cPrefabControllerCommonUIStaminaGauge(ParentScene);
			yield return gauge.Create(false, false, eLayer.UI_Over);
			// The gauge is registered as a child before being reparented under the stamina anchor.
			this.AddChildPrefabController(gauge);
			gauge.Object.transform.parent = this.m_StaminaParent.transform;
			// Zeroing the local position places the gauge exactly at the anchor after reparenting.
			gauge.Object.transform.localPosition = UnityEngine.Vector3.zero;
		}
		
		//スタミナゲージの表示変更
		public void ShowStaminaGauge(bool is_show)
		{
			if(is_show)
			{
				m_StaminaParent.Show(0f);
			}
			else
			{
				m_StaminaParent.Hide(0f);
			}
		}
		
		//タイトルの表示変更
		public void ShowTitle(bool is_show)
		{
			if(is_show)
			{
				m_TitleParent.Show(0f);
			}
			else
			{
				m_TitleParent.Hide(0f);
			}
		}
	}
}
