/*
 * Runs the gacha front screen: a scrolling row of banners centered by a UICenterOnChild, page
 * dots, up to four summon buttons, and a detail area that shows either a samurai's command action
 * or a weapon's stats. Awake resolves every UI object by name into m_Obj, and Create relies on
 * that when it hands BannerView and BannerGrid to each banner it builds. The owning
 * cPrefabControllerHomeUIGacha polls checkButton and checkArrow with the current banner index and
 * acts on the returned ePhase. OnCenter sends the centered banner's index back through
 * SetModeIndex and raises a flag that checkButton turns into BannerSelect. The flags
 * m_SkipCenterOn, m_InitCenterOn and m_NoCenterBannerSe keep code-driven centering, SetRecenter
 * and the page-change sound from interfering with each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Samurai.App.Common;
using Samurai.Network;
using Samurai.Sound;
using Samurai.UI;

namespace Samurai.App.Home
{
	/// <summary>
	/// ガチャFrontUI prefab.
	/// </summary>
	public class cPrefabControllerHomeUIGachaFront : aPrefabController
	{

		/// <summary>
		/// One page holds four stats. WpnParam1-4 show the first page and WpnParam5-8 show the
		/// switched page.
		/// </summary>
		private const int c_WeaponParamMax = 4; // 切り替え前後の表示可能な最大数
		/// <summary>
		/// Tween group that InOutAnim plays for the switched page; the first page plays group 501
		/// instead.
		/// </summary>
		private const int TWEENGROUP_SWITCH = 500; // TweenGroupIndex SWITCH

		/// <summary>
		/// UIオブジェクト
		/// </summary>
		public enum eObj
		{
			/// <summary>
			/// Each value is also an index into m_Obj and m_tblname. None (0) is never looked up,
			/// and Max gives the size of m_Obj.
			/// </summary>
			None = 0,
			CmSamuraiFront,			// コマンドサムライ
			CmComTxt,				// コマンドアクション種別
			CmComIcon,				// アイコン
			CmSkillTxt,				// 効果説明文
			CmSkillName,			// サムライアクション名称
			BannerView,				// バナー一覧 ScrollView
			BannerGrid,				// バナー一覧 UIGrid
			BannerCenter,			// バナー中央位置
			BtnDetail,				// バナー詳細ボタン
			BtnRight,				// １つ右に移動
			BtnLeft,				// １つ左に移動
			BtnRightObj,			// １つ右に移動
			BtnLeftObj,				// １つ左に移動
			CmSamuraiFront2,		// コマンドサムライ(非コマンド時)
			WpnAttack,				// 攻撃値
			WpnEffIcon,				// エフェクトアイコン
			WpnEffTitle,			// エフェクト名
			WpnParam1,				// 武器パラメータ1
			WpnParam2,				// 武器パラメータ2
			WpnParam3,				// 武器パラメータ3
			WpnParam4,				// 武器パラメータ4
			SkillTitle,				// サムライアクトタイトル
			WpnParamGrid1,			// 武器パラメータグリッド前
			WpnParam5,				// 武器パラメータ5
			WpnParam6,				// 武器パラメータ6
			WpnParam7,				// 武器パラメータ7
			WpnParam8,				// 武器パラメータ8
			WpnParamGrid2,			// 武器パラメータグリッド後
			DetailBase,				// サムライ or 武器 解説エリア
			Return,					// 戻るボタン
			Max
		};

		/// <summary>
		/// Awake fetches entry i for eObj value i, so this order must match eObj exactly. Adding an
		/// eObj member without adding its name at the same position makes Awake read past the end
		/// of this array.
		/// </summary>
		private string[] m_tblname = new string[] {
			null,
			"CmSamuraiFront",		// コマンドサムライ
			"CmComTxt",				// コマンドアクション種別
			"CmComIcon",			// アイコン
			"CmSkillTxt",			// 効果説明文
			"CmSkillName",			// サムライアクション名称
			"BannerView",			// バナー一覧 ScrollView
			"BannerGrid",			// バナー一覧 UIGrid
			"BannerCenter",			// バナー中央位置
			"BtnDetail",			// バナー詳細ボタン
			"BtnRight",				// １つ右に移動
			"BtnLeft",				// １つ左に移動
			"BtnRightObj",			// １つ右に移動
			"BtnLeftObj",			// １つ左に移動
			"CmSamuraiFront2",		// コマンドサムライ(非コマンド時)
			"WpnAttack",			// 攻撃値
			"WpnEffIcon",			// エフェクトアイコン
			"WpnEffTitle",			// エフェクト名
			"WpnParam1",			// 武器パラメータ1
			"WpnParam2",			// 武器パラメータ2
			"WpnParam3",			// 武器パラメータ3
			"WpnParam4",			// 武器パラメータ4
			"SkillTitle",			// サムライアクトタイトル
			"WpnParamGrid1",		// 武器パラメータグリッド前
			"WpnParam5",			// 武器パラメータ5
			"WpnParam6",			// 武器パラメータ6
			"WpnParam7",			// 武器パラメータ7
			"WpnParam8",			// 武器パラメータ8
			"WpnParamGrid2",		// 武器パラメータグリッド後
			"DetailBase",			// サムライ or 武器 解説エリア
			"Return",
		};

		/// <summary>
		/// ユーザーインターフェースプレハブ
		/// </summary>
		private GameObject[] m_Obj = new GameObject[(int)eObj.Max];
		/// <summary>
		/// SetWeapon rebuilds this from the weapon's non-zero stats. It stays null until a weapon
		/// is first shown, and IsSwitchWeaponStatus treats null as "no second page".
		/// </summary>
		private List<cPrefabControllerHomeUIGachaFront.cWeaponParam> m_WeaponParamList;	// 武器パラメータ

		/// <summary>
		/// Holds banner items in the same order as the gacha list, so list data can be applied by
		/// index. checkButton and OnCenter parse a banner object's name as its index into this
		/// list.
		/// </summary>
		private ArrayList m_Banners = new ArrayList();
		private UICenterOnChild m_CenterOnChild;
		private cPrefabControllerHomeUIGacha m_UIGacha;
		private cMbUIInOutAnimationTween m_WeaponStatusAnim;
		/// <summary>
		/// The four slots are found as SummonButton01..SummonButton04. In SetBet a button's
		/// ButtonID selects the slot directly, so it must be 0-3.
		/// </summary>
		private cMbPrefabControllerHomeUIGachaSummonButton[] m_SummonButton = new cMbPrefabControllerHomeUIGachaSummonButton[4];
		private cPrefabControllerCommonUIHexIcon m_UICommandIcon;

		/// <summary>
		/// Last banner reported by OnCenter. The page-change sound plays only when a different
		/// banner becomes centered.
		/// </summary>
		private GameObject m_LastCenterBannerObject;
		/// <summary>
		/// Shown only while some summon button bets paid gems. Update keeps the label's number
		/// current.
		/// </summary>
		private GameObject m_PaidGemValueObject;
		private UILabel m_LabelPaidGemValue;

		/// <summary>
		/// OnCenter sets this; checkButton reports BannerSelect once and then clears it.
		/// </summary>
		private bool m_SelectBanner;
		/// <summary>
		/// True while a CenterOn issued by code is pending. While it is set, SetRecenter skips
		/// Recenter so the spring move is not cut short, and the hold cases in checkButton do not
		/// start auto-scrolling.
		/// </summary>
		private bool m_SkipCenterOn;
		/// <summary>
		/// While true, each checkArrow call moves the center one banner to the right.
		/// </summary>
		private bool m_HoldArrowRight;
		private bool m_HoldArrowLeft;
		/// <summary>
		/// Blocks only the BannerSelect phase. OnCenter still updates the mode index while this is
		/// set.
		/// </summary>
		private bool m_DesableBannerSelect;

		/// <summary>
		/// True before the first OnCenter and again after each SetBanner. While it is true,
		/// SetRecenter leaves m_SkipCenterOn set.
		/// </summary>
		private bool m_InitCenterOn = true;
		/// <summary>
		/// Keeps centering events from playing the page-change sound while banners are being built.
		/// SetBanner clears it.
		/// </summary>
		private bool m_NoCenterBannerSe = true;

		/// <summary>
		/// Number of banners. Arrow targets are clamped to 0..count-1, and SetBet uses it to decide
		/// whether the right arrow shows.
		/// </summary>
		private int m_GachaCount;
		/// <summary>
		/// Starts at -1 so the first Update normally differs from the player's gem count and writes
		/// the label.
		/// </summary>
		private int m_LastPaidGem = -1;

		private UIGrid m_PointGrid;
		private UIGrid m_ButtonGrid;
		private GameObject m_PointObject;

		//====================================================================================================
		/**
		 * ctor
		 */
		public cPrefabControllerHomeUIGachaFront( aSceneController parentScene, cPrefabControllerHomeUIGacha ui ) : base( parentScene )
		{
			// Kept so OnCenter can push the centered banner's index to the owner.
			this.m_UIGacha = ui;
		}


		/// <summary>
		/// 武器のパラメータを表示数以上に切り替えする必要があるか
		/// </summary>
		public bool IsSwitchWeaponStatus
		{
			get{
				if( this.m_WeaponParamList == null ){ return false;}
				// Example: 5 stats gives true and a second page of one; exactly 4 gives false.
				return this.m_WeaponParamList.Count > cPrefabControllerHomeUIGachaFront.c_WeaponParamMax;
			}
		}

		/// <summary>
		/// バナーが選択できないときにtrueに
		/// </summary>
		public bool DesableBannerSelect
		{
			set{ this.m_DesableBannerSelect = value;}
			get{ return this.m_DesableBannerSelect;}
		}

		/// <summary>
		/// ボタンが押されたときに対応するSummonButtonを返す
		/// </summary>
		public cMbPrefabControllerHomeUIGachaSummonButton SelectSummonButton
		{
			// checkButton clears this at the start of each summon check and sets it to the pressed
			// button when it returns Summon.
			get;
			private set;
		}


		//====================================================================================================
		/**
		 * 作成関数
		 */
		public IEnumerator Create( List<cGachaOperationData.cGachaListData> list )
		{
			List<cGachaOperationData.cGachaListData> _list = list;

			// Centering caused by the new layout must not play the page-change sound.
			this.m_NoCenterBannerSe = true;

			this.m_Banners.Clear();

			yield return null;

			this.m_GachaCount = list.Count;

			cResourceManager _rm = this.ParentScene.ResourceManager;
			cAssetBundle _front = _rm.Load( "UI/Home/UIGachaFront" );
			// Polls the load once per frame until the bundle is ready.
			while( _front.IsLoading){ yield return null;}
			// The front prefab is instantiated with this controller as owner before the bundle is
			// released, so m_Obj is expected to be filled before setScrollView uses it below.
			_rm.InstantiatePrefabUI( _front.Object, this, eLayer.UI, string.Empty );
			_front.Unload( false );

			cAssetBundle _ab = _rm.Load( "UI/Home/UIGachaBannerItem" );
			while( _ab.IsLoading){ yield return null;}

			// Each banner receives its position in the list. The objects are later identified by
			// parsing their names as this index.
			int _idx = 0;
			ArrayList _corList = new ArrayList();
			foreach( cGachaOperationData.cGachaListData _para in _list )
			{
				cPrefabControllerHomeUIGachaBannerItem _banner = new cPrefabControllerHomeUIGachaBannerItem( this.ParentScene );

				// Creation coroutines are pooled instead of awaited one by one, so all banners
				// load together.
				cCoroutine.Pool( _banner.Create( _para.Banner, _ab, _idx ), _corList );

				_idx++;
				this.m_Banners.Add(_banner);
			}
			// Steps the pooled coroutines once per frame until Run reports none remain.
			while( cCoroutine.Run( _corList, 50 ) ){ yield return null;}


			// バナーアイテムNEW表示数の反映
			for( int i=0; i<this.m_Banners.Count; i++ )
			{
				cPrefabControllerHomeUIGachaBannerItem _item = (cPrefabControllerHomeUIGachaBannerItem)this.m_Banners[i];

				// Applies the NEW badge using the same index into list. A banner without a
				// cMbGachaBanner component is left unchanged.
				cMbGachaBanner _mbObj = _item.Object.GetComponent<cMbGachaBanner>();
				if( _mbObj != null )
				{
					_mbObj.SetNewEnable( list[i].IsNew );
				}
			}


			_ab.Unload( false );

			// Total is static, so every banner item sees the same count. It is set before the
			// banners attach to the scroll view.
			cPrefabControllerHomeUIGachaBannerItem.Total = this.m_Banners.Count;
			foreach( cPrefabControllerHomeUIGachaBannerItem _banner in this.m_Banners )
			{
				// Attaches each banner to the scroll view and grid that Awake resolved.
				_banner.setScrollView( this.m_Obj[(int)eObj.BannerView], this.m_Obj[(int)eObj.BannerGrid], null );
			}

			// 終了時間反映
			for( int i=0; i<this.m_Banners.Count; i++ )
			{
				cPrefabControllerHomeUIGachaBannerItem _item = (cPrefabControllerHomeUIGachaBannerItem)this.m_Banners[i];
				
				// The end time comes from the list entry with the same index.
				_item.EndTime = list[i].End;
			}

			// Matches the number of page dots to the new banner count.
			this.UpdatePointGrid(this.m_GachaCount);

			yield break;
		}

		/// <summary>
		/// アイテム位置更新のみ反映
		/// </summary>
		public IEnumerator Recreate( List<cGachaOperationData.cGachaListData> list )
		{
			this.m_NoCenterBannerSe = true;

			// Empties the grid's child list and repositions it before the old banners are
			// destroyed, so the grid holds no entries for them.
			UIGrid _grid = this.m_Obj[(int)eObj.BannerGrid].GetComponent<UIGrid>();
			if (_grid != null)
			{
				_grid.GetChildList().Clear();
				_grid.Reposition();
			}

			// The old banners are destroyed before new ones are built. Only the banner asset
			// bundle is loaded again; the front prefab is kept.
			foreach( cPrefabControllerHomeUIGachaBannerItem _banner in this.m_Banners )
			{
				_banner.Destroy(true);
			}
			this.m_Banners.Clear();

			yield return null;

			// Refreshed before the rebuild so the clamping and arrow logic follow the new list
			// length.
			this.m_GachaCount = list.Count;

			cResourceManager _rm = this.ParentScene.ResourceManager;
			cAssetBundle _ab = _rm.Load( "UI/Home/UIGachaBannerItem" );
			while( _ab.IsLoading){ yield return null;}

			int _idx = 0;
			ArrayList _corList = new ArrayList();
			foreach( cGachaOperationData.cGachaListData _para in list )
			{
				cPrefabControllerHomeUIGachaBannerItem _banner = new cPrefabControllerHomeUIGachaBannerItem( this.ParentScene );

				cCoroutine.Pool( _banner.Create( _para.Banner, _ab, _idx ), _corList, false );

				_idx++;
				this.m_Banners.Add(_banner);
			}
			// Same pooled run as in Create: all new banners finish creating before NEW badges,
			// scroll view and end times are applied.
			while( cCoroutine.Run( _corList, 50 ) ){ yield return null;}


			// バナーアイテムNEW表示数の反映
			for( int i=0; i<this.m_Banners.Count; i++ )
			{
				cPrefabControllerHomeUIGachaBannerItem _item = (cPrefabControllerHomeUIGachaBannerItem)this.m_Banners[i];

				cMbGachaBanner _mbObj = _item.Object.GetComponent<cMbGachaBanner>();
				if( _mbObj != null )
				{
					_mbObj.SetNewEnable( list[i].IsNew );
				}
			}


			_ab.Unload( false );

			cPrefabControllerHomeUIGachaBannerItem.Total = this.m_Banners.Count;
			foreach( cPrefabControllerHomeUIGachaBannerItem _banner in this.m_Banners )
			{
				_banner.setScrollView( this.m_Obj[(int)eObj.BannerView], this.m_Obj[(int)eObj.BannerGrid], null );
			}

			// 終了時間反映
			for( int i=0; i<this.m_Banners.Count; i++ )
			{
				cPrefabControllerHomeUIGachaBannerItem _item = (cPrefabControllerHomeUIGachaBannerItem)this.m_Banners[i];
				
				_item.EndTime = list[i].End;
			}

			this.UpdatePointGrid(this.m_GachaCount);

			yield break;
		}


		//====================================================================================================
		/**
		 * MonoBehaviour Awake 相当の処理
		 */
		public override void Awake()
		{
			// The indexer on the prefab root maps object names to scene objects.
			cMbUIControlIndexer _indexer = this.Object.GetComponent< cMbUIControlIndexer >();

			// Starts at 1 because slot 0 (None) has no name.
			for( int i=1; i < (int)eObj.Max; i++ )
			{
				this.m_Obj[i] = _indexer.getGameObject( this.m_tblname[i] );
			}

			this.m_CenterOnChild = this.m_Obj[(int)eObj.BannerCenter].GetComponent<UICenterOnChild>();
			// Every time the scroll view settles on a child, that child is passed to OnCenter.
			this.m_CenterOnChild.onCenter = this.OnCenter;

			// 初期値非表示
			CSTransform.SetSafeActive(this.m_Obj[(int)eObj.CmSamuraiFront], false );
			// The samurai layout, weapon layout and detail area start hidden until SetCommand or
			// SetWeapon shows one of them.
			CSTransform.SetSafeActive(this.m_Obj[(int)eObj.CmSamuraiFront2], false );
			CSTransform.SetSafeActive(this.m_Obj[(int)eObj.DetailBase], false );

			// アニメーション用
			this.m_WeaponStatusAnim = this.Object.GetComponent<cMbUIInOutAnimationTween>();

			// ポイントグリッド
			this.m_PointGrid = _indexer.getComponent<UIGrid>("PointGrid");
			// ボタングリッド
			this.m_ButtonGrid = _indexer.getComponent<UIGrid>("ButtonGrid");
			// ポイントオブジェクト
			this.m_PointObject = _indexer.getGameObject("Point");

			this.m_PaidGemValueObject = _indexer.getGameObject("PaidGemValueObject");
			this.m_LabelPaidGemValue = _indexer.getComponent<UILabel>("PaidGemValue");

			for( int i=0; i<this.m_SummonButton.Length; ++i )
			{
				// The D2 format zero-pads, so i=0 looks up "SummonButton01" and i=3 looks up
				// "SummonButton04".
				this.m_SummonButton[i] = _indexer.getComponent<cMbPrefabControllerHomeUIGachaSummonButton>( string.Format( "SummonButton{0:D2}", i+1 ) );
			}

			this.ShowInit();
		}

		/**
		 * MonoBehaviour Start 相当の処理
		 */
		public override void Start()
		{
			this.InitializeEnd();
		}

		//====================================================================================================
		/**
		 * 更新関数
		 */
		public override void Update()
		{
			// Nothing refreshes before initialization finishes or while the controller reports it
			// is playing.
			if( !this.IsInitialize ){ return;}
			if( this.IsPlaying ){ return;}


			cPlayer _player = GameManager.ParamManager.Player;
			// The label is written only when the gem count changes. If the label is missing,
			// m_LastPaidGem is not updated, so the check repeats every frame.
			if( this.m_LastPaidGem != _player.PaidGem )
			{
				if( this.m_LabelPaidGemValue != null )
				{
					this.m_LastPaidGem = _player.PaidGem;
					this.m_LabelPaidGemValue.text = _player.PaidGem + "";
				}
			}
		}

		//====================================================================================================
		/**
		 * ボタンチェック
		 */
		public cPrefabControllerHomeUIGacha.ePhase checkButton( cPrefabControllerHomeUIGacha.ePhase phase, int index )
		{
			// 初回はCenterがついてないのでちゃんとチェック
			foreach (cPrefabControllerHomeUIGachaBannerItem _banner in this.m_Banners)
			{
				// A tapped banner is centered before any other check. Example: releasing the
				// banner named "3" centers m_Banners[3]. Every banner is checked, so a later
				// released banner overrides an earlier one.
				if(_banner.ReleaseBtn)
				{
					int _index = int.Parse( _banner.Object.name );
					this.m_CenterOnChild.CenterOn(((cPrefabControllerHomeUIGachaBannerItem)this.m_Banners[_index]).Object.transform);
					this.m_SkipCenterOn = true;
				}
			}
			
			// A phase the owner already set is passed through unchanged, after the banner-tap
			// handling.
			if ( phase != cPrefabControllerHomeUIGacha.ePhase.None)
			{
				return phase;
			}


			eObj _pointDown  = eObj.None;
			eObj _pointHold  = eObj.None;
			
			// 押下状態のボタンを検索
			for( eObj _obj = eObj.None; _obj < eObj.Max; _obj++ )
			{
				cMbUIControlButton _btn = this.GetButton( _obj );
				if( _btn == null ){ continue;}
				if( !_btn.isActiveAndEnabled ){ continue;}
				
				if(_btn.State == eBtnState.Release)
				{
					_pointDown = _obj;
					break;
				}
				if( (_btn.State == eBtnState.Hold) || (_btn.State == eBtnState.HoldOn) )
				{
					_pointHold = _obj;
					break;
				}
			}

			switch( _pointDown )
			{
				// ボタン詳細
				case eObj.BtnDetail:
					return cPrefabControllerHomeUIGacha.ePhase.Detail;

				case eObj.BtnRight:
				{
					if (this.m_GachaCount > 0)
					{
						//-----バナー切り替え
						int _rightIndex = index + 1;
						// Example with 5 banners and index 4: the target 5 is clamped to 4, so the
						// current banner is simply centered again.
						if (_rightIndex >= this.m_GachaCount) { _rightIndex = this.m_GachaCount - 1; }
						this.m_CenterOnChild.CenterOn(((cPrefabControllerHomeUIGachaBannerItem)this.m_Banners[_rightIndex]).Object.transform);
						this.m_SkipCenterOn = true;
					}

					// A completed tap ends any hold-driven scrolling in that direction.
					this.m_HoldArrowRight = false;
					break;
				}

				case eObj.BtnLeft:
				{
					if (this.m_GachaCount > 0)
					{
						//-----バナー切り替え
						int _leftIndex = index - 1;
						if (_leftIndex < 0) { _leftIndex = 0; }
						this.m_CenterOnChild.CenterOn(((cPrefabControllerHomeUIGachaBannerItem)this.m_Banners[_leftIndex]).Object.transform);
						this.m_SkipCenterOn = true;
					}

					this.m_HoldArrowLeft = false;
					break;
				}

				case eObj.Return:
					// During the first tutorial the Return button does nothing, and control
					// continues to the hold and summon checks.
					if(GameManager.ParamManager.TutorialTable.IsPlayingFirstTutorial == false)
					{
						return cPrefabControllerHomeUIGacha.ePhase.Exit;
					}
					break;

				// This also covers None, when no listed button was released. If BackButton is
				// true, the screen exits unless the first tutorial is playing.
				default:
					if(( GameManager.ParamManager.TutorialTable.IsPlayingFirstTutorial == false ) && BackButton)
					{
						return cPrefabControllerHomeUIGacha.ePhase.Exit;
					}
					break;
			}

			switch( _pointHold )
			{
				case eObj.BtnRight:
				{
					// A hold starts auto-scrolling only when no centering by code is pending. Each
					// step therefore waits until SetRecenter clears m_SkipCenterOn.
					if (!this.m_SkipCenterOn)
					{
						this.m_HoldArrowRight = true;
					}
					break;
				}

				case eObj.BtnLeft:
				{
					if (!this.m_SkipCenterOn)
					{
						this.m_HoldArrowLeft = true;
					}
					break;
				}
			}

			// A banner change reported by OnCenter comes back as BannerSelect once, unless banner
			// selection is disabled.
			if( this.m_SelectBanner && (phase == cPrefabControllerHomeUIGacha.ePhase.None) && (!this.m_DesableBannerSelect) )
			{
				this.m_SelectBanner = false;
				return cPrefabControllerHomeUIGacha.ePhase.BannerSelect;
			}

			// 召喚ボタンチェック
			this.SelectSummonButton = null;
			// Slots are checked in order 01-04, and the first pressed one is returned.
			foreach( cMbPrefabControllerHomeUIGachaSummonButton summon in this.m_SummonButton )
			{
				if( summon.IsPress )
				{
					this.SelectSummonButton = summon;
					return cPrefabControllerHomeUIGacha.ePhase.Summon;
				}
			}

			return cPrefabControllerHomeUIGacha.ePhase.None;
		}

		/// <summary>
		/// Called with the current index. It drops a hold flag when its arrow is released or is no
		/// longer active and enabled, then steps the center while a flag is still set. If both
		/// flags are set, both CenterOn calls run and the left move comes last.
		/// </summary>
		public void checkArrow(int index)
		{
			if( this.GetButton( eObj.BtnRight ).State == eBtnState.Release )
			{
				this.m_HoldArrowRight = false;
			}
			
			if( !this.GetButton( eObj.BtnRight ).isActiveAndEnabled )
			{
				this.m_HoldArrowRight = false;
			}

			if( this.GetButton( eObj.BtnLeft ).State == eBtnState.Release )
			{
				this.m_HoldArrowLeft = false;
			}
			
			if( !this.GetButton( eObj.BtnLeft ).isActiveAndEnabled )
			{
				this.m_HoldArrowLeft = false;
			}
			
			if (this.m_HoldArrowRight && this.m_GachaCount > 0)
			{
				//-----バナー切り替え
				int _rightIndex = index + 1;
				// The same clamping as a tap. Holding at the last banner keeps centering that
				// banner.
				if (_rightIndex >= this.m_GachaCount) { _rightIndex = this.m_GachaCount - 1; }
				this.m_CenterOnChild.CenterOn(((cPrefabControllerHomeUIGachaBannerItem)this.m_Banners[_rightIndex]).Object.transform);
				this.m_SkipCenterOn = true;
			}

			if (this.m_HoldArrowLeft && this.m_GachaCount > 0)
			{
				//-----バナー切り替え
				int _leftIndex = index - 1;
				if (_leftIndex < 0) { _leftIndex = 0; }
				this.m_CenterOnChild.CenterOn(((cPrefabControllerHomeUIGachaBannerItem)this.m_Banners[_leftIndex]).Object.transform);
				this.m_SkipCenterOn = true;
			}
		}

		public void OnCenter(GameObject obj)
		{
			// Null objects and null transforms are ignored.
			if (obj == null) return;
			if (obj.transform == null) return;

			// バナーの移動のSE
			if( !this.m_NoCenterBannerSe && this.m_LastCenterBannerObject != obj )
			{
				cSoundManager.GetInstance().PlaySE( ePermanentlySE.se015_PageChange, false );
			}
			this.m_LastCenterBannerObject = obj;

			string str = obj.transform.name;
			// The object name must parse as an integer banner index; a non-numeric name makes
			// int.Parse throw. Example: the object "2" sets mode index 2.
			this.m_UIGacha.SetModeIndex(int.Parse(str));
			if (this.m_GachaCount > 0)
			{
				this.m_SelectBanner = true;
			}

			// After the first centering, SetRecenter may clear m_SkipCenterOn.
			this.m_InitCenterOn = false;
		}

		/// <summary>
		/// Snaps the scroll view back to its nearest child unless a move started by code is still
		/// pending. The pending flag is cleared only once OnCenter has run after the last
		/// SetBanner.
		/// </summary>
		public void SetRecenter()
		{
			if( !this.m_SkipCenterOn)
			{
				this.m_CenterOnChild.Recenter();
			}
			if( !this.m_InitCenterOn ) { this.m_SkipCenterOn = false; }
		}

		//=================================================================================================
		/**
		 * ヘルパー関数
		 */
		private T Component< T>( eObj obj) where T : MonoBehaviour
		{
			// Returns null for None and for slots Awake could not resolve; GetButton, GetSprite
			// and GetLabel all share this behavior.
			if( obj == eObj.None) return null;
			if( this.m_Obj[(int)obj] == null) return null;
			T component = this.m_Obj[(int)obj].GetComponent<T>();
			return component;
		}

		public cMbUIControlButton GetButton( eObj obj) { return this.Component<cMbUIControlButton>( obj);}
		public UISprite GetSprite( eObj obj){ return this.Component<UISprite>( obj);}
		public UILabel GetLabel( eObj obj){ return this.Component<UILabel>( obj);}

		//=================================================================================================
		/**
		 * 表示関数
		 */
		public void ReleaseBanner()
		{
			// Destroys every banner item and empties the list. m_GachaCount and the page dots are
			// left unchanged.
			foreach (cPrefabControllerHomeUIGachaBannerItem key in this.m_Banners)
			{
				key.Destroy(true);
			}
			this.m_Banners.Clear();
		}

		public void ShowBanner()
		{
			foreach (cPrefabControllerHomeUIGachaBannerItem key in this.m_Banners)
			{
				key.Show();
			}
		}

		/// <summary>
		/// バナーアイテム位置をセット
		/// </summary>
		public void SetBanner(int index, bool quick = false)
		{
			// No banners means nothing to center, and the flags are left untouched.
			if (this.m_Banners.Count <= 0)
			{
				return;
			}

			// Out-of-range indexes fall back to the first banner. For example, -1 or Count both
			// center banner 0.
			if ((index < 0) || (index >= this.m_Banners.Count))
			{
				index = 0;
			}

			if (quick)
			{
				// The current value is saved so the forced jump changes springStrength only for
				// this one CenterOn call.
				float springStrength = m_CenterOnChild.springStrength;
				
				// 引数trueでスムーズでない移動を行うため強制的に値を変更
				m_CenterOnChild.springStrength = 10000;
				m_CenterOnChild.CenterOn(((cPrefabControllerHomeUIGachaBannerItem)this.m_Banners[index]).Object.transform);
				m_CenterOnChild.springStrength = springStrength;
			}
			else
			{
				m_CenterOnChild.CenterOn(((cPrefabControllerHomeUIGachaBannerItem)this.m_Banners[index]).Object.transform);
			}
				
			// Marks the move as started by code and puts the centering flags back in their initial
			// state. It also turns on the page-change sound for later banner changes.
			this.m_SkipCenterOn = true;
			this.m_InitCenterOn = true;
			this.m_NoCenterBannerSe = false;
		}

		/// <summary>
		/// バナーのロード中かチェック
		/// </summary>
		public bool CheckBannerLoading()
		{
			// Returns true while any banner item still reports loading; an empty list gives false.
			foreach( cPrefabControllerHomeUIGachaBannerItem banner in this.m_Banners )
			{
				if( banner.IsLoading ){ return true;}
			}

			return false;
		}


		/// <summary>
		///  サムライ・武器の「見る」ボタンの表示
		/// </summary>
		public void SetDetailButton( eBtnInputMode mode)
		{
			// Mode and visibility change together. Any mode other than Enable also hides the
			// button.
			this.GetButton(eObj.BtnDetail).Mode = mode;
			CSTransform.SetSafeActive(this.m_Obj[(int)eObj.BtnDetail], mode == eBtnInputMode.Enable);
		}


		/// <summary>
		/// 召喚チケットの数を取得する
		/// </summary>
		private int GetTicketCount( eGachaTicket ticket )
		{
			// A ticket the player does not own counts as 0.
			cItem item = GameManager.ParamManager.Player.ItemList.find( ticket );
			if( item != null )
			{
				return item.Count;
			}

			return 0;
		}

		/// <summary>
		/// 召喚ボタンを設定する
		/// </summary>
		/// <param name="param"> ガチャのボタン情報 </param>
		public void SetBet( cGachaParam param, int index )
		{
			// The gem total stays hidden unless the loop below finds a button that bets paid gems.
			CSTransform.SetSafeActive( this.m_PaidGemValueObject, false );
			this.m_LabelPaidGemValue.text = GameManager.ParamManager.Player.PaidGem + "";

			foreach( cMbPrefabControllerHomeUIGachaSummonButton button in this.m_SummonButton )
			{
				// All slots are hidden first, so slots not listed in param.Buttons stay hidden.
				button.SetSafeActive( false );
			}

			foreach( cGachaButtonParam button in param.Buttons )
			{
				// ButtonID picks the slot by position, so two buttons with the same ID write to
				// the same slot.
				cMbPrefabControllerHomeUIGachaSummonButton summon = this.m_SummonButton[button.ButtonID];
				summon.SetSafeActive( true );
				summon.Set( param.Id, button );

				// 有償ジェムを使うボタンがあれば所持数を表示する
				if( button.Bet == eGachaBet.PaidGem )
				{
					CSTransform.SetSafeActive( this.m_PaidGemValueObject, true );
				}
			}

			// Repositions the grid so the visible summon buttons are laid out again after slots
			// were shown or hidden.
			this.m_ButtonGrid.Reposition();


			// At the first banner the left arrow is disabled, hidden and Reset. Elsewhere it is
			// enabled and shown.
			if (index == 0)
			{
				this.GetButton(eObj.BtnLeft).Mode = eBtnInputMode.Disable;
				CSTransform.SetSafeActive(this.m_Obj[(int)eObj.BtnLeftObj], false);
				this.GetButton(eObj.BtnLeft).Reset();
			}
			else
			{
				this.GetButton(eObj.BtnLeft).Mode = eBtnInputMode.Enable;
				CSTransform.SetSafeActive(this.m_Obj[(int)eObj.BtnLeftObj], true);
			}

			// Example with 5 banners: index 4 disables the right arrow. With a single banner both
			// arrows are disabled.
			if (index == this.m_GachaCount -1)
			{
				this.GetButton(eObj.BtnRight).Mode = eBtnInputMode.Disable;
				CSTransform.SetSafeActive(this.m_Obj[(int)eObj.BtnRightObj], false);
				this.GetButton(eObj.BtnRight).Reset();
			}
			else
			{
				this.GetButton(eObj.BtnRight).Mode = eBtnInputMode.Enable;
				CSTransform.SetSafeActive(this.m_Obj[(int)eObj.BtnRightObj], true);
			}

			// Page dots: the dot whose position equals index uses sprite "page_control02" and the
			// others use "page_control01". Inactive dots are skipped but still count toward
			// position.
			List<Transform> childeList = this.m_PointGrid.GetChildList();

			// ポイント
			for (int i = 0; i < childeList.Count; ++i)
			{
				Transform child = childeList[i];
				if (!child.gameObject.activeSelf)
				{
					continue;
				}
				child.GetComponent<UISprite>().spriteName
					= i == index ? "page_control02" : "page_control01";
			}
		}


		/// <summary>
		/// サムライ・武器の詳細情報の更新、ガチャサムライを表示する
		/// </summary>
		public void SetCommand( eCommandAction action, cSamurai samurai, string Opt1Text, string Opt2Text, string Opt2Name, bool leaderskill)
		{
			// バナー情報を表示
			this.GetLabel(eObj.CmComTxt).text = Opt1Text;
			// The title key depends on leaderskill: a leader skill shows the leader-skill title
			// and anything else shows the samurai-skill title.
			this.GetLabel(eObj.SkillTitle).text = leaderskill == false ? Text.Get("HomeGachaSamuraiSkill") : Text.Get("HomeGachaLeaderSkill");
			this.GetLabel(eObj.CmSkillTxt).text = Opt2Text;
			this.GetLabel(eObj.CmSkillName).text = Opt2Name;

			// The command icon is shown only when an action is given; eCommandAction.None hides
			// it.
			if (action != eCommandAction.None)
			{
				cCommandActionData actionData = ParamManager.getCommandActionData(action);

				int iconID = actionData.ExtraIcon;
				if (iconID == 0)
				{
					iconID = (int) actionData.Icon;
				}

				this.m_UICommandIcon.setIconData(actionData, samurai, false, true);
				this.m_UICommandIcon.SetDepth( 100 );

				CSTransform.SetSafeActive(this.m_Obj[(int)eObj.CmComIcon], true);
			}
			else
			{
				CSTransform.SetSafeActive(this.m_Obj[(int)eObj.CmComIcon], false);
			}

			// バナー詳細情報を表示
			CSTransform.SetSafeActive(this.m_Obj[(int)eObj.CmSamuraiFront], true);
			CSTransform.SetSafeActive(this.m_Obj[(int)eObj.CmSamuraiFront2], false);
			CSTransform.SetSafeActive(this.m_Obj[(int)eObj.DetailBase], true);
		}

		/// <summary>
		/// 武器情報＆バナー詳細の表示
		/// </summary>
		public void SetWeapon( cWeaponData dat )
		{
			// A null weapon still switches to the weapon layout. Both stat grids are then hidden,
			// and m_WeaponParamList keeps its previous contents.
			if(dat != null)
			{
				this.GetLabel(eObj.WpnAttack).text = "" + dat.Atk;
				// The weapon's effect value is formatted into the key used to look up the effect
				// name.
				this.GetLabel(eObj.WpnEffTitle).text = Text.Get(string.Format("CommonWeaponEffect{0:G}", dat.Effect));
				this.GetSprite(eObj.WpnEffIcon).spriteName = cPrefabControllerCommonSamuraiThumb.getWeaponEffect(dat.Effect);
			}
			
			CSTransform.SetSafeActive(this.m_Obj[(int)eObj.CmSamuraiFront], false);
			CSTransform.SetSafeActive(this.m_Obj[(int)eObj.CmSamuraiFront2], true);
			CSTransform.SetSafeActive(this.m_Obj[(int)eObj.DetailBase], true);
			
			if(dat == null)
			{
				CSTransform.SetSafeActive(this.m_Obj[(int)eObj.WpnParamGrid1], false);
				CSTransform.SetSafeActive(this.m_Obj[(int)eObj.WpnParamGrid2], false);
				return;
			}

			// A new list is built for every weapon, so stats from the last weapon never carry
			// over.
			this.m_WeaponParamList = new List<cPrefabControllerHomeUIGachaFront.cWeaponParam>();
			this.SetWeaponParamList(this.m_WeaponParamList, dat);

			this.ShowGachaWeaponParamList();
		}


		/// <summary>
		/// 武器のパラメータを表示する
		/// </summary>
		public void ShowGachaWeaponParamList( bool isSwitch = false )
		{
			List<cWeaponParam> list = new List<cWeaponParam>();
			GameObject[] objList;

			// 切り替え
			if(isSwitch)
			{
				int _range = this.m_WeaponParamList.Count - (cPrefabControllerHomeUIGachaFront.c_WeaponParamMax);
				// Switch page starts at index c_WeaponParamMax, right after the last parameter of
				// the first page. Example: 7 parameters give a range of 3 starting at index 4,
				// shown as indices 4, 5, 6. With 4 or fewer parameters the range is 0 or
				// negative, and a negative count makes GetRange throw, so callers check
				// IsSwitchWeaponStatus first.
				list = this.m_WeaponParamList.GetRange(cPrefabControllerHomeUIGachaFront.c_WeaponParamMax, _range);
				objList = new GameObject[]{
					this.m_Obj[(int)cPrefabControllerHomeUIGachaFront.eObj.WpnParam5],
					this.m_Obj[(int)cPrefabControllerHomeUIGachaFront.eObj.WpnParam6],
					this.m_Obj[(int)cPrefabControllerHomeUIGachaFront.eObj.WpnParam7],
					this.m_Obj[(int)cPrefabControllerHomeUIGachaFront.eObj.WpnParam8],
                };
			}
			// 通常
			else
			{
				// First page: at most four stats. Example: with 2 stats the range is 2, and
				// ShowWeaponParamList hides WpnParam3 and WpnParam4.
				int _range = System.Math.Min( this.m_WeaponParamList.Count, cPrefabControllerHomeUIGachaFront.c_WeaponParamMax);
				list = this.m_WeaponParamList.GetRange(0, _range);
				objList = new GameObject[]{
					this.m_Obj[(int)cPrefabControllerHomeUIGachaFront.eObj.WpnParam1],
					this.m_Obj[(int)cPrefabControllerHomeUIGachaFront.eObj.WpnParam2],
					this.m_Obj[(int)cPrefabControllerHomeUIGachaFront.eObj.WpnParam3],
					this.m_Obj[(int)cPrefabControllerHomeUIGachaFront.eObj.WpnParam4],
                };
			}

			// With no stats to show, every slot in the chosen page is hidden and no animation
			// plays.
			if(objList == null || list.Count <= 0)
			{
				this.HideWeaponParam(0, objList);
				return;
			}
			
			this.ShowWeaponParamList(list, objList);

			// The animation starts in its own coroutine, so this method returns without waiting
			// for it to finish.
			if(isSwitch)
			{
				cGameManager.StartCoroutine(this.InOutAnim(cPrefabControllerHomeUIGachaFront.TWEENGROUP_SWITCH));
			}
			else
			{
				cGameManager.StartCoroutine(this.InOutAnim(501));
			}

		}


		/// <summary>
		/// 武器パラメータリストの作成
		/// </summary>
		private void SetWeaponParamList(List<cWeaponParam> paramList, cWeaponData data)
		{
			// Zero-valued stats are skipped. The call order below decides which stats land on the
			// first page.
			Action<int, string, bool> SetParam = (target, name, isCrt) =>
			{
				if(target == 0) return;
				cWeaponParam p = new cWeaponParam(target ,name, isCrt);
				paramList.Add(p);
			};

			// Example: if only Def, Agi and Sp_Atk are non-zero, the first page lists them in that
			// order and there is no second page.
			SetParam(data.Def	, "CommonDefTitle",		false);
			SetParam(data.MAtk	, "CommonMAtkTitle",	false);
			SetParam(data.MDef	, "CommonMDefTitle",	false);
			SetParam(data.Agi	, "CommonAgiTitle",		false);
			SetParam(data.Luck	, "CommonLuckTitle",	false);
			SetParam(data.Faith	, "CommonFaithTitle",	false);
			SetParam(data.Care	, "CommonCareTitle",	false);
			// Entries flagged as crt reuse the ordinary title keys. ShowWeaponParamList marks them
			// with the Label_crt object and divides their value.
			SetParam(data.Sp_Atk , "CommonAtkTitle", 	true);
			SetParam(data.Sp_Def , "CommonDefTitle",	true);
			SetParam(data.Sp_MAtk, "CommonMAtkTitle", 	true);
			SetParam(data.Sp_MDef, "CommonMDefTitle",	true);
		}

		/// <summary>
		/// 武器ステータスの表示
		/// </summary>
		private void ShowWeaponParamList(List<cWeaponParam> paramList, GameObject[] objList)
		{
			int cnt = 0;
			foreach(cWeaponParam p in paramList)
			{
				// Stats beyond the number of slots in this page are not shown.
				if(cnt >= objList.Length) break;
				GameObject obj = objList[cnt];

				CSTransform.SetSafeActive(obj, true);
				// Each slot must contain Label_name and Label_value, with Label_crt under
				// Label_name.
				GameObject objName = obj.transform.FindChild("Label_name").gameObject;
				GameObject objParam = obj.transform.FindChild("Label_value").gameObject;
				GameObject objCrt = objName.transform.FindChild("Label_crt").gameObject;

				UILabel labelName = objName.GetComponent<UILabel>();
				UILabel labelParam = objParam.GetComponent<UILabel>();

				labelName.text = Text.Get(p.Name);
				int param = p.Param;
				// Integer division truncates: a crt value of 125 shows as 12.
				if(p.IsCrt) param = param / 10;
				labelParam.text = string.Format("{0}", param);
				CSTransform.SetSafeActive(objCrt, p.IsCrt);

				cnt ++;
			}

			// その他一致しなかったものを非表示に
			this.HideWeaponParam(cnt, objList);
		}

		/// <summary>
		/// 武器ステータスの非表示
		/// </summary>
		private void HideWeaponParam(int index, GameObject[] objList)
		{
			// Hides the slots from index to the end of objList; index 0 hides the whole page.
			for(int i = index; i < objList.Length; i ++)
			{
				CSTransform.SetSafeActive(objList[i], false);
			}
		}

		/// <summary>
		/// 説明エリアを非表示にする
		/// </summary>
		public void SetSimpleInfo()
		{
			// Hides both detail layouts and the detail area, with no change to the labels' text.
			CSTransform.SetSafeActive(this.m_Obj[(int)eObj.CmSamuraiFront], false );
			CSTransform.SetSafeActive(this.m_Obj[(int)eObj.CmSamuraiFront2], false );
			CSTransform.SetSafeActive(this.m_Obj[(int)eObj.DetailBase], false );
		}

		/// <summary>
		/// ガチャ開催していない場合は矢印表示を非表示に
		/// </summary>
		public void SetNoItem()
		{
			// Used when no gacha is running. It also hides both arrows, the detail button and
			// every summon slot.
			this.SetSimpleInfo();

			CSTransform.SetSafeActive( this.m_Obj[(int)eObj.BtnLeftObj], false );
			CSTransform.SetSafeActive( this.m_Obj[(int)eObj.BtnRightObj], false );
			CSTransform.SetSafeActive( this.m_Obj[(int)eObj.BtnDetail], false );

			foreach( cMbPrefabControllerHomeUIGachaSummonButton summon in this.m_SummonButton )
			{
				summon.SetSafeActive( false );
			}
		}

		/// <summary>
		///  効果テキストをクリア
		/// </summary>
		public void ClearCMText()
		{
			// Clears the text of the command-type, skill-name and skill-description labels.
			this.GetLabel(eObj.CmComTxt).text = null;
			this.GetLabel(eObj.CmSkillName).text = null;
			this.GetLabel(eObj.CmSkillTxt).text = null;
		}

		/// <summary>
		/// アニメーション再生
		/// </summary>
		public IEnumerator InOutAnim(int tweenGroup)
		{
			// Starts the tween group, then yields once per frame until the component stops
			// playing.
			this.m_WeaponStatusAnim.Play(tweenGroup, null);

			while (this.m_WeaponStatusAnim.IsPlaying)
			{
				yield return null;
			}
		}

		/// <summary>
		/// 戻るボタンを無効にする
		/// </summary>
		public void DesableExitButton()
		{
			// Only the input mode changes; the Return button stays visible.
			this.GetButton(eObj.Return).Mode = eBtnInputMode.Disable;
		}

		/// <summary>
		/// ポインタグリッドの更新
		/// </summary>
		private void UpdatePointGrid(int count)
		{
			int i = 0;
			// Only missing dots are cloned, and extra dots are never destroyed. Example: 3
			// existing children and count 5 give two new clones.
			for (i = this.m_PointGrid.transform.childCount; i < count; ++i)
			{
				GameObject go = UnityEngine.Object.Instantiate<GameObject>(m_PointObject);
				this.m_PointGrid.AddChild(go.transform);
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
			}

			// Collects every Transform under the grid, including inactive ones, except the grid
			// itself. The first count stay active and the rest are hidden. Example: 5 dots with
			// count 3 hide the last two.
			Transform[] childes = this.m_PointGrid.transform.GetComponentsInChildren<Transform>(true)
				.Where((Transform c) => this.m_PointGrid.gameObject != c.gameObject).ToArray<Transform>();
			for (i = 0; i < childes.Length; ++i)
			{
				CSTransform.SetSafeActive(childes[i].gameObject, i < count);
			}
			// Repositions the grid so the active dots are laid out again after the visibility
			// changes.
			this.m_PointGrid.Reposition();
		}

		/// <summary>
		/// 武器ステータスパラメータ　クラス
		/// </summary>
		private class cWeaponParam
		{
			private int 	m_Param;	// ステータスの値
			private string	m_Name;		// ステータスの名称
			private bool	m_IsCrt;	// クリ IsCrtがtrueのとき、値を10で除算して表示する

			/// <summary>
			/// The values are fixed at construction and only exposed through read-only properties.
			/// </summary>
			public cWeaponParam(int param, string name, bool isCrt)
			{
				this.m_Param = param;
				this.m_Name = name;
				this.m_IsCrt = isCrt;
			}

			public int Param
			{
				get
				{
					return this.m_Param;
				}
			}

			public string Name
			{
				get
				{
					return this.m_Name;
				}
			}

			public bool IsCrt
			{
				get
				{
					return this.m_IsCrt;
				}
			}
		}
	}
}
