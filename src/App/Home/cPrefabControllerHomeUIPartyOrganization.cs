/*
 * Runs the home-screen party (deck) editor. Create loads a dialog, the UI prefab, a background
 * prefab and 24 command-skill icons, then wires each of the six member slots to four icons. Update
 * turns button taps, swipes and slot presses into one m_Input value per poll. The Execute
 * coroutine reacts to that value: it pages decks, opens the menu, dialogs and popups, and after
 * its loop it uploads the edited decks. Deck display goes through showDeckSet, which clears
 * actors, fills labels through setDeckInfo and loads one 3D actor per filled slot. A
 * serial-numbered cCriticalSection makes releaseDeckResource wait for that loading or cut it
 * short.
 */
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.Network;
using Samurai.Sound;
using Samurai.ThreeD;
using Samurai.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Home
{
    /// <summary>
    /// Owns the party editor's UI, its 3D actor preview and the voice preview. Create must finish
    /// before Execute or initDisp run, because both use the references that Create and
    /// initializeReference set.
    /// </summary>
    public class cPrefabControllerHomeUIPartyOrganization : aPrefabController
    {
        /// <summary>
        /// Reset to None at the start of every checkButton call. Execute reads whatever value is
        /// current on each pass of its loop.
        /// </summary>
        private eInput m_Input;
        /// <summary>
        /// Holds a slot index 0–5 for member inputs, or an icon index 0–23 for
        /// ShowCommandDetailPopup.
        /// </summary>
        private int m_SelectedIndex;
        private cPrefabControllerHomeUIPartyOrganizationDialog m_Dlg;
        private cPrefabControllerHomeUIPartyOrganizationBG m_Background;
        /// <summary>
        /// Filled in Create from the indexer names mbMember01 to mbMember06.
        /// </summary>
        private cMbHomeUIPartyOrganizationMember[] m_mbMember = new cMbHomeUIPartyOrganizationMember[MaxMember];
        private cMbUIControlButton m_BtnBack;
        private cMbUIControlButton m_BtnMenu;
        private cMbUIControlButton m_BtnPrev;
        private cMbUIControlButton m_BtnNext;
        private cMbUIControlButton m_BtnSelectAll;
        private cMbUIControlButton m_BtnScreen;
        private cMbUIControlSwipe m_Swipe;
        private UISprite m_SprDeckNum;
        /// <summary>
        /// Holds labels in TXTKEY order, indexed the same way as eLabel: leader skill name, leader
        /// skill summary, total power, current cost and cost limit.
        /// </summary>
        private UILabel[] m_Label = new UILabel[5];
        private GameObject m_CtrlRootForward;
        private cMbUIControlIndexer m_indexer;
        private cMbUIControlIndexer m_indexerBG;
        private GameObject m_PvPObject;
        private GameObject m_MultiObject;
        /// <summary>
        /// One entry per slot; null when the slot is empty or its actor has been released.
        /// releaseDeckResource destroys these objects and clears the entries.
        /// </summary>
        private cMbActorControllerCommonSamurai[] m_Actor = new cMbActorControllerCommonSamurai[MaxMember];
        /// <summary>
        /// Places the camera far out on +z. setupActorCameraLight turns it 180 degrees about Y so
        /// it looks back toward the actors at z = -1, about 345 units away.
        /// </summary>
        private static readonly Vector3 ActorCameraPosition = new Vector3(-0.79f, -0.12f, 344.11f);
        private static readonly Vector3 ActorCameraEulerAngle = new Vector3(0f, 180f, 0f);
        private static readonly Vector3 ActorLightPosition = new Vector3(0.5f, 1.5f, 2f);
        /// <summary>
        /// Holds 24 icons, MaxMember × MaxSkill. The icon for slot i and skill j sits at index i *
        /// 4 + j.
        /// </summary>
        private cPrefabControllerCommonUICommandSkillButton[] m_CommandIcon;
        private cPrefabControllerHomeUIUnitCommandDetailPopup m_SkillPopup;
        /// <summary>
        /// -1 means no skill popup is open. OpenSkillPopup compares the pressed icon against this
        /// value to decide between opening and closing.
        /// </summary>
        private int m_SkillLastIndex = -1;
        private cSamuraiResourceLoader m_SamuraiLoader;
        private const int MaxMember = 6;
        private const int MaxSkill = 4;
        private const int OrganizationSamuraiMax = 6;
        private const int CommandIconHeight = 60;
        /// <summary>
        /// A 1-degree field of view with a 300–400 clip range frames the actors, which stand about
        /// 345 units from the camera.
        /// </summary>
        private const float ActorCameraFieldOfView = 1f;
        private const float ActorCameraNearClip = 300f;
        private const float ActorCameraFarClip = 400f;
        private string m_NextScene;
        private const int MaxDeckSet = 10;
        /// <summary>
        /// One flag per deck, set from checkCost after a dialog. Execute uploads the decks that end
        /// up true once its loop exits.
        /// </summary>
        private bool[] m_CheckEdit = new bool[MaxDeckSet];
        private string m_CueSheetName = string.Empty;
        /// <summary>
        /// Played from the last-selected samurai's cue sheet, but only when SoundManager.HasCue
        /// finds it in that sheet.
        /// </summary>
        private string m_Cue = "samurai_kyara_0006";
        private cCriticalSection m_CriticalSection = new cCriticalSection();
        /// <summary>
        /// True while releaseDeckResource runs. showDeckSet checks it before each actor load and
        /// stops early when it is set.
        /// </summary>
        private bool m_isReleasingResource;
        /// <summary>
        /// Set by SetVoice and read once by the next showDeckSet, which clears it as soon as it has
        /// started loading the cue sheet.
        /// </summary>
        private cSamurai m_VoiceSamurai;
        private cMbCriAtomSource m_Voice;
        private string[] TXTKEY = new string[] { "SkillName", "SkillSummary", "TotalPower", "CostNow", "CostLimit" };
        private cGameParamManager m_PM;
        private cUIEnvironment m_Env;
        /// <summary>
        /// Index of the deck on screen, kept in the range 0 to DeckMax - 1 by the paging arithmetic
        /// in Execute.
        /// </summary>
        private int m_CurrentParty;
        private Camera m_ActorDetailCamera;
        private Light m_Light;
        /// <summary>
        /// The camera state that coroutines ask for. Execute copies it to the camera's enabled flag
        /// each frame.
        /// </summary>
        private bool m_ActorDetailCameraEnable;

        public cPrefabControllerHomeUIPartyOrganization(aSceneController parentScene) : base(parentScene)
        {
        }

        /// <summary>
        /// Starts on deck 0 and creates the actor loader on the Detail3D layer.
        /// </summary>
        public override void Awake()
        {
            // m_CheckEdit is sized for MaxDeckSet decks, so a larger configured deck count gets a
            // logged warning.
            if (this.m_PM.DeckMax > MaxDeckSet)
            {
                Debug.LogWarning("Constants.xlsに記載されているデッキ数が多すぎます");
            }
            this.m_CurrentParty = 0;
            this.m_SamuraiLoader = new cSamuraiResourceLoader(base.ParentScene, eLayer.Detail3D);
            base.ShowInit();
        }

        public override void Update()
        {
            if (!base.IsInitialize)
            {
                return;
            }
            this.checkButton();
        }

        /// <summary>
        /// Checks inputs in a fixed priority order and keeps only one per call: back (button or
        /// device back), menu, select-all, previous or next (button or swipe), then slot presses,
        /// icon presses and finally a screen tap. Nothing is read while the generic menu is shown.
        /// </summary>
        private void checkButton()
        {
            this.m_Input = eInput.None;
            if (GenericUI.IsGenericMenuShow)
            {
                return;
            }
            if (this.m_BtnBack.SafeCheckTap() || BackButton)
            {
                this.m_Input = eInput.PressBack;
            }
            else if (this.m_BtnMenu.SafeCheckTap())
            {
                this.m_Input = eInput.PressMenu;
            }
            else if (this.m_BtnSelectAll.SafeCheckTap())
            {
                this.m_Input = eInput.SelectSamuraiAll;
            }
            else if (this.m_BtnPrev.SafeCheckTap() || this.m_Swipe.IsSwipe(eSwipeDirection.Right, 0))
            {
                this.m_Input = eInput.ChangeDeckPrev;
            }
            else if (this.m_BtnNext.SafeCheckTap() || this.m_Swipe.IsSwipe(eSwipeDirection.Left, 0))
            {
                this.m_Input = eInput.ChangeDeckNext;
            }
            else
            {
                // Within a slot, a tap wins over a hold. Among slots, the lowest index wins.
                for (int i = 0; i < this.m_mbMember.Length; i++)
                {
                    if (this.m_mbMember[i].TapSamurai)
                    {
                        this.m_Input = eInput.SelectSamurai;
                        this.m_SelectedIndex = i;
                        return;
                    }
                    if (this.m_mbMember[i].HoldSamurai)
                    {
                        this.m_Input = eInput.ShowSamuraiDetailPopup;
                        this.m_SelectedIndex = i;
                        return;
                    }
                }
                for (int j = 0; j < this.m_CommandIcon.Length; j++)
                {
                    // DetailIndex -1 marks an icon that has nothing to show, so pressing it is
                    // ignored.
                    if (this.m_CommandIcon[j].Press && (this.m_CommandIcon[j].DetailIndex != -1))
                    {
                        this.m_Input = eInput.ShowCommandDetailPopup;
                        this.m_SelectedIndex = j;
                        return;
                    }
                }
                // TapScreen has no case in Execute. Its only effect is to close the skill popup
                // through the generic non-None check there.
                if (this.m_BtnScreen.SafeCheckTap())
                {
                    this.m_Input = eInput.TapScreen;
                }
            }
        }

        /// <summary>
        /// Resetting m_SkillLastIndex means the next press of any icon, including the same one,
        /// opens the popup again.
        /// </summary>
        private void CloseSkillPopup()
        {
            if (this.m_SkillPopup != null)
            {
                this.m_SkillPopup.Close();
            }
            this.m_SkillLastIndex = -1;
        }

        /// <summary>
        /// Order matters here. m_Env must be set before InitializeLayer, which applies it to the
        /// light. The background must exist before initializeReference reads its indexer. The icons
        /// must exist before the slot loop attaches them.
        /// </summary>
        public IEnumerator Create()
        {
            this.m_PM = cGameManager.GetInstance().ParamManager;
            this.m_Env = this.m_PM.UIEnvironmentTable.get(eUIEnvironment.P04_Unit_DeckEdit);
            yield return this.InitializeLayer();
            cResourceManager resourceManager = base.ParentScene.ResourceManager;
            this.m_Dlg = new cPrefabControllerHomeUIPartyOrganizationDialog(base.ParentScene);
            this.m_Dlg.setBase(this);
            yield return this.m_Dlg.Create();
            cAssetBundle data = resourceManager.Load("UI/Home/UIPartyOrganization", false);
            while (data.IsLoading)
            {
                yield return null;
            }
            resourceManager.InstantiatePrefabUI(data.Object, this, eLayer.UI_Over, string.Empty);
            data.Unload(false);
            data = resourceManager.Load("UI/Home/UIPartyOrganizationBG", false);
            while (data.IsLoading)
            {
                yield return null;
            }
            this.m_Background = new cPrefabControllerHomeUIPartyOrganizationBG(base.ParentScene);
            resourceManager.InstantiatePrefabUI(data.Object, this.m_Background, eLayer.UI, string.Empty);
            data.Unload(false);
            // 0x18 is 24, which is MaxMember × MaxSkill.
            this.m_CommandIcon = new cPrefabControllerCommonUICommandSkillButton[0x18];
            yield return cPrefabControllerCommonUICommandSkillButton.createArray(base.ParentScene, this.m_CommandIcon, true, 0.46f, eLayer.UI);
            this.initializeReference();
            for (int i = 0; i < MaxMember; i++)
            {
                // Names are built with two-digit numbers, so i = 0 gives "mbMember01" and
                // "mbMemberBack01".
                this.m_mbMember[i] = this.m_indexer.getComponent<cMbHomeUIPartyOrganizationMember>($"mbMember{i + 1:D2}");
                cMbHomeUIPartyOrganizationMemberBack memberBack = this.m_indexerBG.getComponent<cMbHomeUIPartyOrganizationMemberBack>($"mbMemberBack{i + 1:D2}");
                this.m_mbMember[i].SetMemberBack(memberBack);
                for (int j = 0; j < MaxSkill; j++)
                {
                    // For example, slot 2 with skill 3 gives index 11. OpenSkillPopup reverses
                    // this with / 4 and % 4.
                    int index = (i * MaxSkill) + j;
                    cPrefabControllerCommonUICommandSkillButton skillButton = this.m_CommandIcon[index];
                    base.AddChildPrefabController(skillButton);
                    this.m_mbMember[i].SetCommandIconPrefab(skillButton, j);
                }
            }
            // The dialog shares this screen's menu and back buttons.
            this.m_Dlg.MenuButton = this.m_BtnMenu;
            this.m_Dlg.BackButtonControl = this.m_BtnBack;
        }

        /// <summary>
        /// Returns true when the deck's cost is at or under the player's limit. With a limit of 50,
        /// a cost of 48 gives true and 52 gives false, so the 52-cost deck is not uploaded.
        /// </summary>
        private bool checkCost(int index)
        {
            int deckCost = base.ParamManager.Player.DeckCost;
            int cost = base.ParamManager.Player.getDeck(index).Cost;
            return (cost <= deckCost);
        }

        /// <summary>
        /// Handles one slot for showDeckSet's coroutine pool. releaseDeckResource with an index
        /// destroys only that slot's actor, but it still stops the voice and turns the camera off.
        /// </summary>
        private IEnumerator clearDeck(int idx)
        {
            return this.releaseDeckResource(idx);
        }

        /// <summary>
        /// Builds the popup once and reuses it afterwards.
        /// </summary>
        private IEnumerator CreateSkillPopup()
        {
            if (this.m_SkillPopup == null)
            {
                this.m_SkillPopup = new cPrefabControllerHomeUIUnitCommandDetailPopup(base.ParentScene);
                yield return this.m_SkillPopup.Create(eLayer.UI_Over);
            }
        }

        /// <summary>
        /// Main loop. Each pass yields one frame, then acts on m_Input. Deck paging hands actor
        /// loading to a separately started showDeckSet, so the loop keeps taking input while actors
        /// load.
        /// </summary>
        public IEnumerator Execute()
        {
            // m_CheckEdit has only MaxDeckSet entries, so a DeckMax above that runs past the array; Awake
            // only logs a warning about it.
            for (int i = 0; i < this.m_PM.DeckMax; i++)
            {
                this.m_CheckEdit[i] = false;
            }
            if (!this.m_Background.IsInitialize)
            {
                yield return null;
            }
            this.m_Background.Show(0f);
            this.m_NextScene = string.Empty;
            // The tutorial for this part runs before any input is handled.
            yield return cPrefabControllerCommonUITutorial.execute(base.ParentScene, ePartTutorial.No009);
            bool loop = true;
            while (loop)
            {
                yield return null;
                // Applies the requested camera state only when it differs from the camera's
                // current state.
                bool current = this.m_ActorDetailCameraEnable;
                if ((this.m_ActorDetailCamera != null) && (current != this.m_ActorDetailCamera.isActiveAndEnabled))
                {
                    this.m_ActorDetailCamera.enabled = current;
                }
                // Any other input closes the skill popup. An icon press is left to OpenSkillPopup,
                // which toggles the popup itself.
                if ((this.m_Input != eInput.None) && (this.m_Input != eInput.ShowCommandDetailPopup))
                {
                    this.CloseSkillPopup();
                }
                int idx = this.m_CurrentParty;
                bool openDialog = false;
                switch (this.m_Input)
                {
                    case eInput.ChangeDeckNext:
                    case eInput.ChangeDeckPrev:
                        if (this.m_Input == eInput.ChangeDeckNext)
                        {
                            // Wraps forward. With DeckMax 5, deck 4 goes to 0.
                            idx = (idx + 1) % this.m_PM.DeckMax;
                        }
                        else
                        {
                            // Adding DeckMax keeps the value from going negative before %. With
                            // DeckMax 5, deck 0 gives (0 + 5 - 1) % 5 = 4.
                            idx = ((idx + this.m_PM.DeckMax) - 1) % this.m_PM.DeckMax;
                        }
                        SoundManager.PlaySE("se015", false, string.Empty, string.Empty);
                        // Old actors are removed, and any load still running is cut short, before
                        // the new deck's load starts.
                        yield return this.releaseDeckResource(-1);
                        cGameManager.StartCoroutine(this.showDeckSet(idx, false));
                        this.m_CurrentParty = idx;
                        this.m_PM.Player.setCurrentDeck(this.m_CurrentParty, true);
                        break;

                    case eInput.PressBack:
                        this.m_PM.Player.setCurrentDeck(this.m_CurrentParty, true);
                        loop = false;
                        break;

                    case eInput.PressMenu:
                        // A non-empty m_NextScene means the menu chose another scene, so the loop
                        // ends and NextScene exposes that choice.
                        yield return this.executeGenericMenu();
                        if (!string.IsNullOrEmpty(this.m_NextScene))
                        {
                            loop = false;
                        }
                        break;

                    case eInput.SelectSamurai:
                    {
                        // Copied first, because checkButton may overwrite m_SelectedIndex while
                        // this case yields.
                        int target = this.m_SelectedIndex;
                        GenericUI.FadeOut(0f);
                        while (GenericUI.IsFadePlaying)
                        {
                            yield return null;
                        }
                        if (this.m_Dlg != null)
                        {
                            yield return this.releaseDeckResource(-1);
                            yield return this.m_Dlg.CreateDialogSamurai(this.m_CurrentParty, target, cPrefabControllerHomeUIPartyOrganizationDialog.Type.Normal, null, null);
                            // Records the cost check when the dialog is created. It is checked
                            // again once the dialog finishes.
                            this.m_CheckEdit[this.m_CurrentParty] = this.checkCost(this.m_CurrentParty);
                            this.ShowTopMenu(false);
                            openDialog = true;
                        }
                        break;
                    }
                    case eInput.SelectSamuraiAll:
                        GenericUI.FadeOut(0f);
                        while (GenericUI.IsFadePlaying)
                        {
                            yield return null;
                        }
                        if (this.m_Dlg != null)
                        {
                            yield return this.m_Dlg.CreateDialogSamuraiAll(this.m_CurrentParty, cPrefabControllerHomeUIPartyOrganizationDialog.Type.Normal, null, null);
                            this.m_CheckEdit[this.m_CurrentParty] = this.checkCost(this.m_CurrentParty);
                            this.ShowTopMenu(false);
                            openDialog = true;
                        }
                        while (GenericUI.IsFadePlaying)
                        {
                            yield return null;
                        }
                        break;

                    case eInput.ShowSamuraiDetailPopup:
                        yield return this.executeSamuraiDetailPopup(this.m_SelectedIndex);
                        break;

                    case eInput.ShowCommandDetailPopup:
                        yield return this.OpenSkillPopup(this.m_SelectedIndex);
                        break;
                }
                // Runs the opened dialog to the end. If the dialog reports isDlgOver, the current
                // deck is rechecked and redisplayed.
                if (openDialog)
                {
                    yield return this.m_Dlg.execute();
                    if (this.m_Dlg.isDlgOver)
                    {
                        this.m_CheckEdit[this.m_CurrentParty] = this.checkCost(this.m_CurrentParty);
                        yield return this.releaseDeckResource(-1);
                        cGameManager.StartCoroutine(this.showDeckSet(this.m_CurrentParty, true));
                    }
                    openDialog = false;
                    // Re-applies the actor camera's position, clipping and light settings after
                    // the dialog.
                    this.setupActorCameraLight();
                    if (this.m_Dlg.NextScene != string.Empty)
                    {
                        this.m_NextScene = this.m_Dlg.NextScene;
                        // Leaves the while loop itself, skipping the top menu, the fade-in and the
                        // voice setup.
                        break;
                    }
                    this.ShowTopMenu(true);
                    GenericUI.FadeIn(0f);
                    // The samurai last picked in the dialog becomes the voice source for the next
                    // showDeckSet.
                    cSamurai lastSamurai = this.m_Dlg.LastSamurai;
                    this.SetVoice(lastSamurai);
                }
            }
            yield return this.releaseDeckResource(-1);
            // With the section disabled, a waiting showDeckSet exits and a loading one stops
            // before its next actor.
            this.m_CriticalSection.Enable = false;
            cGameServer gameServer = GameManager.ParamManager.GameServer;
            // Uploads each flagged deck to the server one at a time, in index order.
            for (int i = 0; i < this.m_PM.DeckMax; i++)
            {
                if (this.m_CheckEdit[i])
                {
                    yield return gameServer.setDeck(i);
                }
            }
            this.m_PM.Player.saveQuestCurrentDeck();
            this.CloseSkillPopup();
        }

        /// <summary>
        /// Opens the generic menu and polls it each frame. It stops when the menu returns a scene
        /// name or closes without one.
        /// </summary>
        private IEnumerator executeGenericMenu()
        {
            GenericUI.ShowGenericMenu();
            while (true)
            {
                string nextSceneName = GenericUI.GetNextSceneName();
                if (!string.IsNullOrEmpty(nextSceneName))
                {
                    this.m_NextScene = nextSceneName;
                    break;
                }
                if (!GenericUI.IsGenericMenuShow)
                {
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// index is a slot. An empty slot opens no popup.
        /// </summary>
        private IEnumerator executeSamuraiDetailPopup(int index)
        {
            cSamurai targetSamurai = this.m_PM.Player.getDeck(this.m_CurrentParty).getSamurai(index);
            if (targetSamurai != null)
            {
                yield return cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp(targetSamurai, base.ParentScene, eLayer.UI_Over, true, false, false, false);
            }
        }

        /// <summary>
        /// Adds up TotalPower over all six slots and skips empty ones. Slots with 1200, empty and
        /// 800 give 2000; an empty deck gives 0.
        /// </summary>
        public static int calcTotalPower(cDeck deck)
        {
            int totalPower = 0;
            for (int i = 0; i < MaxMember; i++)
            {
                cSamurai samurai = deck.getSamurai(i);
                if (samurai != null)
                {
                    totalPower += samurai.TotalPower;
                }
            }
            return totalPower;
        }

        /// <summary>
        /// Shows the deck saved on the player, not necessarily deck 0.
        /// </summary>
        public IEnumerator initDisp()
        {
            if (!base.IsInitialize)
            {
                yield return null;
            }
            int deckNo = this.m_PM.Player.DeckNo;
            yield return this.showDeckSet(deckNo, false);
        }

        /// <summary>
        /// All lookups are by object name, through the UI prefab's indexer or the background's
        /// indexer.
        /// </summary>
        private void initializeReference()
        {
            this.m_indexer = base.Object.GetComponent<cMbUIControlIndexer>();
            this.m_indexerBG = this.m_Background.Object.GetComponent<cMbUIControlIndexer>();
            this.m_PvPObject = this.m_indexer.getGameObject("PvP");
            this.m_MultiObject = this.m_indexer.getGameObject("Multi");
            this.m_BtnBack = this.m_indexer.getComponent<cMbUIControlButton>("Btn_return");
            this.m_BtnMenu = this.m_indexer.getComponent<cMbUIControlButton>("Btn_Menu");
            this.m_BtnPrev = this.m_indexer.getComponent<cMbUIControlButton>("Btn_PartyPrev");
            this.m_BtnNext = this.m_indexer.getComponent<cMbUIControlButton>("Btn_PartyNext");
            this.m_BtnSelectAll = this.m_indexer.getComponent<cMbUIControlButton>("Btn_BatchSelect");
            this.m_SprDeckNum = this.m_indexer.getComponent<UISprite>("DeckNum");
            this.m_Swipe = this.m_indexer.getComponent<cMbUIControlSwipe>("Swipe");
            this.m_CtrlRootForward = this.m_indexer.getGameObject("CtrlRootForward");
            this.m_BtnScreen = this.m_indexerBG.getComponent<cMbUIControlButton>("Btn_Screen");
            // Five is the TXTKEY count. A label not found in the UI prefab is looked up again in
            // the background prefab.
            for (int i = 0; i < 5; i++)
            {
                this.m_Label[i] = this.m_indexer.getComponent<UILabel>(this.TXTKEY[i]);
                if (this.m_Label[i] == null)
                {
                    this.m_Label[i] = this.m_indexerBG.getComponent<UILabel>(this.TXTKEY[i]);
                }
            }
        }

        /// <summary>
        /// Creates the Detail3D and UI_Over roots if they are missing. The actor camera starts
        /// disabled until showDeckSet finishes a load.
        /// </summary>
        private IEnumerator InitializeLayer()
        {
            eLayer targetLayer = eLayer.UI_Over;
            eLayer actorLayer = eLayer.Detail3D;
            if (cUtility.GetRoot(actorLayer, true) == null)
            {
                yield return cUtility.CreateRoot(actorLayer);
            }
            GameObject rootObject = cUtility.GetRoot(actorLayer, true);
            if (cUtility.GetRoot(targetLayer, true) == null)
            {
                yield return cUtility.CreateRoot(targetLayer);
            }
            Camera cameraComponent = cUtility.GetRootCamera(actorLayer, true);
            this.m_ActorDetailCamera = cameraComponent;
            this.setupActorCameraLight();
            if (cameraComponent != null)
            {
                cameraComponent.enabled = false;
            }
            this.m_ActorDetailCameraEnable = false;
            // Adds a directional light only when the root has no child named "light". If one
            // already exists, m_Light stays null and setupActorCameraLight skips applying the
            // environment to it.
            Transform lightTransform = rootObject.transform.Find("light");
            if (lightTransform == null)
            {
                GameObject lightObject = new GameObject("light");
                Light light = lightObject.AddComponent<Light>();
                lightObject.name = "light";
                CSTransform.SetParentNoChangeLocalTransform(lightObject, rootObject, true);
                light.type = LightType.Directional;
                // The culling mask limits the light to objects on the Detail3D layer.
                light.cullingMask = LayerMask.GetMask(new string[] { actorLayer.ToString() });
                light.transform.position = ActorLightPosition;
                this.m_Env.apply(light);
                this.m_Light = light;
            }
        }

        /// <summary>
        /// Refreshes the labels, slot widgets and page markers for m_CurrentParty without touching
        /// the 3D actors.
        /// </summary>
        private void setDeckInfo()
        {
            cPlayer player = this.m_PM.Player;
            cDeck deck = player.getDeck(this.m_CurrentParty);
            int totalPower = calcTotalPower(deck);
            int cost = deck.Cost;
            int deckCost = player.DeckCost;
            this.m_Label[2].text = totalPower.ToString();
            this.m_Label[3].text = cost.ToString();
            this.m_Label[4].text = deckCost.ToString();
            // A cost over the limit is shown in a warning colour, and the colour resets to white
            // otherwise.
            if (cost > deckCost)
            {
                this.m_Label[3].color = new Color(0.9294118f, 0.02352941f, 0.4901961f);
            }
            else
            {
                this.m_Label[3].color = Color.white;
            }
            this.m_PvPObject.SetActive(false);
            this.m_MultiObject.SetActive(false);
            // Only the first empty slot receives true. With slots 3 and 5 empty, slot 3 gets
            // SetBlank(true, 3) and slot 5 gets SetBlank(false, 5).
            bool hasOneEmpty = true;
            for (int i = 0; i < MaxMember; i++)
            {
                cSamurai samurai = deck.getSamurai(i);
                if (samurai == null)
                {
                    this.m_mbMember[i].SetBlank(hasOneEmpty, i);
                    hasOneEmpty = false;
                }
                else
                {
                    this.m_mbMember[i].SetSamurai(samurai, i);
                }
            }
            cSamurai leaderSamurai = deck.getSamurai(cDeck.LeaderIndex);
            // Starts with the "no leader skill" text. It is replaced only when a leader exists,
            // has a skill and that skill's data is found.
            this.m_Label[0].text = Text.Get("CommonSamuraiLeaderSkillFormatNone");
            this.m_Label[1].text = string.Empty;
            if (leaderSamurai != null)
            {
                eLeaderSkill leaderSkill = leaderSamurai.getLeaderSkill();
                if (leaderSkill != eLeaderSkill.None)
                {
                    cLeaderSkillData leaderSkillData = GameManager.ParamManager.getLeaderSkillData(leaderSkill);
                    if (leaderSkillData != null)
                    {
                        this.m_Label[0].text = string.Format(Text.Get("CommonSamuraiLeaderSkillFormat"), leaderSkillData.Name);
                        this.m_Label[1].text = leaderSkillData.Flavor;
                    }
                }
            }
            // Deck 0 shows the sprite "no_p1".
            this.m_SprDeckNum.spriteName = $"no_p{this.m_CurrentParty + 1}";
            this.m_SprDeckNum.MakePixelPerfect();
            // Marks the current deck's page sprite (Page01, Page02 and so on) as active. Page
            // sprites that are missing are skipped.
            for (int j = 0; j < this.m_PM.DeckMax; j++)
            {
                string name = $"Page{j + 1:D2}";
                UISprite pageSprite = this.m_indexer.getComponent<UISprite>(name);
                if (pageSprite != null)
                {
                    if (this.m_CurrentParty == j)
                    {
                        pageSprite.spriteName = "page_control02";
                    }
                    else
                    {
                        pageSprite.spriteName = "page_control01";
                    }
                }
            }
        }

        /// <summary>
        /// Only a samurai whose feed type is Voice becomes the voice source. Anything else,
        /// including null, clears it.
        /// </summary>
        private void SetVoice(cSamurai sam)
        {
            if ((sam != null) && (sam.Data.FeedType == eSamuraiFeedType.Voice))
            {
                this.m_VoiceSamurai = sam;
            }
            else
            {
                this.m_VoiceSamurai = null;
            }
        }

        /// <summary>
        /// Shows or hides the forward controls, the background and every existing actor together.
        /// Execute hides them while a dialog is open.
        /// </summary>
        private void ShowTopMenu(bool is_show)
        {
            CSTransform.SetSafeActive(this.m_CtrlRootForward, is_show);
            if (is_show)
            {
                this.m_Background.Show(0f);
            }
            else
            {
                this.m_Background.Hide(0f);
            }
            foreach (cMbActorControllerCommonSamurai samurai in this.m_Actor)
            {
                if (samurai != null)
                {
                    CSTransform.SetSafeActive(samurai.Object, is_show);
                }
            }
        }

        public override void Start()
        {
            base.InitializeEnd();
        }

        /// <summary>
        /// Pressing the icon already shown closes the popup; pressing a different icon fills the
        /// popup for that skill. Index 13 gives slot 3, skill 1 and command entry 3.
        /// </summary>
        private IEnumerator OpenSkillPopup(int index)
        {
            if (index != this.m_SkillLastIndex)
            {
                this.m_SkillLastIndex = index;
                if (this.m_SkillPopup == null)
                {
                    yield return this.CreateSkillPopup();
                    while (!this.m_SkillPopup.IsInitialize)
                    {
                        yield return null;
                    }
                }
                int samuraiIndex = index / MaxSkill;
                int skillIndex = index % MaxSkill;
                cDeck deck = this.m_PM.Player.getDeck(this.m_CurrentParty);
                cSamurai samurai = deck.getSamurai(samuraiIndex);
                SoundManager.PlaySE("se002", false, string.Empty, string.Empty);
                // Skill icons map to the samurai's command entries 2 to 5.
                int samuraiCommandIndex = skillIndex + 2;
                eCommandAction commandActionId = samurai.getCommandAction(samuraiCommandIndex, true);
                // The popup is filled only when the action is set and both getCommandAction
                // variants return the same action. Otherwise m_SkillLastIndex still moves to this
                // icon.
                if ((commandActionId != eCommandAction.None) && (commandActionId == samurai.getCommandAction(samuraiCommandIndex, false)))
                {
                    cSamuraiCommand command = samurai.Command[samuraiCommandIndex];
                    cCommandActionData data = base.ParamManager.getCommandActionData(command.Action);
                    this.m_SkillPopup.SetCommand(samurai, data, this.m_CommandIcon[index].DetailIndex, -1, false, this.m_CommandIcon[index].Object.transform, CommandIconHeight);
                }
            }
            else
            {
                this.CloseSkillPopup();
            }
        }

        /// <summary>
        /// Releases the loader, the popup and every icon before the base teardown.
        /// </summary>
        public override void OnDestroy()
        {
            Debug.Log(eTTY.Home, "PartyOrganization:OnDestroy");
            this.m_SamuraiLoader.Release();
            if (this.m_SkillPopup != null)
            {
                this.m_SkillPopup.Destroy(true);
            }
            for (int i = 0; i < this.m_CommandIcon.Length; i++)
            {
                if (this.m_CommandIcon[i] != null)
                {
                    this.m_CommandIcon[i].Destroy(true);
                }
            }
            base.OnDestroy();
        }

        public string NextScene
        {
            get
            {
                return this.m_NextScene;
            }
        }

        /// <summary>
        /// id &lt; 0 destroys every actor, and an id of 0–5 destroys only that slot. Every call
        /// stops the voice and turns the camera off. It first waits for any showDeckSet holding the
        /// section; that loader sees m_isReleasingResource, unlocks and quits before its next
        /// actor.
        /// </summary>
        private IEnumerator releaseDeckResource(int id = -1)
        {
            this.m_isReleasingResource = true;
            while (!this.isFreeCriticalSection())
            {
                yield return null;
            }
            if (id < 0)
            {
                for (int i = 0; i < MaxMember; i++)
                {
                    if (this.m_Actor[i] != null)
                    {
                        UnityEngine.Object.Destroy(this.m_Actor[i].gameObject);
                        this.m_Actor[i] = null;
                    }
                }
            }
            else if ((id < MaxMember) && (this.m_Actor[id] != null))
            {
                UnityEngine.Object.Destroy(this.m_Actor[id].gameObject);
                this.m_Actor[id] = null;
            }
            if (this.m_Voice != null)
            {
                this.m_Voice.AutoDestroy = true;
                this.m_Voice.StopImmediate();
                this.m_Voice = null;
                // The cue sheet is released only after its voice has been stopped.
                base.ParentScene.SoundManager.ReleaseCueSheetImmediate(this.m_CueSheetName);
            }
            // The camera stays off until a later showDeckSet sets the request flag again.
            this.m_ActorDetailCamera.enabled = false;
            this.m_ActorDetailCameraEnable = false;
            this.m_isReleasingResource = false;
        }

        /// <summary>
        /// Resets the rotation before rotating so repeated calls don't add up. The field of view
        /// goes through cMb3DAdjustVerticalAspect's BaseFieldOfView rather than being set on the
        /// camera directly.
        /// </summary>
        private void setupActorCameraLight()
        {
            if (this.m_ActorDetailCamera != null)
            {
                Camera detailCamera = this.m_ActorDetailCamera;
                detailCamera.transform.position = ActorCameraPosition;
                detailCamera.transform.rotation = Quaternion.identity;
                detailCamera.transform.Rotate(ActorCameraEulerAngle);
                detailCamera.gameObject.GetComponent<cMb3DAdjustVerticalAspect>().BaseFieldOfView = ActorCameraFieldOfView;
                detailCamera.nearClipPlane = ActorCameraNearClip;
                detailCamera.farClipPlane = ActorCameraFarClip;
            }
            if (this.m_Light != null)
            {
                this.m_Env.apply(this.m_Light);
            }
        }

        /// <summary>
        /// Shows one deck: clears its friend samurai, releases each slot through pooled coroutines,
        /// refreshes the labels, then loads actors while holding the critical section.
        /// </summary>
        private IEnumerator showDeckSet(int deckNo, bool voice = false)
        {
            if (this.m_PM != null)
            {
                cSamurai samurai;
                cMbActorControllerCommonSamurai actor;
                this.m_CurrentParty = deckNo;
                cPlayer player = this.m_PM.Player;
                cDeck deck = player.getDeck(this.m_CurrentParty);
                deck.clearFriendSamurai();
                ArrayList pools = new ArrayList();
                int idx = 0;
                while (idx < MaxMember)
                {
                    cCoroutine.Pool(this.clearDeck(idx), pools, false);
                    idx++;
                }
                while (cCoroutine.Run(pools, 50))
                {
                    yield return null;
                }
                this.setDeckInfo();
                // The newest request wins. If next is pressed twice quickly, the calls take
                // serials 7 and 8; the first is still waiting, fails checkLockable(7) and exits,
                // so only the later deck loads.
                int serial = this.m_CriticalSection.getSerialNumber();
                while (!this.m_CriticalSection.checkFree())
                {
                    yield return null;
                    if (!this.m_CriticalSection.Enable)
                    {
                        yield break;
                    }
                }
                if (!this.m_CriticalSection.checkLockable(serial))
                {
                    yield break;
                }
                this.m_CriticalSection.lockSection(serial);
                for (int i = 0; i < MaxMember; i++)
                {
                    samurai = deck.getSamurai(i);
                    if (samurai != null)
                    {
                        if (!this.m_CriticalSection.Enable)
                        {
                            break;
                        }
                        // A release is in progress, so this loader gives up the section and lets
                        // releaseDeckResource continue.
                        if (this.m_isReleasingResource)
                        {
                            this.m_CriticalSection.unlockSection(serial);
                            yield break;
                        }
                        yield return this.m_SamuraiLoader.Load(samurai, i, null, 1f);
                        actor = this.m_SamuraiLoader.getLastLoadSamuraiActor();
                        actor.OnDemoShowEtc();
                        actor.OnDemoHideHiddenItemAll();
                        // Spreads the actors along x: slot 0 sits at 3.15, slot 2 at 0.05 and slot
                        // 5 at -4.6.
                        actor.transform.position = new Vector3((-1.55f * (i - 2)) + 0.05f, 0f, -1f);
                        actor.setRimLightParam(this.m_Env.RimColor, this.m_Env.RimPower);
                        actor.setOutlineParam(this.m_Env.OutlineColor, this.m_Env.OutlinePower);
                        actor.gameObject.transform.Rotate(new Vector3(0f, (float) samurai.Data.RotateY, 0f));
                        this.m_Actor[i] = actor;
                    }
                }
                // Plays the chosen samurai's voice once. It stops the previous voice, loads the
                // new cue sheet and clears m_VoiceSamurai so the next load stays silent.
                if (this.m_VoiceSamurai != null)
                {
                    if (this.m_Voice != null)
                    {
                        this.m_Voice.AutoDestroy = true;
                        this.m_Voice.StopImmediate();
                        this.m_Voice = null;
                        base.ParentScene.SoundManager.ReleaseCueSheetImmediate(this.m_CueSheetName);
                    }
                    this.m_CueSheetName = this.m_VoiceSamurai.Data.CueSheetName;
                    yield return SoundManager.LoadCueSheet(this.m_CueSheetName, false);
                    this.m_VoiceSamurai = null;
                    while (SoundManager.IsLoadingCueSheat)
                    {
                        yield return null;
                    }
                    if (SoundManager.HasCue(this.m_CueSheetName, this.m_Cue))
                    {
                        this.m_Voice = base.ParentScene.SoundManager.PlayVoice(this.m_CueSheetName, this.m_Cue, false, string.Empty, string.Empty);
                        if (this.m_Voice != null)
                        {
                            // Turning AutoDestroy off keeps the source so releaseDeckResource can
                            // stop it later.
                            this.m_Voice.AutoDestroy = false;
                        }
                    }
                }
                // Execute applies this request to the camera on its next pass.
                this.m_ActorDetailCameraEnable = true;
                this.m_CriticalSection.unlockSection(serial);
            }
            yield break;
        }

        /// <summary>
        /// True when no showDeckSet holds the section.
        /// </summary>
        public bool isFreeCriticalSection()
        {
            return this.m_CriticalSection.checkFree();
        }

        /// <summary>
        /// Values checkButton can produce. None means no input this poll.
        /// </summary>
        private enum eInput
        {
            None,
            PressBack,
            PressMenu,
            ChangeDeckNext,
            ChangeDeckPrev,
            SelectSamurai,
            SelectSamuraiAll,
            ShowSamuraiDetailPopup,
            ShowCommandDetailPopup,
            TapScreen
        }

        /// <summary>
        /// Mirrors the TXTKEY order used for m_Label. Max equals the label count, 5.
        /// </summary>
        private enum eLabel
        {
            LeaderSkillName,
            LeaderSkillSummary,
            PowerInf,
            CostNow,
            CostLimit,
            Max
        }

        /// <summary>
        /// A single lock keyed by serial numbers. m_SectionNumber is 0 when free, or the serial of
        /// the holder.
        /// </summary>
        private class cCriticalSection
        {
            private int m_SerialNumber;
            private int m_SectionNumber;
            private const int SERIAL_NUMBER_MAX = 9999;
            private bool m_Enable = true;

            public bool checkFree()
            {
                return (this.m_SectionNumber == 0);
            }

            /// <summary>
            /// Only the most recently issued serial can lock the section.
            /// </summary>
            public bool checkLockable(int dst)
            {
                return (dst == this.m_SerialNumber);
            }

            /// <summary>
            /// Wraps from 9999 back to 1, never to 0, so a held section can never read as free.
            /// </summary>
            public int getSerialNumber()
            {
                this.m_SerialNumber++;
                if (this.m_SerialNumber > SERIAL_NUMBER_MAX)
                {
                    this.m_SerialNumber = 1;
                }
                return this.m_SerialNumber;
            }

            public bool lockSection(int serial)
            {
                if (!this.checkLockable(serial))
                {
                    return false;
                }
                this.m_SectionNumber = serial;
                return true;
            }

            /// <summary>
            /// Clears the section whatever serial is passed.
            /// </summary>
            public bool unlockSection(int serial)
            {
                this.m_SectionNumber = 0;
                return true;
            }

            /// <summary>
            /// Starts true. Execute sets it false on exit so any running showDeckSet stops.
            /// </summary>
            public bool Enable
            {
                get
                {
                    return this.m_Enable;
                }
                set
                {
                    this.m_Enable = value;
                }
            }
        }
    }

    /// <summary>
    /// Background prefab controller. Its Show and Hide are inherited, and the party editor calls
    /// them alongside the top menu.
    /// </summary>
    public class cPrefabControllerHomeUIPartyOrganizationBG : aPrefabController
    {
        public cPrefabControllerHomeUIPartyOrganizationBG(aSceneController parentScene) : base(parentScene)
        {
        }

        public override void Awake()
        {
            base.ShowInit();
        }

        public override void Start()
        {
            base.InitializeEnd();
        }

        /// <summary>
        /// Returns early both before initialization and while playing, and does no per-frame work
        /// after those checks.
        /// </summary>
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
    }
}
