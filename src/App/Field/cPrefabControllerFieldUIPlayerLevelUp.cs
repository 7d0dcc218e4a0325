/*
 * Runs the player level-up popup as a coroutine sequence. create() loads and instantiates the
 * prefab. execute() waits for initialization, restores every kunoichi's life to its maximum, and
 * fills before and after values for level, deck cost, friend count and stamina from the experience
 * table. It then plays the intro tween and waits for a button release, which Update reports
 * through m_Press. If facilities open between the two levels, a second page lists them before the
 * closing tween and Hide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Home;

namespace Samurai.App.Field {

    /// <summary>
    /// プレイヤーレベルアップ表示中
    /// </summary>
    public class cPrefabControllerFieldUIPlayerLevelUp : aPrefabController {

        /// <summary>
        /// Number of unlock rows in the prefab; SetPage2Text fills at most this many.
        /// </summary>
        private const int UNLOCK_MAX = 4;
        /// <summary>
        /// Y shift per empty unlock row, used by SetPage2Text.
        /// </summary>
        private const int OFFSET_Y = -20;

        private UILabel m_Level1;
        private UILabel m_Level2;

        private UILabel m_Cost1;
        private UILabel m_Cost2;

        private UILabel m_Friend1;
        private UILabel m_Friend2;

        private UILabel m_Stamina1;
        private UILabel m_Stamina2;

        private cMbUIControlButton m_Button;

        private bool m_Press;

        private cMbUIInOutAnimationTween m_AnimTween;

        private UIWidget m_Page1;
        private UIWidget m_Page2;

        private UIWidget[] m_UnlockRoot;
        private UILabel[] m_UnlockLabel;

        //表示するかどうか
        private bool[] m_isReleased;

        private List<int> m_OpenFacilityList;


        public cPrefabControllerFieldUIPlayerLevelUp(aSceneController parentScene) : base(parentScene) {
            // Indexed by facility enum value. Only entries 5, 6 and 7 are true, and entry 8 keeps
            // its default false, so GetOpenFacilityList can list only those three facilities.
            m_isReleased = new bool[9];
            m_isReleased[0] = false;
            m_isReleased[1] = false;
            m_isReleased[2] = false;
            m_isReleased[3] = false;
            m_isReleased[4] = false;

            m_isReleased[5] = true;
            m_isReleased[6] = true;
            m_isReleased[7] = true;
        }

        public IEnumerator create(eLayer layer = eLayer.UI_Over){

            var rm = this.ParentScene.ResourceManager;
            // Yields frame by frame until the load finishes, then instantiates the prefab on the
            // given layer.
            var ab = rm.Load("UI/Field/UIPlayerLevelUp", false);
            while(ab.IsLoading) {
                yield return null;
            }

            rm.InstantiatePrefabUI(ab.Object, this, layer, string.Empty);
            ab.Unload(false);
        }

        /// <summary>
        /// Meant to run after create(). It first yields until Start has called InitializeEnd.
        /// </summary>
        public IEnumerator execute(string name, int level1, int level2) {
            while(!this.IsInitialize) {
                yield return null;
            }

            // Showing the level-up also fully heals every kunoichi in the player's list.
            foreach(var kunoichi in GameManager.ParamManager.Player.KunoichiList){
                kunoichi.Life = kunoichi.LifeMax;
            }

            //各種プレイヤー情報を表示
            var tbl = GameManager.ParamManager.ExpTable;

            m_Level1.text   = level1.ToString();
            m_Level2.text   = level2.ToString();

            m_Cost1.text    = tbl.getPlayerDeckCost(level1).ToString();
            m_Cost2.text    = tbl.getPlayerDeckCost(level2).ToString();

            m_Friend1.text  = tbl.getPlayerFriendCount(level1).ToString();
            m_Friend2.text  = tbl.getPlayerFriendCount(level2).ToString();

            m_Stamina1.text = tbl.getPlayerApMax(level1).ToString();
            m_Stamina2.text = tbl.getPlayerApMax(level2).ToString();

            // 施設開放を見る
            GetOpenFacilityList(level1, level2);

            //再生
            this.Show(0);
            this.PlayTween(100);    //ゆれたらーん

            SoundManager.PlaySE("se318", false, "", "");

            // Button presses are not checked until the intro tween has ended.
            while(m_AnimTween.IsPlaying){
                yield return null;
            }

            //ボタンタッチで次へ
            while(true){
                // Yields before checking, so each wait lasts at least one frame and reads m_Press
                // as Update set it for that frame.
                yield return null;
                if(m_Press){
                    break;
                }
            }



            // Page 2 appears only when GetOpenFacilityList found at least one facility. Page 1 is
            // faded out only after the switch tween ends.
            if(m_OpenFacilityList.Count != 0){
                //施設2ページ目
                SetPage2Text();
                m_Page2.alpha = 1.0f;
                PlayTween(102);     //切り替えー切り替えー

                while(m_AnimTween.IsPlaying){
                    yield return null;
                }
                m_Page1.alpha = 0.0f;

                //ボタンタッチで次へ
                while(true){
                    yield return null;
                    if(m_Press){
                        break;
                    }
                }
            }



            //終了
            PlayTween(101);
            while(m_AnimTween.IsPlaying){
                yield return null;
            }

            // Hide is awaited too, so the coroutine ends only once the popup has finished hiding.
            this.Hide(0);
            while(this.IsPlaying){
                yield return null;
            }

        }

        public void PlayTween( int group ) {
            m_AnimTween.Play( group, null, false, true );
        }

        /// <summary>
        /// Appends each facility whose OpenLevel lies in (beforeLv, afterLv] and whose m_isReleased
        /// entry is true. Index 0 and any facility the manager returns null for are skipped. For
        /// example, going from level 9 to 10 lists a facility with OpenLevel 10 but not one with
        /// OpenLevel 9.
        /// </summary>
        public void GetOpenFacilityList(int beforeLv, int afterLv){
            for(int i=0; i< m_isReleased.Length;i++){
                if( i == 0 ) continue;

                cFacilityBase facility = GameManager.ParamManager.getFacility( (eFacility)i );

                if(facility == null){
                    continue;
                }

                if(beforeLv < facility.OpenLevel &&  facility.OpenLevel <= afterLv
                    && m_isReleased[i]){
                    m_OpenFacilityList.Add((int)facility.ID);
                }

            }
        }

        /// <summary>
        /// Shows one row per listed facility, up to UNLOCK_MAX, and hides the remaining rows by
        /// alpha.
        /// </summary>
        public void SetPage2Text(){
            if( m_OpenFacilityList.Count == 0 ){
                return;
            }

            for (int i = 0; i < UNLOCK_MAX; i++){
                if(i < m_OpenFacilityList.Count) {
                    m_UnlockRoot [i].alpha = 1.0f;
                    m_UnlockLabel[i].text  = string.Format(Text.Get("FieldLvUPOpenFacility"), cFacilityBase.getName( (eFacility)m_OpenFacilityList[i]));

                } else {
                    m_UnlockRoot [i].alpha = 0.0f;
                }
            }

            // 表示数に応じてスクロールビュー開始位置をYシフト
            int _offsetY = OFFSET_Y * (UNLOCK_MAX - m_OpenFacilityList.Count);
            // Fewer rows shift the page further: two facilities leave 4 - 2 = 2 empty rows, giving
            // a y of -40.
            m_Page2.transform.localPosition = new Vector3(0, _offsetY);
        }

        /// <summary>
        /// The unlock rows are looked up as UnlockRoot1 to UnlockRoot4 and UnlockText1 to
        /// UnlockText4. m_OpenFacilityList is created here, before execute() uses it.
        /// </summary>
        public override void Awake() {
            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();

            m_Level1 = indexer.getComponent<UILabel>("LevelNum1");
            m_Level2 = indexer.getComponent<UILabel>("LevelNum2");

            m_Cost1   = indexer.getComponent<UILabel>("CostNum1");
            m_Cost2   = indexer.getComponent<UILabel>("CostNum2");

            m_Friend1   = indexer.getComponent<UILabel>("FriendNum1");
            m_Friend2   = indexer.getComponent<UILabel>("FriendNum2");

            m_Stamina1  = indexer.getComponent<UILabel>("StaminaNum1");
            m_Stamina2  = indexer.getComponent<UILabel>("StaminaNum2");

            m_Button    = indexer.getComponent<cMbUIControlButton>("Button");

            m_AnimTween = indexer.getComponent<cMbUIInOutAnimationTween>("Root");

            ShowInit();

            m_Page1     = indexer.getComponent<UIWidget>("Page1");
            m_Page2     = indexer.getComponent<UIWidget>("Page2");

            string objPath = "UnlockRoot";
            m_UnlockRoot = new UIWidget[UNLOCK_MAX];
            for (int i = 0; i < m_UnlockRoot.Length; i++) {
                m_UnlockRoot[i] = indexer.getComponent<UIWidget>(objPath + (i + 1));
            }

            objPath = "UnlockText";
            m_UnlockLabel = new UILabel[UNLOCK_MAX];
            for (int i = 0; i < m_UnlockLabel.Length; i++) {
                m_UnlockLabel[i] = indexer.getComponent<UILabel>(objPath + (i + 1));
            }

            m_OpenFacilityList = new List<int>();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            if(!this.IsInitialize) {
                return;
            }

            if(this.IsPlaying) {
                return;
            }

            m_Press = false;

            // m_Press is true only in a frame in which the button is in the Release state.
            if(m_Button.State == eBtnState.Release){
                m_Press = true;
            }
        }
    }
}
