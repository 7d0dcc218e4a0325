/*
 * Popup that shows a skill's name and flavor text beside a tapped icon, with an arrow pointing at
 * that icon. Create first builds and awaits a child skill-button controller, then loads the popup
 * prefab and, one frame later, parents the button under SkillParent. SetSkill toggles the popup:
 * the same skill and index close it, and anything else fills the labels, places the window above
 * or below the icon, and clamps it horizontally. Close clears the current selection, and OnDestroy
 * destroys the child skill button.
 */
namespace Samurai.App.Home
{
    using Samurai.App.Common;
    using System.Collections;
    using UnityEngine;

    public class cPrefabControllerHomeUIUnitSkillDetailPopup : aPrefabController
    {
        /// <summary>
        /// Distance of the arrow's local y from the window's origin. SetSkill chooses its sign.
        /// </summary>
        private const float ArrowPosY = 99f;
        private cSamuraiSkillData m_SkillData;
        private UILabel m_Name;
        private UILabel m_Info;
        private UISprite m_Arrow;
        private UIWidget m_Window;
        /// <summary>
        /// Together with m_SkillData, this identifies the skill currently open. Close resets both.
        /// </summary>
        private int m_SkillIndex;
        private cPrefabControllerCommonUICommandSkillButton m_SkillIcon;
        private GameObject m_SkillParent;

        public cPrefabControllerHomeUIUnitSkillDetailPopup(aSceneController parentScene) : base(parentScene)
        {
        }

        public override void Awake()
        {
            Samurai.UI.cMbUIControlIndexer indexer = base.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            this.m_Name = indexer.getComponent<UILabel>("SkillName");
            this.m_Info = indexer.getComponent<UILabel>("SkillInfo");
            this.m_Arrow = indexer.getComponent<UISprite>("SkillArrow");
            this.m_SkillParent = indexer.getGameObject("SkillParent");
            this.m_Window = indexer.getComponent<UIWidget>("Window");
            this.ShowInit();
        }

        public override void Start()
        {
            base.InitializeEnd();
        }

        public override void Update()
        {
            if (!base.IsInitialize)
            {
                return;
            }
            if (base.IsPlaying)
            {
                return;
            }
        }

        public IEnumerator Create(eLayer layer)
        {
            this.m_SkillData = null;
            this.m_SkillIcon = new cPrefabControllerCommonUICommandSkillButton(base.ParentScene);
            // The skill button is created and awaited before the popup's own prefab loads, so it
            // exists by the time it is attached below.
            yield return cGameManager.StartCoroutine(this.m_SkillIcon.Create(false, layer));
            cResourceManager resourceManager = base.ParentScene.ResourceManager;
            cAssetBundle loader = null;
            loader = resourceManager.Load("UI/Home/UIUnitSkillDetailPopup", false);
            while (loader.IsLoading)
            {
                yield return null;
            }
            resourceManager.InstantiatePrefabUI(loader.Object, this, layer, string.Empty);
            loader.Unload(false);
            // One frame passes before the skill button is parented under SkillParent, placed at
            // its origin, and registered as a child controller.
            yield return null;
            this.m_SkillIcon.setRootObject(this.m_SkillParent, false, true);
            this.m_SkillIcon.Object.transform.localPosition = Vector3.zero;
            base.AddChildPrefabController(this.m_SkillIcon);
        }

        public void Close()
        {
            this.m_SkillData = null;
            this.m_SkillIndex = 0;
            this.Hide(0f);
        }

        /// <summary>
        /// Returns false only while the popup is shown for the same index. The skill data is not
        /// compared. Example: with index 2 shown, checkEnableOpen(2) is false and
        /// checkEnableOpen(3) is true.
        /// </summary>
        public bool checkEnableOpen(int index)
        {
            int canOpen;
            if (this.IsShow && (this.m_SkillIndex == index))
            {
                canOpen = 0;
            }
            else
            {
                canOpen = 1;
            }
            return (canOpen != 0);
        }

        public override void OnDestroy()
        {
            this.ReleaseObject();
        }

        private void ReleaseObject()
        {
            if (this.m_SkillIcon != null)
            {
                this.m_SkillIcon.Destroy(true);
                this.m_SkillIcon = null;
            }
        }

        public void SetSkill(cSamuraiSkillData skill, int index, bool catalog = false)
        {
        }

        /// <summary>
        /// Calling again with the same skill and index closes the popup. A null skill clears both
        /// labels and stores the selection, but does not show the popup.
        /// </summary>
        public void SetSkill(cSamuraiSkillData skill, int index, Transform icon_trans, int icon_height)
        {
            if ((this.m_SkillData == skill) && (this.m_SkillIndex == index))
            {
                this.Close();
            }
            else
            {
                this.m_SkillData = skill;
                this.m_SkillIndex = index;
                this.m_Name.text = string.Empty;
                this.m_Info.text = string.Empty;
                if (this.m_SkillData != null)
                {
                    this.m_Name.text = this.m_SkillData.Name;
                    this.m_Info.text = this.m_SkillData.Flavor;
                    this.m_SkillIcon.SetSkillData(this.m_SkillData, true);
                    this.m_SkillIcon.ButtonMode = eBtnInputMode.NoInput;
                    Vector3 position = icon_trans.position;
                    // Moves the popup to the icon's world x and y with z set to 0, then works in
                    // the parent's local units.
                    base.Object.transform.position = new Vector3(position.x, position.y, 0f);
                    position = base.Object.transform.localPosition;
                    Vector3 localPosition = this.m_Arrow.transform.localPosition;
                    // An icon below the origin puts the window above it, with the arrow at the
                    // bottom and flipped. Example: icon height 100, window height 200, arrow width
                    // 30 gives an offset of (100+200)/2+30 = 180. The division is integer
                    // division, so 301/2 gives 150.
                    if (position.y < 0f)
                    {
                        position.y += ((icon_height + this.m_Window.height) / 2) + this.m_Arrow.width;
                        localPosition.y = -ArrowPosY;
                        this.m_Arrow.flip = UIBasicSprite.Flip.Horizontally;
                    }
                    else
                    {
                        position.y -= ((icon_height + this.m_Window.height) / 2) + this.m_Arrow.width;
                        localPosition.y = ArrowPosY;
                        this.m_Arrow.flip = UIBasicSprite.Flip.Nothing;
                    }
                    // Keeps the window inside ±568. Example: window width 400 (half 200) limits x
                    // to between -368 and 368.
                    float halfScreenWidth = 568f;
                    int halfWindowWidth = this.m_Window.width / 2;
                    float x = position.x;
                    position.x = Mathf.Clamp(position.x, -halfScreenWidth + halfWindowWidth, halfScreenWidth - halfWindowWidth);
                    // The arrow takes up the clamped amount. An icon at x 500 gives a window at
                    // 368 and an arrow x of 132, so the arrow still points at the icon.
                    localPosition.x = x - position.x;
                    base.Object.transform.localPosition = position;
                    this.m_Arrow.transform.localPosition = localPosition;
                    this.Show(0f);
                }
            }
        }
    }
}
