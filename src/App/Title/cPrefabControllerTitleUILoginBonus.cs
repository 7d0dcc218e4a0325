/*
 * Plays the title-screen login bonus. It shows a sheet of ten reward slots with stamps on the days
 * already claimed, a popup for today's and then the next reward, an optional panel for the next
 * recommended ("Medama") reward, and either a downloaded banner or a text title. create builds all
 * sub-prefabs and fourteen thumbnails: ten for the sheet slots and four for the popups.
 * executeLoginBonus then drives the sequence. initLoginBonus fills m_Bonus and positions the
 * markers, the thumbnails are loaded, and the stamp plays. The sequence waits for m_Press, which
 * Update sets, may swap the sheet to the next block of ten days, shows the next reward and finally
 * releases every atlas. Reward data is looked up in the network manager's login bonus list.
 */
using System;
using System.Collections;
using System.Linq;

using UnityEngine;

using Samurai.UI;
using Samurai.Network;
using Samurai.App.Common;

namespace Samurai.App.Title
{
    public class cPrefabControllerTitleUILoginBonus : aPrefabController
    {
        /// <summary>
        /// Number of days per sheet. m_Thumb[0..9] are the sheet slots and indices 10 to 13 are the
        /// popup thumbnails, giving ThumbMax of 14.
        /// </summary>
        private const int ThumbSetMax      = 10;
        private const int ThumbToday       = 10;
        private const int ThumbNext        = 11;
        private const int ThumbSpecialToday = 12;
        private const int ThumbSpecialNext  = 13;
        private const int ThumbMax     = 14;
        /// <summary>
        /// m_Bonus[0] holds today's reward and m_Bonus[1] holds the next day's.
        /// </summary>
        private const int BonusMax     = 2;

        /// <summary>
        /// Pause in seconds between animation steps, counted frame by frame with Time.deltaTime.
        /// </summary>
        private const float Interval = 0.3f;
        /// <summary>
        /// Background heights without and with the Medama panel; MedamaSetUp picks one of them.
        /// </summary>
        private const int BGHeight = 432;
        private const int BGHeight_Medama = 588;


        // ボタン
        private cMbUIControlButton m_Button;

        // 押した瞬間
        private bool m_Press;

        // スタンプ
        private cPrefabControllerTitleUICommon m_Stamp;

        // 動物
        private cPrefabControllerTitleUICommon m_Animal;

        // やったーポップ
        private cPrefabControllerTitleUICommon m_Pop;

        // ボーナステキスト
        private cPrefabControllerTitleUILoginBonusText m_Text;

        // 今日
        private cPrefabControllerTitleUILoginBonusToday m_Todays;

        // 次
        private cPrefabControllerTitleUILoginBonusToday m_Nexts;

        // 奇数日
        private cPrefabControllerTitleUILoginBonusToday m_SpecialTodays;
        /// <summary>
        /// Popup for the next reward. create raises its panel depth by 10 so it sits above the
        /// today popup, which is built from the same prefab.
        /// </summary>
        private cPrefabControllerTitleUILoginBonusToday m_SpecialNexts;

        // 光
        private cPrefabControllerTitleUICommon m_Light;

        private cPrefabControllerTitleUICommon m_Back;

        // サムネ
        private cPrefabControllerCommonItemThumb[] m_Thumb;

        // サムネの親オブジェ
        private GameObject[] m_Obj;
        /// <summary>
        /// Stamp child of each slot; an active stamp marks a claimed day.
        /// </summary>
        private GameObject[] m_StampObj;

        // 今日の表示位置、次の表示位置
        private GameObject m_TodayObj;
        private GameObject m_NextObj;

        // BG
        private GameObject m_BG1Obj;
        private GameObject m_BG2Obj;

        // ボックス
        private GameObject m_ItemsObj;
        private GameObject m_TitleObj;
        private GameObject m_Title2Obj;

        private UILabel m_Title2Label;

        // 背景の高さ
        private UIWidget m_BGRoot;

        // メダマの報酬
        private GameObject m_MedamaRoot;
        private UISprite m_MedamaItemIcon;
        private GameObject m_MedamaGetLabelRoot;
        private GameObject m_MedamaDaysAfterLabelRoot;
        private UILabel m_MedamaGetLabel;
        private UILabel m_MedamaDaysLabel;
        private UILabel m_MedamaInfoLabel;

        // Web画像 (ログインボーナスのバナー使用時)
        private UI2DSprite m_WebImage;
        private bool       m_IsDownLoading;

        /// <summary>
        /// -1 until initLoginBonus sees a current number. After that it is CurrentNumber % 10, the
        /// slot index of the next day: day 3 gives 3, which is day 4's slot, and day 10 gives 0,
        /// the first slot of the following sheet.
        /// </summary>
        private int m_Current;

        private struct sBonus
        {
            public cItem Item;
            public string Text;
        }
        private sBonus[] m_Bonus;

        private int m_OffsetItems;

        /// <summary>
        /// True when today is the last slot of a sheet, so the next reward lies on a new sheet and
        /// the slots must be reloaded before it is shown.
        /// </summary>
        private bool m_ChangeItems;

        /// <summary>
        /// Null unless MedamaSetUp received a reward; thumbnail loading and release check it before
        /// touching its atlas.
        /// </summary>
        private cItem m_MedamaItem;

        /// <summary>
        /// Only the fixed-size arrays are built here; the thumbnails are created later in create.
        /// </summary>
        public cPrefabControllerTitleUILoginBonus( aSceneController parentScene ) : base( parentScene )
        {
            m_Obj = new GameObject[ThumbSetMax];
            m_StampObj = new GameObject[ThumbSetMax];
            m_Bonus = new sBonus[BonusMax];
        }

        public IEnumerator create()
        {
            m_Thumb = new cPrefabControllerCommonItemThumb[ThumbMax];
            // All fourteen thumbnails are created before the prefabs, so the loop below and the
            // setThumb calls can use them.
            yield return cPrefabControllerCommonItemThumb.createArray( ParentScene, m_Thumb, eLayer.UI, 1, 0, true );

            cAssetBundle ab = ResourceManager.LoadDirectory( "UI/Title", false, false );
            while( ab.IsLoading ) yield return null;

            // The whole directory bundle is loaded first, and then all the named assets are
            // requested in one call.
            ab.LoadAssetAsync(
                "UILoginBonus",
                "UILoginBonusStamp",
                "UILoginBonusAnimal",
                "UILoginBonusText",
                "UILoginBonusPop",
                "UILoginBonusToday",
                "UILoginBonusNext",
                "UILoginBonusLight",
                "UILoginBonusSpecial",
                "UILoginBonusBack"
            );
            
            while( ab.IsLoadingAssets ) yield return null;

            m_Back = new cPrefabControllerTitleUICommon( ParentScene );
            ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName("UILoginBonusBack"), m_Back, eLayer.UI, string.Empty );

            m_Stamp = new cPrefabControllerTitleUICommon( ParentScene );
            ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName("UILoginBonusStamp"), m_Stamp, eLayer.UI, string.Empty );

            m_Animal = new cPrefabControllerTitleUICommon( ParentScene );
            ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName("UILoginBonusAnimal"), m_Animal, eLayer.UI, string.Empty );

            m_Pop = new cPrefabControllerTitleUICommon( ParentScene );
            ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName("UILoginBonusPop"), m_Pop, eLayer.UI, string.Empty );

            m_Text = new cPrefabControllerTitleUILoginBonusText( ParentScene );
            ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName("UILoginBonusText"), m_Text, eLayer.UI, string.Empty );

            m_Todays = new cPrefabControllerTitleUILoginBonusToday( ParentScene );
            ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName("UILoginBonusToday"), m_Todays, eLayer.UI, string.Empty );

            m_Nexts = new cPrefabControllerTitleUILoginBonusToday( ParentScene );
            ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName("UILoginBonusNext"), m_Nexts, eLayer.UI, string.Empty );

            m_SpecialTodays = new cPrefabControllerTitleUILoginBonusToday( ParentScene );
            ResourceManager.InstantiatePrefabUI(ab.GetObjectFromName("UILoginBonusSpecial"), m_SpecialTodays, eLayer.UI, string.Empty );

            m_SpecialNexts = new cPrefabControllerTitleUILoginBonusToday( ParentScene );
            // Both special popups come from the same prefab; setLabel and the depth change below
            // tell them apart.
            ResourceManager.InstantiatePrefabUI(ab.GetObjectFromName("UILoginBonusSpecial"), m_SpecialNexts, eLayer.UI, string.Empty );

            m_Light = new cPrefabControllerTitleUICommon( ParentScene );
            ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName("UILoginBonusLight"), m_Light, eLayer.UI, string.Empty );
            
            // This controller's own prefab is instantiated last. Its Awake fills m_Obj and
            // m_StampObj, which the loop below uses.
            ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName("UILoginBonus"), this, eLayer.UI, string.Empty );

            ab.Unload( false );

            // The first ten thumbnails are placed under the slot objects Obj0 to Obj9 at local
            // origin and unit scale, with input turned off.
            for( int i=0; i<ThumbSetMax; i++ )
            {
                AddChildPrefabController( m_Thumb[i] );
                m_Thumb[i].setButtonMode( eBtnInputMode.NoInput );
                Transform t = m_Thumb[i].Object.transform;
                t.parent = m_Obj[i].transform;
                t.localPosition = Vector3.zero;
                t.localScale = Vector3.one;
            }
 
            // Thumbnails 10 to 13 are handed to the four popups, which take them as child
            // controllers.
            m_Todays.setLabel( true );
            m_Todays.setThumb( m_Thumb[ThumbToday] );
            
            m_Nexts.setLabel( false );
            m_Nexts.setThumb( m_Thumb[ThumbNext] );

            m_SpecialTodays.setLabel( true );
            m_SpecialTodays.setThumb( m_Thumb[ThumbSpecialToday] );

            m_SpecialNexts.setLabel( false );
            m_SpecialNexts.setThumb( m_Thumb[ThumbSpecialNext] );
            m_SpecialNexts.Object.GetComponent<UIPanel>().depth += 10;
        }

        public IEnumerator loadLoginBonusThumb( uint lbID, bool isChange = false )
        {
            cLoginBonusParam lb = this.getLoginBonus( lbID );

            ArrayList coroutineList = new ArrayList();
            // The day numbers are shifted before rounding down to a multiple of ten. On the first
            // load of day 10, 10-1=9 rounds to 0, which shows days 1 to 10, the sheet that holds
            // today. On the sheet-change load, 10 rounds to 10, which shows days 11 to 20.
            int shift = isChange ? 0 : 1; // 右端のサムネイルが変更するかに従ってシフトする
            int firstNum = (int)( lb.CurrentNumber - shift );
            firstNum = firstNum / ThumbSetMax*ThumbSetMax; // 10の単位で算出
            for( int i=0; i<ThumbSetMax; i++ )
            {
                // Slots show days firstNum+1 to firstNum+10. A day with no reward entry hides its
                // slot: a bonus that ends at day 15 hides slots 5 to 9 of the second sheet.
                cLoginBonusEntityParam reward = this.getLoginBonusReward( lb, i + firstNum + 1 );

                if( reward != null )
                {
                    // Only the first item of a day's entity appears on its thumbnail.
                    m_Thumb[i].setItem( new cItem( (eItemCategory)reward.Items[0].Category, reward.Items[0].ID, (int)reward.Items[0].Count ), eItemThumbType.None );
                    // Atlas loads are only pooled here and then run together below.
                    cCoroutine.Pool( m_Thumb[i].loadAtlas(), coroutineList, false );
                    CSTransform.SetSafeActive( m_Obj[i], true );
                }
                else
                {
                    CSTransform.SetSafeActive( m_Obj[i], false );
                }
            }

            if( this.m_MedamaItem != null )
            {
                if(this.m_MedamaItem.Category == eItemCategory.Samurai )
                {
                    cCoroutine.Pool( this.m_MedamaItem.SamuraiData.loadThumbAtlas( false), coroutineList, false);
                }
                else
                {
                    cCoroutine.Pool( this.m_MedamaItem.ItemData.loadThumbAtlas( false ), coroutineList, false );
                }
            }

            // 50ms
            while( cCoroutine.Run( coroutineList, 50 ) ) yield return null;

            // The Medama icon gets its atlas only after the pooled loads have finished.
            if( this.m_MedamaItem != null )
            {
                if(this.m_MedamaItem.Category == eItemCategory.Samurai)
                {
                    this.m_MedamaItemIcon.atlas = this.m_MedamaItem.SamuraiData.getThumbAtlas();
                }
                else
                {
                    this.m_MedamaItemIcon.atlas = this.m_MedamaItem.ItemData.getThumbAtlas();
                }
            }
        }

        /// <summary>
        /// Releases the atlases of all fourteen thumbnails, popups included. The Medama atlas is
        /// released directly rather than through the pool.
        /// </summary>
        public IEnumerator releaseThumb()
        {
            ArrayList coroutineList = new ArrayList();
            for( int i=0; i<ThumbMax; i++ )
            {
                cCoroutine.Pool( m_Thumb[i].releaseAtlas(), coroutineList, false );
            }
            if (this.m_MedamaItem != null)
            {
                if (this.m_MedamaItem.Category == eItemCategory.Samurai)
                {
                    this.m_MedamaItem.SamuraiData.releaseThumbAtlas();
                }
                else
                {
                    this.m_MedamaItem.ItemData.releaseThumbAtlas();
                }
            }
            while( cCoroutine.Run( coroutineList, 50 ) ) yield return null;
        }

        /// <summary>
        /// Resets m_Current, the Medama item and both bonus entries before anything is filled in,
        /// so a day with no current number leaves no rewards and no stamps.
        /// </summary>
        public void initLoginBonus( cLoginBonusParam param )
        {
            m_Current = -1;
            m_MedamaItem = null;
            for( int i=0; i<BonusMax; i++ )
            {
                m_Bonus[i].Item = null;
                m_Bonus[i].Text = null;
            }

            // 本日のログインボーナスは存在する
            if (param.CurrentNumber > 0)
            {
                // 日本語名取得
                string name = Text.Get("TitleLoginBonusName1");

                // 今日
                cLoginBonusParam lb = this.getLoginBonus(param.ID);
                // The reward list comes from the network manager's entry for param.ID, looked up
                // by today's day number.
                cLoginBonusEntityParam today = this.getLoginBonusReward(lb, (int)param.CurrentNumber);

                if (today != null)
                {
                    cItem item = new cItem((eItemCategory)today.Items[0].Category, today.Items[0].ID, (int)today.Items[0].Count);
                    m_Bonus[0].Item = item;
                    m_Bonus[0].Text = string.Format(Text.Get("TitleLoginBonusToday"), name, item.Name);
                }

                // 0始まりの数字に変換
                m_Current = (int)param.CurrentNumber % ThumbSetMax;

                // 次
                cLoginBonusEntityParam next = this.getLoginBonusReward(lb, (int)param.CurrentNumber + 1);
                if (next != null)
                {
                    cItem item = new cItem((eItemCategory)next.Items[0].Category, next.Items[0].ID, (int)next.Items[0].Count);
                    m_Bonus[1].Item = item;
                    m_Bonus[1].Text = string.Format(Text.Get("TitleLoginBonusNext"), name, item.Name);
                    // When the next reward exists and today closes a sheet, the next marker stays
                    // hidden until showItems turns it on after the swap.
                    m_ChangeItems = (m_Current == 0);
                    CSTransform.SetSafeActive(m_NextObj, !m_ChangeItems);
                    // The next marker sits on slot m_Current: day 3 places it on slot 3, which
                    // holds day 4.
                    m_NextObj.transform.position = m_Obj[m_Current].transform.position;
                }
                else
                {
                    CSTransform.SetSafeActive(m_NextObj, false);
                }
                // メダマ報酬取得
                cLoginBonusEntityParam medama = this.getLoginBonusRewardOfRecommanded(lb, param.CurrentNumber);
                // The recommended reward may be null, and MedamaSetUp then hides the panel.
                MedamaSetUp((int)param.CurrentNumber, medama);
                
            }

            // set is the number of stamps shown before the animation. Day 3 gives m_Current 3 and
            // set 2, so slots 0 and 1 are stamped and today's stamp is added later by the
            // animation. With m_Current at -1, set is -2 and no slot is stamped.
            int set = m_Current==0 ? ThumbSetMax : m_Current-1;
            for( int i=0; i<ThumbSetMax; i++ )
            {
                CSTransform.SetSafeActive( m_StampObj[i], i<set );
            }
        }

        /// <summary>
        /// Waits for initialization and then plays the whole sequence once. It returns at once when
        /// there is no login for today.
        /// </summary>
        public IEnumerator executeLoginBonus( cLoginBonusParam param )
        {
            while( !IsInitialize ) yield return null;
            if( param.CurrentNumber < 1 ) yield break;

            initLoginBonus( param );

            // A banner title is downloaded as a web image and uses the first background; a text
            // title uses the label and the second background.
            if( param.IsBanner )
            {
                yield return DownLoadWebImage( param.Title ); // Web画像読み込み

                CSTransform.SetSafeActive( m_WebImage.gameObject, true );
                CSTransform.SetSafeActive( m_Title2Obj, false );
                CSTransform.SetSafeActive( m_BG1Obj, true );
                CSTransform.SetSafeActive( m_BG2Obj, false );
            }
            else
            {
                CSTransform.SetSafeActive( m_WebImage.gameObject, false );
                CSTransform.SetSafeActive( m_Title2Obj, true );
                m_Title2Label.text = param.Title;
                CSTransform.SetSafeActive( m_BG1Obj, false );
                CSTransform.SetSafeActive( m_BG2Obj, true );
            }

            // The first load uses isChange false, so the sheet that holds today is shown.
            yield return loadLoginBonusThumb( param.ID );

            // Slot of today's day: day 10 gives 9 and day 11 gives 0.
            uint today = (param.CurrentNumber-1)%ThumbSetMax;
            m_TodayObj.transform.position = m_Obj[today].transform.position;

            m_Animal.Show( 0.0f );
            while( m_Animal.IsPlaying ) yield return null;

            Show( 0.0f );
            while( IsPlaying ) yield return null;

            for( float t=0f; t<Interval; t+=Time.deltaTime ) yield return null;

            SoundManager.PlaySE( "se010" );

            // The stamp animation plays at today's slot, and then that slot's own stamp is enabled
            // so the mark stays after the animation hides.
            m_Stamp.Object.transform.position = m_TodayObj.transform.position;
            m_Stamp.Show( 0.0f );
            while( m_Stamp.IsPlaying ) yield return null;
            m_Stamp.Hide( 0.0f );

            CSTransform.SetSafeActive( m_StampObj[today], true );

            for( float t=0f; t<Interval; t+=Time.deltaTime ) yield return null;

            // Today's reward is shown in the special today popup, whose thumbnail is reloaded
            // first.
            yield return m_SpecialTodays.setItem( m_Bonus[0].Item );
            m_Text.Text = m_Bonus[0].Text;
            m_Text.Show( 0.0f );
            m_SpecialTodays.Show( 0.0f );

            SoundManager.PlaySE( "se011" );
            while( m_SpecialTodays.IsPlaying ) yield return null;

            while( !m_Press ) yield return null;

            // Runs after the button is released; m_Press is refreshed in Update.
            m_SpecialTodays.Hide( 0.0f );
            while( m_SpecialTodays.IsPlaying ) yield return null;

            // The next step is skipped when no reward exists for the following day.
            if( m_Bonus[1].Item != null )
            {
                // 次
                if( m_ChangeItems )
                {
                    // Sheet swap: fade the slots out, release every atlas, load the next block of
                    // ten days, then fade back in, which clears the stamps and shows the next
                    // marker.
                    yield return hideItems();
                    yield return releaseThumb();
                    yield return loadLoginBonusThumb( param.ID, true );
                    yield return showItems();
                }
                yield return m_SpecialNexts.setItem( m_Bonus[1].Item );
                m_Text.Text = m_Bonus[1].Text;
                m_SpecialNexts.Show( 0.0f );
                while( m_SpecialNexts.IsPlaying ) yield return null;

                while( !m_Press ) yield return null;
                m_SpecialNexts.Hide( 0.0f );
            }

            // Everything is hidden together, and the atlases are released only after this
            // controller's own hide animation has ended.
            m_Text.Hide( 0.0f );
            m_Animal.Hide( 0.0f );
            Hide( 0.0f );

            while( IsPlaying ) yield return null;

            yield return releaseThumb();
        }

        /// <summary>
        /// メダマ報酬表示のための初期設定
        /// </summary>
        /// <param name="current_index">現在のログイン数</param>
        /// <param name="reward">メダマ報酬パラメーター</param>
        private void MedamaSetUp(int current_index, cLoginBonusEntityParam reward)
        {
            // メダマ報酬なしなら関連オブジェクト非表示
            var active = (reward != null) && (reward.Number >= 0);
            // The panel is shown only for a reward, and the background height grows to match.
            CSTransform.SetSafeActive(this.m_MedamaRoot, active);
            this.m_BGRoot.height = active ? BGHeight_Medama : BGHeight;

            // With no reward the labels and the icon item are left untouched.
            if (reward == null) return;

            // 報酬アイコン設定
            this.m_MedamaItem = new cItem((eItemCategory)reward.Items[0].Category, reward.Items[0].ID);

            // 取得まで何日或いは取得済みかで表示を分ける必要がある
            int days = (int)reward.Number - current_index;
            // The labels depend on the days remaining. Reward day 7 with current day 3 gives 4, so
            // the days-until label and the info label are filled. A value of 0 shows the obtained
            // label, and a negative value changes neither label.
            if (days > 0)
            {
                // 取得までの日数のラベルを表示する
                CSTransform.SetSafeActive(this.m_MedamaGetLabelRoot, false);
                CSTransform.SetSafeActive(this.m_MedamaDaysAfterLabelRoot, true);
                this.m_MedamaDaysLabel.text = string.Format(Text.Get("TitleLoginBonusMedamaDays"), days);
                this.m_MedamaInfoLabel.text = string.Format(Text.Get("TitleLoginBonusMedamaInfo"), reward.Number, this.m_MedamaItem.Name);
            }
            else if (days == 0)
            {
                // 取得済みのラベルを表示する
                CSTransform.SetSafeActive(this.m_MedamaGetLabelRoot, true);
                CSTransform.SetSafeActive(this.m_MedamaDaysAfterLabelRoot, false);
                this.m_MedamaGetLabel.text = string.Format(Text.Get("TitleLoginBonusMedamaGet"), reward.Number, this.m_MedamaItem.Name);
            }
        }

        /// <summary>
        /// Sets the item tweens to fade from opaque to clear while moving 20 units right, plays
        /// them, waits 0.2 seconds and then hides the today marker.
        /// </summary>
        private IEnumerator hideItems()
        {
            UIPlayTween play = m_ItemsObj.GetComponent<UIPlayTween>();
            TweenAlpha alpha = m_ItemsObj.GetComponent<TweenAlpha>();
            TweenPosition pos = m_ItemsObj.GetComponent<TweenPosition>();
            alpha.from = 1.0f;
            alpha.to = 0.0f;
            pos.from = Vector3.zero;
            pos.to = new Vector3(20.0f,0.0f,0.0f);
            play.enabled = true;
            play.Play(true);

            for( float t=0f; t<0.2f; t+=Time.deltaTime ) yield return null;

            CSTransform.SetSafeActive( m_TodayObj, false );
        }

        /// <summary>
        /// Clears every stamp, shows the next marker, then fades the items in from 20 units left
        /// over 0.2 seconds; this mirrors hideItems.
        /// </summary>
        private IEnumerator showItems()
        {
            for( int i=0; i<ThumbSetMax; i++ )
            {
                CSTransform.SetSafeActive( m_StampObj[i], false );
            }
            CSTransform.SetSafeActive( m_NextObj, true );

            UIPlayTween play = m_ItemsObj.GetComponent<UIPlayTween>();
            TweenAlpha alpha = m_ItemsObj.GetComponent<TweenAlpha>();
            TweenPosition pos = m_ItemsObj.GetComponent<TweenPosition>();
            alpha.from = 0.0f;
            alpha.to = 1.0f;
            pos.from = new Vector3(-20.0f,0.0f,0.0f);
            pos.to = Vector3.zero;
            play.enabled = true;
            play.Play(true);

            for( float t=0f; t<0.2f; t+=Time.deltaTime ) yield return null;
        }

        #region aPrefabController

        /// <summary>
        /// Destroys the sub-controllers created in create.
        /// </summary>
        public override void OnDestroy()
        {
            m_Stamp.Destroy( true );
            m_Animal.Destroy( true );
            m_Pop.Destroy( true );
            m_Text.Destroy( true );
            m_Todays.Destroy( true );
            m_Nexts.Destroy( true );
            m_SpecialTodays.Destroy( true );
            m_SpecialNexts.Destroy( true );
            m_Light.Destroy( true );
        }

        #endregion

        /// <summary>
        /// ログインボーナスのパラメーターを取得する
        /// </summary>
        /// <param name="id">取得したいログインボーナスのID</param>
        /// <returns>指定したIDにあたるログインボーナスパラメーター</returns>
        public cLoginBonusParam getLoginBonus(uint id)
        {
            // ネットワークマネージャーのログインボーナス情報を見て返す
            cNetworkManager manager = cNetworkManager.GetInstance();
            // Returns null when the network manager has no login bonus with this ID.
            return manager.LoginBonus.FirstOrDefault(x => x.ID == id);
        }

        /// <summary>
        /// ログインボーナスの報酬情報のパラメーターを取得する
        /// </summary>
        /// <param name="lb">取得したいログインボーナスの報酬情報があるパラメーター</param>
        /// <param name="index">取得したいログインボーナス</param>
        /// <returns>指定したログインボーナスにあたる報酬情報のパラメーター</returns>
        public cLoginBonusEntityParam getLoginBonusReward(cLoginBonusParam lb, int index)
        {
            // ログインボーナス情報の中から指定した番号を見て返す
            return lb.Entities.FirstOrDefault(x => x.Number == index);
        }

        /// <summary>
        /// ログインボーナスの最大数
        /// </summary>
        /// <param name="lb">ログインボーナスの報酬情報があるパラメーター</param>
        /// <returns>最大数</returns>
        public uint getMaxNumOfLoginBonus(cLoginBonusParam lb)
        {
            // ログインボーナスにある番号の中から最大数を求める
            return lb.Entities.Max(x => x.Number);
        }

        /// <summary>現在のログイン数、推奨情報から現在の推奨のログインパラメーターを取得</summary>
        /// <param name="lb">取得したいログインボーナスの報酬情報があるパラメーター</param>
        /// <param name="current">現在のログイン数</param>
        public cLoginBonusEntityParam getLoginBonusRewardOfRecommanded(cLoginBonusParam lb, uint current)
        {
            // The smallest recommended day strictly after current is chosen: with recommended days
            // 5 and 10 and current day 5, day 10 is returned. Null is returned when none remain.
            return lb.Entities
                    .Where(x => x.IsRecommended) // 推奨だけ
                    .OrderBy(x => x.Number) // 最も小さい番号から or 単一判定するつもりだが将来性を考慮して、最も小さい番号という形にしました。
                    .FirstOrDefault(x => x.Number > current); // 現在の番号より大きいもの
        }

        private IEnumerator DownLoadWebImage( string name )
        {
            // The sprite is assigned and queued for fade-in only when the download succeeds, and
            // the web image is released in both cases.
            cWebImage webimg = ParentScene.ResourceManager.LoadWebImage( name );
            while( webimg.IsLoading ) yield return null;
            if( webimg.Success )
            {
                m_WebImage.sprite2D = webimg.sprite;
                m_WebImage.MakePixelPerfect();
                CSTransform.SetSafeActive( m_WebImage.gameObject, true );
                GameManager.UIWidgetFadeInManager.AddSprite( m_WebImage );
            }
            webimg.Release();
        }

        #region MonoBehaviour

        // イベント一覧
        // Awake()   -> 最初にオブジェクトが作られた時に１回だけ呼ばれる
        // Start()   -> Awake()が終わったら呼ばれる
        // Update()  -> 描画フレーム毎に呼ばれる

        public override void Awake()
        {
            // Every child is found by its indexer path. The ten slot objects and their stamps are
            // named Obj0 to Obj9 and Obj0/Stamp to Obj9/Stamp.
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_Button = indexer.getGameObject( "Button" ).GetComponent<cMbUIControlButton>();
            m_TodayObj = indexer.getGameObject( "Today" );
            m_NextObj = indexer.getGameObject( "Next" );
            m_BG1Obj = indexer.getGameObject( "BG" );
            m_BG2Obj = indexer.getGameObject( "BG2" );
            m_ItemsObj = indexer.getGameObject( "Items" );
            m_WebImage = indexer.getComponent<UI2DSprite>( "Title" );
            m_Title2Obj = indexer.getGameObject("Title2");
            m_Title2Label = indexer.getGameObject("Title2/Label").GetComponent<UILabel>();

            for( int i=0; i<ThumbSetMax; i++ )
            {
                m_Obj[i] = indexer.getGameObject( "Obj" + i );
                m_StampObj[i] = indexer.getGameObject( "Obj" + i + "/Stamp" );
            }

            // 背景高さ
            this.m_BGRoot = indexer.getComponent<UIWidget>("BGRoot");
            // メダマ報酬
            this.m_MedamaRoot = indexer.getGameObject("MedamaRoot");
            this.m_MedamaItemIcon = indexer.getComponent<UISprite>("MedamaItemIcon");
            this.m_MedamaGetLabelRoot = indexer.getGameObject("MedamaGetLabelRoot");
            this.m_MedamaDaysAfterLabelRoot = indexer.getGameObject("MedamaDaysAfterLabelRoot");
            this.m_MedamaGetLabel = indexer.getComponent<UILabel>("MedamaGetLabel");
            this.m_MedamaDaysLabel = indexer.getComponent<UILabel>("MedamaDaysLabel");
            this.m_MedamaInfoLabel = indexer.getComponent<UILabel>("MedamaInfoLabel");

            // The Medama objects are looked up here, so MedamaSetUp depends on Awake having run.
            ShowInit();
        }

        //コンポーネントを有効にした直後に1回だけ呼ばれる
        public override void Start() { InitializeEnd(); }

        //Scene表示中に1フレーム毎呼ばれる
        public override void Update()
        {
            if( !IsInitialize ) return;

            if( IsPlaying ) return;

            // True only in a frame where the button is in its Release state. While an animation
            // plays the update returns early, so the value from the last checked frame remains.
            m_Press = m_Button.State == eBtnState.Release;
        }
        #endregion

        /// <summary>
        /// Shows or hides the separate back prefab on its own, independent of the main sequence.
        /// </summary>
        public void showBack( bool flag )
        {
            if( flag ) m_Back.Show( 0.0f );
            else m_Back.Hide( 0.0f );
        }
    }
}
