/*
 * Lists where a weapon-progress item can be found. Initialize keeps the fields whose treasure list
 * contains the item, turns each into a quest story title and title line, and grows the dialog by
 * one line per extra place up to a fixed maximum. Execute shows the dialog, plays a sound and
 * waits until Update reports the cancel button or BackButton, then hides it. Create records the
 * widget's default height, so it must run before Initialize.
 */
using System.Collections;
using System.Linq;

using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.UI;

namespace Samurai.App.Home
{
    //--------------------------------------------------
    /// <summary> 鍛冶屋 掘り出し素材入手場所ダイアログ </summary>
    //--------------------------------------------------
    public class cPrefabControllerHomeUIFacilitySmithDrillingAcquisitionLocationDlg : aPrefabController
    {
        #region 初期設定
        /// <summary>
        /// Upper bound for the widget height set in Initialize.
        /// </summary>
        private const int DialogMaxHeight = 600;

        private UIWidget m_Widget;
        private UILabel m_Title;
        private UILabel m_Place;
        private cMbUIControlButton m_CancelButton;

		/// <summary> 戻るボタンが押されたか </summary>
        bool IsCancelButton = false;

        /// <summary>
        /// Initialize treats this as the height that fits a single place line.
        /// </summary>
        private int m_DefaultHeight;

        // コンストラクタ
        public cPrefabControllerHomeUIFacilitySmithDrillingAcquisitionLocationDlg(aSceneController parentScene)
            : base(parentScene)
        {
        }

        //--------------------------------------------------
        // プレハブ生成メソッド.
        //--------------------------------------------------
        public IEnumerator Create()
        {
            cResourceManager resourceManager = ParentScene.ResourceManager;

            cAssetBundle assetBundle = resourceManager.Load("UI/Home/UIFacilitySmithDrillingAcquisitionLocationDlg", false);

            while (assetBundle.IsLoading == true)
            {
                yield return null;
            }

            resourceManager.InstantiatePrefabUI(assetBundle.Object, this, eLayer.UI);

            assetBundle.Unload(false);

            // Relies on Awake having set m_Widget by this point.
            m_DefaultHeight = m_Widget.height;
        }

        public void Initialize(System.Collections.Generic.List<cFieldData> fd, eWeaponProgressItem id)
        {
            var places = GetWeaponProgressPlaces((uint)id, fd);
            // Each place past the first adds fontSize + spacingY: default 300, fontSize 24,
            // spacingY 6 and 4 places give 300 + 3 × 30 = 390; 12 places give 630, capped to 600.
            // With no places the term is negative and the height falls below the default.
            int height = m_DefaultHeight + ((places.Length - 1) * (m_Place.fontSize + m_Place.spacingY));

            if (height > DialogMaxHeight)
            {
                height = DialogMaxHeight;
            }

            m_Widget.height = height;
            m_Title.text = ParamManager.getWeaponProgressItemData(id).Name;
            // One place per line, in the order of fd.
            m_Place.text = string.Join("\n", places);
        }

        public IEnumerator Execute()
        {
            ShowInit();
            while (!IsInitialize) yield return null;

            Show();
            while (IsPlaying) yield return null;

            SoundManager.PlaySE("se009");
            // Cleared before waiting so a cancel seen earlier cannot close the dialog at once.
            IsCancelButton = false;
            while (true)
            {
                if (IsCancelButton)
                { break; }
                
                yield return null;
            }

            // Hide is started but not waited for.
            Hide();
        }

        private string[] GetWeaponProgressPlaces(uint id, System.Collections.Generic.List<cFieldData> fd)
        {
            // A field qualifies when its treasure list gives an index of 0 or more for the item;
            // its quest is looked up in QuestTable by the field's ID.
            return fd.Where(v => v.TreasureList.GetIndex(new cItem(eItemCategory.WeaponProgress, id)) >= 0)
                .Select(v =>
                {
                    var data = ParamManager.QuestTable.get(v.ID);
                    return string.Format("{0} {1}", data.StoryTitle, data.Title);
                })
                .ToArray();
        }

        //--------------------------------------------------
        // 生成.
        //--------------------------------------------------
        public override void Awake()
        {
            cMbUIControlIndexer li = Object.GetComponent<cMbUIControlIndexer>();

            m_Widget = li.getComponent<UIWidget>("Widget");
            m_Title = li.getComponent<UILabel>("Title");
            m_Place = li.getComponent<UILabel>("Place");
            m_CancelButton = li.getComponent<cMbUIControlButton>("Cancel");

            ShowInit();
        }
		
		//--------------------------------------------------
		// 初期化.
		//--------------------------------------------------
        public override void Start()
        {
            InitializeEnd();
        }

		//--------------------------------------------------
		// 毎フレーム処理.
		//--------------------------------------------------
        public override void Update()
        {
            // イニシャライズ待ち.
            if (!IsInitialize)
                return;

            // プレイ中.
            if (IsPlaying)
                return;

            // Recomputed every sampled frame, so it is true only while a release or BackButton is
            // seen.
            IsCancelButton = m_CancelButton.State == eBtnState.Release || this.BackButton;
        }
        #endregion
    }
}
