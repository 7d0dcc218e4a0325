using UnityEngine;

namespace Samurai.App.Home
{
    /// <summary>
    /// A prefab controller home user interface market update dialog.
    /// </summary>
    public class cPrefabControllerHomeUIMarketUpdateDialog : aPrefabController
    {
        /// <summary>
        /// A text label.
        /// </summary>
        private UILabel m_Body;

        /// <summary>
        /// The update button object.
        /// </summary>
        private GameObject m_UpdateButtonObj;

        /// <summary>
        /// The buy gem button object.
        /// </summary>
        private GameObject m_BuyGemButtonObj;

        /// <summary>
        /// The buy money button object.
        /// </summary>
        private GameObject m_BuyMoneyButtonObj;

        /// <summary>
        /// The cancel button.
        /// </summary>
        private Samurai.UI.cMbUIControlButton m_CancelButton;

        /// <summary>
        /// The update button.
        /// </summary>
        private Samurai.UI.cMbUIControlButton m_UpdateButton;

        /// <summary>
        /// The buy gem button.
        /// </summary>
        private Samurai.UI.cMbUIControlButton m_BuyGemButton;

        /// <summary>
        /// The buy money button.
        /// </summary>
        private Samurai.UI.cMbUIControlButton m_BuyMoneyButton;

        /// <summary>
        /// Initializes a new instance of the <see cref="cPrefabControllerHomeUIMarketUpdateDialog"/> class.
        /// </summary>
        /// <param name="parentScene">Parent scene.</param>
        public cPrefabControllerHomeUIMarketUpdateDialog( aSceneController parentScene )
            : base( parentScene )
        {

        }

        /// <summary>
        /// Gets a value indicating whether is press cancel.
        /// </summary>
        /// <value>The is press cancel.</value>
        public bool PressCancel { get; private set; }

        /// <summary>
        /// Gets a value indicating whether is press update.
        /// </summary>
        /// <value>The is press update.</value>
        public bool PressUpdate { get; private set; }

        /// <summary>
        /// Gets a value indicating whether is press buy gem.
        /// </summary>
        /// <value>The is press buy gem.</value>
        public bool PressBuyGem { get; private set; }

        /// <summary>
        /// Gets a value indicating whether is press buy money.
        /// </summary>
        /// <value>The is press buy money.</value>
        public bool PressBuyMoney { get; private set; }

        /// <summary>
        /// Awake this instance.
        /// </summary>
        public override void Awake()
        {
            Samurai.UI.cMbUIControlIndexer indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

            this.m_Body = indexer.getComponent<UILabel>( "Body" );

            this.m_UpdateButtonObj = indexer.getGameObject( "UpdateButtonObj" );
            this.m_BuyGemButtonObj = indexer.getGameObject( "BuyGemButtonObj" );
            this.m_BuyMoneyButtonObj = indexer.getGameObject( "BuyMoneyButtonObj" );

            this.m_CancelButton = indexer.getComponent<Samurai.UI.cMbUIControlButton>( "CancelButton" );
            this.m_UpdateButton = indexer.getComponent<Samurai.UI.cMbUIControlButton>( "UpdateButton" );
            this.m_BuyGemButton = indexer.getComponent<Samurai.UI.cMbUIControlButton>( "BuyGemButton" );
            this.m_BuyMoneyButton = indexer.getComponent<Samurai.UI.cMbUIControlButton>( "BuyMoneyButton" );

            this.ShowInit();
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        public override void Start()
        {
            this.InitializeEnd();
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        public override void Update()
        {
            if ( this.IsInitialize == false ) {
                return;
            }

            if ( this.IsPlaying == true ) {
                return;
            }

            // Each flag is recomputed every frame and is true only while its button is in the
            // Release state. The flags are not latched, so Exec has to see them on the same frame.
            this.PressCancel = this.m_CancelButton.State == eBtnState.Release;

            this.PressUpdate = this.m_UpdateButton.State == eBtnState.Release;

            this.PressBuyGem = this.m_BuyGemButton.State == eBtnState.Release;

            this.PressBuyMoney = this.m_BuyMoneyButton.State == eBtnState.Release;
        }

        /// <summary>
        /// Create.
        /// </summary>
        /// <returns>The create.</returns>
        public System.Collections.IEnumerator Create()
        {
            cResourceManager rm = GameManager.ResourceManager;
            // The bundle is unloaded with false right after instantiation. The instantiated dialog
            // therefore keeps its loaded assets.
            cAssetBundle ab = rm.Load( "UI/Home/UIMarketUpdateDialog", false );
            while ( ab.IsLoading == true ) {
                yield return null;
            }

            // The UI_Over root is created when missing, so that the dialog can be placed above the
            // other UI layers.
            if ( cUtility.GetRoot( eLayer.UI_Over ) == null ) {
                yield return cGameManager.StartCoroutine( cUtility.CreateRoot( eLayer.UI_Over ) );
            }

            rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
            ab.Unload( false );
        }

        /// <summary>
        /// Exec this instance.
        /// </summary>
        public System.Collections.IEnumerator Exec()
        {
            if ( this.IsInitialize == false ) {
                yield return null;
            }

            // This clears stale button flags left from an earlier run before the wait loop
            // begins.
            this.PressCancel = false;
            this.PressUpdate = false;
            this.PressBuyGem = false;
            this.PressBuyMoney = false;

            this.Show( 0.0f );

            SoundManager.PlaySE( "se009", false );

            if ( this.IsPlaying == true ) {
                yield return null;
            }

            // Loop here
            while ( true ) {
                // Any button or the back button ends the wait. The caller reads the Press
                // properties afterwards to learn which one was used.
                if ( this.PressCancel == true || this.PressUpdate == true || this.PressBuyGem == true || this.PressBuyMoney == true || this.BackButton == true ) {
                    break;
                } else {
                    yield return null;
                }
            }

            this.Hide( 0.0f );

            if ( this.IsPlaying == true ) {
                yield return null;
            }
        }

        /// <summary>
        /// Initialize the specified currency and cost.
        /// </summary>
        /// <param name="currency">Currency.</param>
        /// <param name="cost">Cost.</param>
        public void Initialize( Samurai.App.Common.eCurrency currency, int cost )
        {
            // The order does not matter here: the text and the buttons are computed independently
            // from the same currency and cost.
            this.SetBody( currency, cost );
            this.SetButton( currency, cost );
        }

        /// <summary>
        /// Sets the body.
        /// </summary>
        /// <param name="currency">Currency.</param>
        /// <param name="cost">Cost.</param>
        private void SetBody( Samurai.App.Common.eCurrency currency, int cost )
        {
            string body = string.Empty;
            string notEnoughBody = string.Empty;
            switch ( currency ) {
                case Common.eCurrency.PaidGem:
                    body = "HomeFacilityItemUpdateDialogBodyPaidGem";
                    break;

                case Common.eCurrency.Gem:
                    body = "HomeFacilityItemUpdateDialogBodyGem";
                    break;

                case Common.eCurrency.Medal:
                    body = "HomeFacilityItemUpdateDialogBodyMedal";
                    break;

                case Common.eCurrency.Money:
                    body = "HomeFacilityItemUpdateDialogBodyZeny";
                    break;

                case Common.eCurrency.SoulCoin:
                    body = "HomeFacilityItemUpdateDialogBodySoulCoin";
                    // The shortfall line is added only for SoulCoin and SkillCoin. These are the
                    // currencies whose update button is disabled rather than replaced by a buy
                    // button.
                    notEnoughBody = ( this.GameManager.ParamManager.Player.SoulCoin < cost ) ? "HomeFacilityItemUpdateDialogBodyNotEnoughSoulCoin" : string.Empty;
                    break;

                case Common.eCurrency.SkillCoin:
                    body = "HomeFacilityItemUpdateDialogBodySkillCoin";
                    notEnoughBody = ( this.GameManager.ParamManager.Player.SkillCoin < cost ) ? "HomeFacilityItemUpdateDialogBodyNotEnoughSkillCoin" : string.Empty;
                    break;

                default:
                    Debug.LogWarning( "Not Found:" + currency );
                    // For an unknown currency this returns before the label is touched, so the
                    // previous body text stays.
                    return;
            }

            // The localized text is expected to contain a {0} placeholder, which is filled with
            // the cost.
            this.m_Body.text = string.Format( Text.Get( body ), cost );

            if ( string.IsNullOrEmpty( notEnoughBody ) == false ) {
                this.m_Body.text += "\n" + Text.Get( notEnoughBody );
            }
        }

        /// <summary>
        /// Sets the button.
        /// </summary>
        /// <param name="currency">Currency.</param>
        /// <param name="cost">Cost.</param>
        private void SetButton( Samurai.App.Common.eCurrency currency, int cost )
        {
            // Every button is hidden and the update button re-enabled first. This way a dialog
            // that is reused does not keep the previous currency's layout.
            this.InitButton();

            // ジェムもお金も足りていればアップグレードボタンのみ、どちらかが足りなければ各Buyボタンを有効にする

            Samurai.App.Common.cPlayer player = this.GameManager.ParamManager.Player;
            switch ( currency ) {
                case Common.eCurrency.Gem:
                case Common.eCurrency.PaidGem:
                    {
                        // Gem and PaidGem are both checked against player.Gem. When the player
                        // cannot afford the cost, the update button is swapped for the buy gem
                        // button.
                        bool isEnough = ( player.Gem >= cost );
                        CSTransform.SetSafeActive( this.m_UpdateButtonObj, isEnough );
                        CSTransform.SetSafeActive( this.m_BuyGemButtonObj, !isEnough );
                    }
                    break;

                case Common.eCurrency.Medal:
                    {
                        bool isEnough = (player.Medal >= cost);

                        // The update button is always visible for Medal. When the balance is
                        // short, it is disabled instead of offering a purchase.
                        CSTransform.SetSafeActive(m_UpdateButtonObj, true);
                        m_UpdateButton.Mode = ((isEnough) ? ( eBtnInputMode.Enable ) : (eBtnInputMode.Disable));
                    }
                    break;

                case Common.eCurrency.Money:
                    {
                        // Equal balance counts as enough. For example, Money 100 with cost 100
                        // shows the update button.
                        bool isEnough = ( player.Money >= cost );
                        CSTransform.SetSafeActive( this.m_UpdateButtonObj, isEnough );
                        CSTransform.SetSafeActive( this.m_BuyMoneyButtonObj, !isEnough );
                    }
                    break;

                case Common.eCurrency.SoulCoin:
                    {
                        bool isEnough = ( player.SoulCoin >= cost );
                        CSTransform.SetSafeActive( this.m_UpdateButtonObj, true );
                        this.m_UpdateButton.Mode = ( ( isEnough ) ? ( eBtnInputMode.Enable ) : ( eBtnInputMode.Disable ) );
                    }
                    break;

                case Common.eCurrency.SkillCoin:
                    {
                        bool isEnough = ( player.SkillCoin >= cost );
                        CSTransform.SetSafeActive( this.m_UpdateButtonObj, true );
                        this.m_UpdateButton.Mode = ( ( isEnough ) ? ( eBtnInputMode.Enable ) : ( eBtnInputMode.Disable ) );
                    }
                    break;

                default:
                    Debug.LogWarning( "Not Found:" + currency );
                    // For an unknown currency all buttons stay hidden after InitButton, so only
                    // cancel or back can close the dialog.
                    break;
            }
        }

        /// <summary>
        /// Inits the button.
        /// </summary>
        private void InitButton()
        {
            CSTransform.SetSafeActive( this.m_UpdateButtonObj, false );
            CSTransform.SetSafeActive( this.m_BuyGemButtonObj, false );
            CSTransform.SetSafeActive( this.m_BuyMoneyButtonObj, false );

            this.m_UpdateButton.Mode = eBtnInputMode.Enable;
        }
    }
}
