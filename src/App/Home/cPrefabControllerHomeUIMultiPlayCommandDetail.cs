/*
 * Shows a popup of up to four command icons for one samurai and lets the player choose which
 * command becomes the custom action. create builds the four command items and their hex icons,
 * then loads and instantiates the popup prefab. Awake reparents each item under the Pos1 to Pos4
 * anchors. setSamurai waits for initialization, then fills the items and shows the popup. execute
 * waits until checkButton requests an exit, and if a slot other than the first was tapped it
 * highlights that slot, pauses, and applies that command to the samurai.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
namespace Samurai.App.Home
{

    public class cPrefabControllerHomeUIMultiPlayCommandDetail : aPrefabController
    {
        /// <summary>
        /// Fixes the popup at four slots. The m_CommandList and m_Grid arrays are both sized by
        /// this value, and it caps how many commands setItems fills.
        /// </summary>
        private const int ListMax = 4;
        private GameObject m_Offset;
        private cSamurai m_Samurai;
        private cPrefabControllerHomeUIMultiPlayCommandItem[] m_CommandList = new cPrefabControllerHomeUIMultiPlayCommandItem[ListMax];
        private GameObject[] m_Grid = new GameObject[ListMax];

        private int m_NewComIdx;
        private bool m_RqExit;
        private cMbUIControlButton m_Back;

        public cPrefabControllerHomeUIMultiPlayCommandDetail(aSceneController parentScene):base(parentScene){}

        //初期化
        public IEnumerator create()
        {
            // Each item gets two hex icons, one for a single command and one for a bundled pair.
            // Each icon is loaded in turn before createArray builds the item prefabs, so
            // everything exists before this popup's Awake reparents them.
            cResourceManager rm = this.ParentScene.ResourceManager;
            for (int i=0; i<m_CommandList.Length; i++)
            {
                m_CommandList[i] = new cPrefabControllerHomeUIMultiPlayCommandItem(ParentScene);
                m_CommandList[i].m_HexIcon = new cPrefabControllerCommonUIHexIcon(ParentScene);
                m_CommandList[i].m_HexIconBundle = new cPrefabControllerCommonUIHexIcon(ParentScene);
                yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIMultiPlayCommandItem.LoadHexIcon(m_CommandList[i].m_HexIcon, ParentScene));
                yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIMultiPlayCommandItem.LoadHexIcon(m_CommandList[i].m_HexIconBundle, ParentScene));
            }
            yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIMultiPlayCommandItem.createArray(m_CommandList, ParentScene));

            //アセットバンドル読み込み
            cAssetBundle ab = rm.Load("UI/Home/UIMultiPlayCommandDetail",false);
            while(ab.IsLoading)
            {
                yield return null;
            }
            //生成
            GameObject instance = rm.InstantiatePrefabUI(ab.Object,this, eLayer.UI_Over);

            ab.Unload(false);
        }

        public override void Awake(){
            cMbUIControlIndexer controls = this.Object.GetComponent<cMbUIControlIndexer>();
            for(int i=0;i<ListMax;i++){
                m_Grid[i] = controls.getGameObject("Pos"+(i+1));
                // Depends on create having finished createArray. Each item's Object must already
                // exist before it can be moved under its Pos anchor and reset to the anchor's
                // local origin.
                m_CommandList[i].Object.transform.parent = m_Grid[i].transform;
                m_CommandList[i].Object.transform.localPosition = UnityEngine.Vector3.zero;
            }
            m_Back = controls.getComponent<cMbUIControlButton>("Back");
            m_Offset = controls.getGameObject("Offset");
            this.Object.SetSafeActive(true);

            this.ShowInit();
        }

        //サムライのセットUI自動更新設定
        public IEnumerator setSamurai(cSamurai sam){
            m_Samurai = sam;
            while(!this.IsInitialize){
                yield return null;
            }
            if(sam != null){
                yield return cGameManager.StartCoroutine(setItems());
                this.Show();
            }
            else{
                this.Hide();
            }
        }

        public void SetPopupPosition(UnityEngine.Vector3 pos)
        {
            m_Offset.transform.position = pos;
        }

        IEnumerator setItems()
        {
            // Slot 0 gets the samurai's fixed multiplayer command when that index is not negative.
            // The remaining slots take commands from Command2 upward, skipping the fixed index,
            // until ListMax slots are filled or SAMURAI_COMMAND_MAX is reached. When special
            // commands are enabled, reaching Special4 puts Special4 and Special5 together into one
            // bundled slot and ends the filling. cst_index marks which filled slot is the current
            // custom command.
            int fix_index = m_Samurai.getCommandActionMultiIndex();
            int cst_index = m_Samurai.getCommandActionMultiCustomIndex();
            int spcial4_index = cSamurai.Special4;
            int spcial5_index = cSamurai.Special5;
            bool isEnableSpecialCommand = m_Samurai.checkSpecialCommand();
            for(int i=0;i<ListMax;i++){
                // Stops at the first missing item, and otherwise waits until each existing item
                // has finished initializing before anything is written into it.
                if(m_CommandList[i]==null){
                    break;
                }
                while(!m_CommandList[i].IsInitialize){
                    yield return null;
                }
            }
            int index=0;
            if(fix_index>=0){
                cSamuraiCommand comFix = m_Samurai.getCommand(fix_index);
                yield return cGameManager.StartCoroutine(m_CommandList[index].InitializeCommand(comFix,m_Samurai,false,true));
                index=1;
            }
            for(int i=cSamurai.Command2;i<cSamurai.SAMURAI_COMMAND_MAX;i++){
                if(fix_index!=i){
                    if (i == spcial4_index)
                    {
                        //特殊は固定で表示
                        if (isEnableSpecialCommand)
                        {
                            cSamuraiCommand comSpecial4 = m_Samurai.getCommand(spcial4_index);
                            cSamuraiCommand comSpecial5 = m_Samurai.getCommand(spcial5_index);
                            // The bundled slot ends the loop here without advancing index, so no
                            // command after Special4 is shown.
                            yield return cGameManager.StartCoroutine(m_CommandList[index].InitializeCommandBundle(comSpecial4, comSpecial5, m_Samurai, (i == cst_index), false));
                            break;
                        }
                    }
                    //カスタム3つ
                    cSamuraiCommand comCst = m_Samurai.getCommand(i);
                    yield return cGameManager.StartCoroutine(m_CommandList[index].InitializeCommand(comCst,m_Samurai,(i==cst_index),false));
                    index++;
                }
                // With a fixed command in slot 0, this check stops the loop once slots 1 to 3 hold
                // three more commands.
                if(index>=ListMax){
                    break;
                }
            }
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            if( IsInitialize == false ){
                return;
            }
            if(IsPlaying){
                return;
            }

            //どれかのアイコンを押した場合
            checkButton();
        }

        /// <summary>
        /// A press on slot 0 is swallowed: it stops the scan but requests no change or exit. A
        /// press on slots 1 to 3 records that slot and requests an exit. The Back button is checked
        /// only in frames where no slot was pressed.
        /// </summary>
        private void checkButton()
        {
            //命令カスタム
            bool tap = false;
            for(int i=0;i<ListMax;i++){
                cPrefabControllerHomeUIMultiPlayCommandItem com = m_CommandList[i];
                if(com==null){
                    continue;
                }
                if(!com.Press){
                    continue;
                }
                tap = true;
                if(i ==0){
                    break;
                }
                m_NewComIdx = i;
                m_RqExit = true;
                break;
            }
            if(tap){
                return;
            }
            if(m_Back.State == eBtnState.Release){
                m_RqExit = true;
            }
        }

        public override void OnDestroy()
        {
        }

        /// <summary>
        /// Resets the exit flag and the selection before waiting, so leftovers from an earlier run
        /// cannot end it at once. Exiting through Back leaves m_NewComIdx at -1, and no command is
        /// changed.
        /// </summary>
        public IEnumerator execute(){
            m_RqExit = false;
            m_NewComIdx = -1;
            while(!m_RqExit){
                yield return null;
            }

            //命令カスタムの変更
            if(m_NewComIdx>0){
                // Marks only the chosen slot as changed and clears the others. The 0.3 second wait
                // gives that visual change time to show before the samurai's custom command is
                // updated.
                for(int i=0;i<m_CommandList.Length;i++){
                    if(i==m_NewComIdx){
                        m_CommandList[i].ChangeCommand(true);
                        continue;
                    }
                    m_CommandList[i].ChangeCommand(false);
                }
                yield return new UnityEngine.WaitForSeconds(0.3f);
                m_Samurai.setCommandActionCustom(m_CommandList[m_NewComIdx].getCommand());
            }
        }
    }
}
