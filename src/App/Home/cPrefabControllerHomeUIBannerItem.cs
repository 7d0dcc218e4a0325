/*
 * Controls one banner in the home carousel. Awake looks up the image sprite, the tap button and
 * the remaining-time labels through the indexer. Update sets Press each frame from the button
 * state. The parent banner sets Infomation, calls Entry to place the item in its scrolling grid,
 * and calls UpdateDate whenever this item is centered, which writes the campaign's remaining time
 * as a number and unit.
 */
using System;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIBannerItem : aPrefabController
	{
		public bool Press
		{
			get { return this.m_Press; }
		}
		
		public UI2DSprite Image
		{
			get { return this.m_Image; }
		}
		
		public cCampaignInfomation Infomation
		{
			get { return m_Infomation; }
			set { m_Infomation = value; }
		}

		/// <summary>
		/// キャンペーン画像
		/// </summary>
		private UI2DSprite			m_Image;
		/// <summary>
		/// バナーのタップ
		/// </summary>
		private cMbUIControlButton	m_Button;
		/// <summary>
		/// 表示時間ルート
		/// </summary>
		private	GameObject			m_LastRoot;
		/// <summary>
		/// 表示時間ラベル
		/// </summary>
		private UILabel				m_LastTitle;
		/// <summary>
		/// 表示時間ナンバー
		/// </summary>
		private UILabel				m_LastNumber;
		/// <summary>
		/// 表示時間の単位
		/// </summary>
		private UILabel				m_LastUnit;
		/// <summary>
		/// 押されたか
		/// </summary>
		private bool				m_Press;

		/// <summary>
		/// キャンペーンの情報
		/// </summary>
		private cCampaignInfomation	m_Infomation;
		
		//--------------------------------------------------------------------------------
		// コンストラクタ、デストラクタ
		//--------------------------------------------------------------------------------
		public cPrefabControllerHomeUIBannerItem( aSceneController parentScene ) : base( parentScene )
		{
		}

		//--------------------------------------------------------------------------------
		// コンポーネント初期化（継承元のAwake）
		//--------------------------------------------------------------------------------
		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			this.m_Image		= indexer.getGameObject("Image").GetComponent<UI2DSprite>();
			this.m_Button	= indexer.getGameObject("Button").GetComponent<cMbUIControlButton>();
			// Root of the remaining-time display; UpdateDate reads and may clear its active state.
			this.m_LastRoot	= indexer.getGameObject("LastTime");
			this.m_LastTitle	= indexer.getGameObject("LastTime/Title").GetComponent<UILabel>();
			this.m_LastNumber	= indexer.getGameObject("LastTime/Number").GetComponent<UILabel>();
			this.m_LastUnit	= indexer.getGameObject("LastTime/Unit").GetComponent<UILabel>();
			
			
			ShowInit();
		}		
		//--------------------------------------------------------------------------------
		// コンポーネント初期化（継承元のStart）
		//--------------------------------------------------------------------------------
		public override void Start()
		{
			InitializeEnd();
		}
		//--------------------------------------------------------------------------------
		// ボタン判定
		//--------------------------------------------------------------------------------
		public override void Update()
		{
			if( IsInitialize==false ) { return; }
			if( IsPlaying ) { return; }
			
			// True only in frames where the button state is Release; the parent banner reads it
			// through Press.
			this.m_Press = ( this.m_Button.State == eBtnState.Release );
		}
		/// <summary>
		/// 表示アイテムの親の設定
		/// </summary>
		/// <param name="view">View.</param>
		/// <param name="grid">Grid.</param>
		public void Entry( UIScrollView view, UIGrid grid )
		{
			// After the item joins the grid, its local position and scale are reset so the grid
			// alone decides where it sits.
			grid.AddChild(Object.transform);
			//CSNGUIに直接おけないのでコードで記入
			GameObject	bb = this.m_Button.gameObject; 
			// Expects a UIDragScrollView on the button, and points it at the carousel so drags
			// over a banner scroll the view.
			bb.GetComponent<UIDragScrollView>().scrollView = view;
			Object.transform.localPosition = Vector3.zero;
			Object.transform.localScale = Vector3.one;
		}
		//--------------------------------------------------------------------------------
		// 項目の更新
		//--------------------------------------------------------------------------------
		public void UpdateDate()
		{
			// Does nothing while the time display is hidden. The 100-day branch below hides it, so
			// after that this item's text is never updated again.
			if ( !this.m_LastRoot.activeSelf )
			{
				//表示時間が非表示
				return;
			}
			if ( this.m_Infomation == null )
			{
				return;
			}

			// An ended campaign shows the none-left title, and the chained assignment empties both
			// number and unit.
			if ( !this.m_Infomation.InService )
			{
				this.m_LastTitle.text	= Text.Get("CommonTimeLeftNone");
				this.m_LastUnit.text	= 
				this.m_LastNumber.text	= string.Empty;
				return;
			}
			// Only the largest non-zero unit is shown. For example, 2 days 5 hours shows 2 days, 0
			// days 3 hours shows 3 hours, and 40 seconds shows 1 minute.
			TimeSpan span = this.m_Infomation.RemainingTime;
			//タイム
			if ( span.Days >= 100 )
			{
				CSTransform.SetSafeActive(this.m_LastRoot, false);
				return;
			}
			if ( span.Days > 0 )
			{
				this.m_LastNumber.text = span.Days.ToString();
				this.m_LastUnit.text = Text.Get("CommonTimeLeftDays");
			}else if ( span.Hours > 0 )
			{
				this.m_LastNumber.text = span.Hours.ToString();
				this.m_LastUnit.text = Text.Get("CommonTimeLeftHours");
			}else
			{
				int i = span.Minutes;
				// Under one minute is shown as 1, so the display never reads 0.
				if( i <= 0 ) { i = 1; }
				this.m_LastNumber.text = i.ToString();
				this.m_LastUnit.text = Text.Get("CommonTimeLeftMinutes");
			}
		}
	}
}
