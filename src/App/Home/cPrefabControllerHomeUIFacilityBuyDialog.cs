/*
 * Runs a purchase dialog for one facility market slot. Create loads an item thumbnail prefab and
 * then the dialog prefab, and nests the thumbnail under the dialog's Thumbnail node. SetGoods
 * needs Create to have run; it fills in the name, price, balance and description for a slot and
 * picks money or gems as the currency. Update records Buy, Close and Shop presses, which callers
 * read through the Press properties and clear with ResetButton. PlaySeSettlement and ReleaseIcon
 * depend on the currency and atlas left by the latest SetGoods.
 */
using System;
using System.Collections;

using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
  public class cPrefabControllerHomeUIFacilityBuyDialog : aPrefabController
  {
    private cPrefabControllerCommonItemThumb m_UIThumb = null;
    private cMbUIControlButton m_BuyButton = null;
    private bool m_PressBuy = false;
    private GameObject m_BuyButtonObj = null;
    private cMbUIControlButton m_CloseButton = null;
    private bool m_PressClose = false;
    private cMbUIControlButton m_ShopButton = null;
    private bool m_PressShop = false;
    private GameObject m_ShopButtonObj = null;
    private UILabel m_Caution = null;
    /// <summary>
    /// Set per slot by SetGoods and also used to choose the settlement sound.
    /// </summary>
    private bool m_IsGemCost = false;

    private cMbUIControlIndexer m_Indexer;
    private cFacilityMarket m_Market;

    #region 公開
    public cPrefabControllerHomeUIFacilityBuyDialog( aSceneController parentScene )
      : base( parentScene )
    {
    }

    /// <summary>
    /// 購入.
    /// </summary>
    public bool PressBuy
    {
      get { return m_PressBuy; }
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    public bool PressClose
    {
      // The back button also counts as Close.
      get { return m_PressClose || BackButton; }
    }

    /// <summary>
    /// ショップボタン.
    /// </summary>
    public bool PressShop
    {
      get { return m_PressShop; }
    }

    /// <summary>
    /// ボタン押下状態のリセット.
    /// </summary>
    public void ResetButton()
    {
      // Update stops refreshing these flags while the dialog is initializing or animating, so
      // without this a press would stay latched through that time.
      m_PressBuy = false;
      m_PressClose = false;
      m_PressShop = false;
    }

    /// <summary>
    /// 生成.
    /// </summary>
    public IEnumerator Create( cFacilityMarket market )
    {
      m_Market = market;
      cResourceManager rm = ParentScene.ResourceManager;

      ///サムネイル
      m_UIThumb = new cPrefabControllerCommonItemThumb( ParentScene );
      //読み込み
      cAssetBundle ab_thumb = rm.Load( "UI/Common/ItemThumb", false );
      while( ab_thumb.IsLoading ) { yield return null; }
      // The thumbnail is instantiated first so it exists when it is attached below.
      rm.InstantiatePrefabUI( ab_thumb.Object, m_UIThumb, eLayer.UI );
      ab_thumb.Unload( false );
      //--インスペクタのパネルに突っ込む
      cAssetBundle ab = rm.Load( "UI/Home/UIFacilityBuyDialog", false );
      while( ab.IsLoading ) { yield return null; }
      // Instantiating runs Awake, which sets m_Indexer; the Thumbnail lookup below depends on it.
      rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
      ab.Unload( false );


      //--子に含める
      UnityEngine.GameObject thumbnail = m_Indexer.getGameObject( "Thumbnail" );
      this.AddChildPrefabController( m_UIThumb );
      // The thumbnail is moved under the Thumbnail node and placed at its origin with unit scale.
      m_UIThumb.Object.transform.parent = thumbnail.transform;
      m_UIThumb.Object.transform.localPosition = Vector3.zero;
      m_UIThumb.Object.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 情報をセット.
    /// </summary>
    public IEnumerator SetGoods( cItem item, int slot )
    {
      //品名
      UILabel item_name = m_Indexer.getComponent<UILabel>( "Name/name" );
      item_name.text = Utility.getItemNameWithCounterSuffix( item.Category, item.Name, item.ID, item.Count );

      //価格
      int money = GameManager.ParamManager.Player.Money;
      int gem = GameManager.ParamManager.Player.Gem;
      bool isShortage = false;
      int cost = 0;

      m_IsGemCost = m_Market.isGemItem( slot );
      cost = m_Market.GetPrice( slot );
      // Only the balance of the slot's own currency is compared. Example: a gem item costing 100
      // with 30 gems is short, whatever the money balance.
      isShortage = m_IsGemCost ? gem < cost : money < cost;

      if( m_IsGemCost == true )
      {
        // When short, the balance goes through the HomePharmacyNumPink format instead of plain
        // digits.
        cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Money", text =>
          text.text = isShortage ? string.Format( Text.Get( "HomePharmacyNumPink" ), gem ) : gem.ToString() );
      }
      else
      {
        cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Money", text =>
          text.text = isShortage ? string.Format( Text.Get( "HomePharmacyNumPink" ), money ) : money.ToString() );
      }

      cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Cost", text =>
        text.text = cost.ToString() );

      cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "MoneyIcon", spr =>
        spr.spriteName = m_IsGemCost ? "co_i_moneystone" : "co_i_money" );
      cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "CostIcon", spr =>
        spr.spriteName = m_IsGemCost ? "co_i_moneystone" : "co_i_money" );

      //警告
      CSTransform.SetSafeActive( m_Caution.gameObject, isShortage );
      // The caution text is set even while hidden, so it matches the current currency.
      m_Caution.text = m_IsGemCost ? Text.Get( "HomeFacilityBuyNotEnoughGem" ) : Text.Get( "HomeFacilityBuyNotEnoughMoney" );

      // If gems run short, Shop replaces Buy; if money runs short, Buy stays visible but is grayed
      // out.
      if( m_IsGemCost == true && isShortage == true )
      {
        CSTransform.SetSafeActive( m_ShopButtonObj, true );
        CSTransform.SetSafeActive( m_BuyButtonObj, false );
      }
      else
      {
        CSTransform.SetSafeActive( m_ShopButtonObj, false );
        CSTransform.SetSafeActive( m_BuyButtonObj, true );
        m_BuyButton.Mode = isShortage ? eBtnInputMode.Grayout : eBtnInputMode.Enable;
      }

      //説明文
      cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Info/Text", text =>
        text.text = item.Flavor );

      //サムネイル
      m_UIThumb.setItem( item, eItemThumbType.Simple );
      // NoInput makes the thumbnail display-only.
      m_UIThumb.setButtonMode( eBtnInputMode.NoInput );
      yield return cGameManager.StartCoroutine( m_UIThumb.loadAtlas() );
    }

    /// <summary>
    /// SE再生
    /// </summary>
    public void PlaySeSettlement()
    {
      // Uses the currency from the most recent SetGoods.
      string se = m_IsGemCost ? "se018" : "se395";
      SoundManager.PlaySE( se, false );
    }

    public int GetDepth()
    {
      UISprite spr = m_Indexer.getComponent<UISprite>( "Back" );
      return spr.depth;
    }

    /// <summary>
    /// アイコンの解放.
    /// </summary>
    public IEnumerator ReleaseIcon()
    {
      // Releases the atlas that SetGoods loaded.
      yield return cGameManager.StartCoroutine( m_UIThumb.releaseAtlas() );
    }
    #endregion 公開

    #region aPrefabController <- MonoBehaviour
    /// <summary>
    /// Buttons are looked up as controllers and their containers as objects, because SetGoods shows
    /// and hides the containers.
    /// </summary>
    public override void Awake()
    {
      m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
      m_BuyButton = m_Indexer.getUIController<cMbUIControlButton>( "BuyButton" );
      m_BuyButtonObj = m_Indexer.getGameObject( "BuyButtonObj" );
      m_CloseButton = m_Indexer.getUIController<cMbUIControlButton>( "CloseButton" );
      m_ShopButton = m_Indexer.getUIController<cMbUIControlButton>( "ShopButton" );
      m_ShopButtonObj = m_Indexer.getGameObject( "ShopButtonObj" );
      m_Caution = m_Indexer.getComponent<UILabel>( "Caution" );

      ShowInit();
    }

    public override void Start()
    {
      this.InitializeEnd();
    }

    public override void Update()
    {
      if( !this.IsInitialize ) { return; }
      if( this.IsPlaying ) { return; }

      // Each flag is recomputed every frame from whether its button's state is Release.
      m_PressBuy = m_BuyButton.State == eBtnState.Release;
      m_PressClose = m_CloseButton.State == eBtnState.Release;
      m_PressShop = m_ShopButton.State == eBtnState.Release;
    }
    #endregion aPrefabController <- MonoBehaviour
  }
}
