/*
 * Runs the detail screen for one kunoichi: it builds the UI, the skill buttons and a 3D actor on
 * the Detail3D layer, and switches among a default layout, a 2D-figure layout and a rotatable 3D
 * layout. Update polls input every frame and starts coroutines for the detail dialog, dress
 * select, craft tree, equip-all and grade-up flows. Each of those flows sets m_IsOpenDialog, which
 * blocks further input, and clears it when it finishes. A new character is handed over in two
 * steps: SetKunoichi loads the atlas and publishes m_NextKunoichi, and Update later applies that
 * atlas and moves the character into m_Kunoichi. SetInit reads m_Kunoichi, m_KunoichiActor and the
 * skill button arrays, so it needs SetKunoichi's hand-off, LoadKunoichi and CreateSkill to have
 * completed first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Samurai.Network;
using Samurai.Sound;
using Samurai.App.UICommon;
using Samurai.App.Home;
using Samurai.App.Home.MyPageStore;
using Samurai.App.Battle;
using Samurai.ThreeD;
using Samurai.UI;

namespace Samurai.App.Common
{
    /// <summary>
    /// Its lifetime hooks come from aPrefabController: Create loads the prefabs, Awake resolves
    /// named components through the indexer, and OnDestroy tears down the sub-controllers and
    /// releases atlases.
    /// </summary>
    public class cPrefabControllerCommonUIKunoichiDetail : aPrefabController
    {
        #region CueName
        /// <summary>
        /// PlayVoice indexes into these cue names within the cue sheet built in SetKunoichi.
        /// SetInit plays entry 0, and any index outside 0..1 only stops the current voice.
        /// </summary>
        private static readonly string[] CueName =
        {
            "kunoichi_kyara_0001",
            "kunoichi_kyara_0002",
        };
        #endregion    

        #region Data
        private enum eInformationMode
        {
            Status,
            Explantion,
        }

        /// <summary>
        /// None is the default layout, with the 2D figure and the 3D actor both shown and both mode
        /// buttons enabled. Kunoichi2D shows only the figure, and Kunoichi3D shows only the actor,
        /// which can then be turned by dragging.
        /// </summary>
        private enum eKunoichiMode
        {
            None,
            Kunoichi2D,
            Kunoichi3D,
        }

        /// <summary>
        /// Acts as the "nothing pressed" result of the Press* scans and as the reset value of the
        /// front-touch indices. It can only serve as a sentinel while every skill button array has
        /// fewer than 9 entries.
        /// </summary>
        private const int SkillMax = 9;
        /// <summary>
        /// SwipeAndPush multiplies this by the horizontal drag distance to get degrees about Y. A
        /// drag of 10 NGUI units to the right turns the actor by -4.5 degrees.
        /// </summary>
        private const float KunoichiActRotationSpeed = -0.45f;
        /// <summary>
        /// SetKunoichi appends the integer character ID to this prefix, so ID 3 gives
        /// "VO_KUNOICHI_003".
        /// </summary>
        private const string CueSheetName = "VO_KUNOICHI_00";

        /// <summary>
        /// Holds the index of a skill button press to swallow once. It is shared by the field,
        /// battle and home arrays: when a scan finds a press at this index, it resets the value to
        /// SkillMax and reports no press.
        /// </summary>
        private int m_FrontTouthSkills = SkillMax;
        /// <summary>
        /// Plays the same swallow-once role as m_FrontTouthSkills, but only for the command skill
        /// buttons scanned by PressCmdSkill.
        /// </summary>
        private int m_FrontTouthCmdSkill = SkillMax;
        /// <summary>
        /// These hold NGUI touch positions. The previous one is the base for the next rotation step
        /// and moves only when the x coordinate changes.
        /// </summary>
        private Vector2 m_PrevPos = new Vector2();
        private Vector2 m_CurrentPos = new Vector2();
        private UnityEngine.GameObject m_SkillPopupPanel;
        /// <summary>
        /// Becomes true on the first frame the act button is pressed in 3D mode, so that later
        /// frames rotate instead of re-recording the start point.
        /// </summary>
        private bool m_Press;
        private bool m_IsSpa;
        private string m_CueSheetName;        
        private bool m_PressReturn;
        private bool m_PressIntimacy;
        /// <summary>
        /// Gives the default layout's figure position per character, indexed by ID - 1, so the four
        /// entries cover IDs 1 through 4.
        /// </summary>
        private static readonly Vector3[] Kunoichi2DPos = {
            new Vector3(-15f, -90f, 0f), 
            new Vector3(6f, -68f, 0f),
            new Vector3(-22f, -98f, 0f),
            new Vector3(0f, -95f, 0f),
        };
        private static readonly Vector3 Kunoichi2DScale = new Vector3(0.85f, 0.85f, 0.85f);
        /// <summary>
        /// Gives the figure position per character in 2D mode, indexed by ID - 1 in the same way.
        /// Every entry sits further right than its default-layout counterpart.
        /// </summary>
        private static readonly Vector3[] Kunoichi2DPos_2DMode = {
            new Vector3(46f, -94f, 0f), 
            new Vector3(70f, -70f, 0f),
            new Vector3(58f, -94f, 0f),
            new Vector3(60f, -94f, 0f),
        };
        private static readonly Vector3 Kunoichi2DScale_2DMode = new Vector3(0.87f, 0.87f, 0.87f);
        /// <summary>
        /// Sets the width and height of the figure panel's clip region. The 2D-mode region is wider
        /// (776 against 582) so the shifted figure stays visible.
        /// </summary>
        private static readonly Vector2 PanelSoftClipSize = new Vector2(582f, 1000f);
        private static readonly Vector2 PanelSoftClipSize_2DMode = new Vector2(776f, 1000f);
        /// <summary>
        /// Sets the clip softness at the panel edges. 2D and 3D mode use the narrower 80-unit
        /// horizontal fade.
        /// </summary>
        private static readonly Vector2 PanelSoftClipSoftnessSize = new Vector2(160f, 4f);
        private static readonly Vector2 PanelSoftClipSoftnessSize_2DMode = new Vector2(80f, 4f);
        /// <summary>
        /// Places the camera at z 5.4. setupActorCamera then turns it 180 degrees about Y so it
        /// faces the actor at z 0.75.
        /// </summary>
        private static readonly Vector3 ActorCameraPosition = new Vector3(0f, 1.15f, 5.4f);
        private static readonly Vector3 ActorCameraEulerAngle = new Vector3(0f, 180f, 0f);
        /// <summary>
        /// Gives the actor's pose in the default layout. UpdateKunoichiMode restores it whenever it
        /// leaves 3D mode.
        /// </summary>
        private static readonly Vector3 ActorPosition = new Vector3(0.25f, 0.57f, 0.75f);
        private static readonly float ActorScale = 0.85f;
        private static readonly Vector3 ActorRotation = new Vector3(0f, -10f, 0f);
        /// <summary>
        /// 3D mode moves the actor right and scales it to 1.04 so it fills the panel while the
        /// figure is hidden.
        /// </summary>
        private static readonly Vector3 ActorPosition_3DMode = new Vector3(0.6f, 0.58f, 0.75f);
        private static readonly float ActorScale_3DMode = 1.04f;

        /// <summary>
        /// setupActorCamera also writes the field of view into cMb3DAdjustVerticalAspect as its
        /// base value, so the aspect adjustment starts from 15 degrees.
        /// </summary>
        private const float ActorCameraFieldOfView = 15f;
        private const float ActorCameraNearClip = 0.3f;
        private const float ActorCameraFarClip = 400f;
        #endregion

        /// <summary>
        /// Is true during ChangeInfo's 0.5 second panel transition; a ChangeInfo call made
        /// meanwhile returns at once.
        /// </summary>
        private bool m_StatusAnimLock;
        /// <summary>
        /// Is true while the status panel is shown and false while the skill panel is shown. The
        /// vertical swipe checks in Update read it to choose the direction.
        /// </summary>
        private bool m_IsStatus;
        /// <summary>
        /// Is set by horizontal swipes in Update. While either flag is set, Update does nothing
        /// until the owner calls ResetSwipe.
        /// </summary>
        private bool m_SwipeNext;
        private bool m_SwipePrev;
        /// <summary>
        /// When true, Update still lets the detail dialog close but ignores all other input.
        /// </summary>
        public bool Lock { get; set; }
        /// <summary>
        /// Holds the voice currently playing. It is kept with AutoDestroy off so StopVoice and the
        /// next PlayVoice can still reach it.
        /// </summary>
        private cMbCriAtomSource m_Voice;
        private UISprite m_Figure;
        private UISprite m_FigureShadow;
        private UISprite m_KunoichiBG;
        private UIPanel m_FigurePanel;
        private cMbUISimpleFade m_FigureFade;
        private cKunoichi m_Kunoichi;
        /// <summary>
        /// Holds the character whose atlas SetKunoichi has loaded but which Update has not yet
        /// applied. While it is non-null, further SetKunoichi calls are ignored.
        /// </summary>
        private cKunoichi m_NextKunoichi;
        /// <summary>
        /// Is the skin whose atlas ReleaseFigure releases in preference to the character's own
        /// atlas.
        /// </summary>
        private	cKunoichiSkinItemData m_PreviewSkin = null;
        /// <summary>
        /// Update compares this with the player's current money, and a difference refreshes the
        /// accessory slots.
        /// </summary>
        private int m_MoneyRecord = 0;
        private cPlayer m_Player;
        private cMbUIControlButton m_IntimacyButton;
        private cMbUIControlButton m_2DModeButton;
        private cMbUIControlButton m_3DModeButton;
        private cMbUIControlIndexer m_indexer;
        private cMbUIControlSwipe m_SwipeHorizontal;
        private cMbUIControlSwipe m_SwipeVertical;
        private cMbUICommonWeaponSlot m_WeaponSlot;
        private cMbCommonUIKunoichiDetailAccessory m_Accessory;
        private cMbCommonUIKunoichiDetailGradeUpAnimation m_GradeUpAnimation;
        private cMbCommonUIKunoichiDetailStatus m_DetailStatus;
        private cMbCommonUIKunoichiDetailSkill m_DetailSkill;
        private cPrefabControllerHomeUIUnitEquipAllConfirmDialog m_EquipAllDialog;
        /// <summary>
        /// Is set when any dialog flow starts and cleared by that flow at its end. While set,
        /// Update returns before reading buttons, swipes or skill presses.
        /// </summary>
        private bool m_IsOpenDialog;
        /// <summary>
        /// Is write-only from outside; while it is true, Update does nothing.
        /// </summary>
        public bool WaitChangeKunoichi { set { m_IsWaitChangeKunoichi = value; } }
        private bool m_IsWaitChangeKunoichi;
        private eKunoichiMode m_KunoichiMode = eKunoichiMode.None;
        private cMbActorControllerCommonKunoichi m_KunoichiActor = null;
        private Light m_Light = null;
        private Camera m_ActorDetailCamera = null;
        private cGameParamManager m_PM;
        private cSynthUtil m_SynthUtil;
        private cUIEnvironment m_Env;

        /// <summary>
        /// Records the player's money at construction as the first baseline for the money check in
        /// Update.
        /// </summary>
        public cPrefabControllerCommonUIKunoichiDetail(aSceneController parentScene) : base(parentScene)
        {
            m_Player = GameManager.ParamManager.Player;
            m_MoneyRecord = m_Player.Money;
        }

        /// <summary>
        /// Creates the Detail3D and UI_Over roots when they are missing, running both creations
        /// together and yielding until the pooled coroutines report done. It then aims the layer
        /// camera and adds a directional light only when the root has no child named "light".
        /// </summary>
        private IEnumerator InitializeLayer()
        {
            eLayer uiover = eLayer.UI_Over;
            eLayer layer = eLayer.Detail3D;
            ArrayList coroutineList = new ArrayList();
            if (cUtility.GetRoot(layer, true) == null)
            {
                cCoroutine.Pool(cUtility.CreateRoot(layer), coroutineList);
            }
            if (cUtility.GetRoot(uiover, true) == null)
            {
                cCoroutine.Pool(cUtility.CreateRoot(uiover), coroutineList);
            }
            while (cCoroutine.Run(coroutineList))
            {
                yield return null;
            }


			// Camera
            GameObject root = cUtility.GetRoot(layer, true);
            Camera cam = cUtility.GetRootCamera(layer, true);
            m_ActorDetailCamera = cam;
            setupActorCamera();
            if (cam != null)
            {
                cam.enabled = true;
            }

			// Light
			Transform lightTransform = root.transform.Find("light");
			// When a light already exists, m_Light stays null, and setupActorCamera then does not
			// re-apply the environment to it.
			if (lightTransform == null)
			{
				GameObject lightObject = new GameObject("light");
                Light light = lightObject.AddComponent<Light>();
                lightObject.name = "light";
				CSTransform.SetParentNoChangeLocalTransform(lightObject, root);

				light.type = LightType.Directional;
				// Limits the light to the Unity layer whose name matches the enum name, so only
				// the 3D actor layer is lit.
				light.cullingMask = LayerMask.GetMask(new string[]{ layer.ToString() });

				m_Env.apply(light);
                m_Light = light;
			}
	    }

        /// <summary>
        /// Sets the actor camera's pose and lens from the constants, then re-applies the UI
        /// environment to the created light. It assumes the camera object carries
        /// cMb3DAdjustVerticalAspect.
        /// </summary>
        private void setupActorCamera()
        {
            if (m_ActorDetailCamera != null)
            {
                m_ActorDetailCamera.gameObject.GetComponent<cMb3DAdjustVerticalAspect>().enabled = true;
                Camera cam = m_ActorDetailCamera;
                cam.transform.position = ActorCameraPosition;
                // Resetting to identity before Rotate keeps repeated calls from stacking the 180
                // degree turn.
                cam.transform.rotation = Quaternion.identity;
                cam.transform.Rotate(ActorCameraEulerAngle);

                cam.fieldOfView = ActorCameraFieldOfView;
                cam.nearClipPlane = ActorCameraNearClip;
                cam.farClipPlane = ActorCameraFarClip;

                cam.gameObject.GetComponent<cMb3DAdjustVerticalAspect>().BaseFieldOfView = ActorCameraFieldOfView;
            }
            if (m_Light != null)
            {
                m_Env.apply(m_Light);
            }
        }

        /// <summary>
        /// Replaces the 3D actor with one built from the character's in-home skin. It waits for the
        /// asset bundle and then for the actor's related resources, places and shades the actor
        /// from the environment, and leaves it hidden so that SetInit or UpdateKunoichiMode decides
        /// when it appears.
        /// </summary>
        public IEnumerator LoadKunoichi(cKunoichi kunoichi)
        {
            // Deletes the previous actor first, so only one actor ever sits on the Detail3D layer.
            DeleteKunoichiActor();

            cAssetBundle ab = null;
            ab = ResourceManager.Load(kunoichi.Data.ActorPathFromSkin(eKunoichiSkinUsed.InHome), false);

            while (ab.IsLoading)
            {
                yield return null;
            }

            cMbActorControllerCommonKunoichi actor =
                (cMbActorControllerCommonKunoichi)ResourceManager.InstantiatePrefabActor(
                    ab.Object, cResourceManager.eActorScene.Home, null, "Battle.cMbActorControllerCommonKunoichi", 
                    ParentScene, eLayer.Detail3D, "Kunoichi", ActorScale);

            actor.LoadRelatedResource(eActorCommonSetting.Home);

            while (actor.IsLoading)
            {
                yield return null;
            }

            // The bundle is unloaded only after the actor has finished loading its related
            // resources.
            ab.Unload(false);

            m_KunoichiActor = actor;
            m_KunoichiActor.gameObject.transform.position = ActorPosition;
            m_KunoichiActor.gameObject.transform.localRotation = Quaternion.Euler(ActorRotation);
            m_KunoichiActor.setRimLightParam(m_Env.RimColor, m_Env.RimPower);
            m_KunoichiActor.setOutlineParam(m_Env.OutlineColor, m_Env.OutlinePower);
            m_KunoichiActor.Hide();
        }
        /// <summary>
        /// Nulls the field after destroying the actor so that every later null check in this class
        /// skips the actor.
        /// </summary>
        private void DeleteKunoichiActor()
        {
            if (m_KunoichiActor != null)
            {
                UnityEngine.Object.Destroy(m_KunoichiActor.gameObject);
                m_KunoichiActor = null;
            }
        }

        /// <summary>
        /// Lets the player turn the actor by dragging the act button, and works only in 3D mode.
        /// The first press frame records the touch point, and later held frames rotate by the x
        /// distance since the last point. For example, x 100 then x 120 gives 20 * -0.45 = -9
        /// degrees. Releasing the button clears m_Press.
        /// </summary>
        private void SwipeAndPush()
        {
            if (m_KunoichiMode == eKunoichiMode.Kunoichi3D)
            {
                if (!m_Press && m_KunoichiActButton.State == eBtnState.Press)
                {
                    m_Press = true;
                    cCoordinates.GetTouchPointToNGUI(ref m_PrevPos);
                    // Clears both front-touch indices at the start of a drag, so the next skill
                    // button press is never swallowed.
                    InitializeSkillButton();
                }
                else if (m_KunoichiActButton.State == eBtnState.Press)
                {

                    cCoordinates.GetPressPointToNGUI(ref m_CurrentPos);
                    Vector2 diff = m_CurrentPos - m_PrevPos;

                    // Keeps the base point when only y changes, so a vertical wobble does not lose
                    // the pending horizontal motion.
                    if (m_PrevPos.x != m_CurrentPos.x)
                    {
                        Vector3 angles = new Vector3(0, ((float)diff.x * KunoichiActRotationSpeed), 0);
                        m_KunoichiActor.gameObject.transform.Rotate(angles);
                        m_PrevPos = m_CurrentPos;
                    }
                }
                else
                {
                    m_Press = false;
                }
            }
        }
        private cPrefabControllerCommonBackground m_UIBackground;

        /// <summary>
        /// Are filled by CreateSkill: CommandMax command buttons, then home, battle and search
        /// skill buttons sized by their per-type maximums.
        /// </summary>
        private cPrefabControllerCommonUICommandSkillButton[] m_UICmdSkill;
        private cPrefabControllerCommonUICommandSkillButton[] m_UIBattleSkills;
        private cPrefabControllerCommonUICommandSkillButton[] m_UIHomeSkills;
        private cPrefabControllerCommonUICommandSkillButton[] m_UIFieldSkills;
        private cPrefabControllerHomeUIKunoichiDetailSkillPopup m_SkillPopup;
        private cPrefabControllerHomeUIKunoichiDetailDialog m_Dialog;
        private cPrefabControllerHomeUIKunoichiDetailCommon m_Common;
        private cPrefabControllerHomeUIUnitCraftTreeDlg m_CraftTreeDialog;
        private cPrefabControllerCommonUIKunoichiGradeUp m_GradeUP;
        private cPrefabControllerCommonUIKunoichiAbilityGetDialog m_AbilityGetDialog;

        /// <summary>
        /// Returns the index of the first pressed command button, or SkillMax. If that first press
        /// matches m_FrontTouthCmdSkill, it clears the marker and returns SkillMax without looking
        /// at later buttons. Update calls it twice in one frame and relies on both calls giving the
        /// same result.
        /// </summary>
        public int PressCmdSkill()
        {
            for (int i = 0; i < m_UICmdSkill.Length; i++)
            {
                if (m_UICmdSkill[i].Press)
                {
                    if (i == m_FrontTouthCmdSkill)
                    {
                        m_FrontTouthCmdSkill = SkillMax;
                        break;
                    }

                    return i;
                }
            }
            return SkillMax;
        }

        /// <summary>
        /// Works like PressCmdSkill for the field buttons. The marker it checks,
        /// m_FrontTouthSkills, is shared with the battle and home scans, so a swallow in one group
        /// resets it for all three.
        /// </summary>
        public int PressFieldSkills()
        {
            for (int i = 0; i < m_UIFieldSkills.Length; i++)
            {
                if (m_UIFieldSkills[i].Press)
                {
                    if (i == m_FrontTouthSkills)
                    {
                        m_FrontTouthSkills = SkillMax;
                        break;
                    }

                    return i;
                }
            }
            return SkillMax;
        }
        public int PressBattleSkills()
        {
            for (int i = 0; i < m_UIBattleSkills.Length; i++)
            {
                if (m_UIBattleSkills[i].Press)
                {
                    if (i == m_FrontTouthSkills)
                    {
                        m_FrontTouthSkills = SkillMax;
                        break;
                    }

                    return i;
                }
            }
            return SkillMax;
        }
        public int PressHomeSkills()
        {
            for (int i = 0; i < m_UIHomeSkills.Length; i++)
            {
                if (m_UIHomeSkills[i].Press)
                {
                    if (i == m_FrontTouthSkills)
                    {
                        m_FrontTouthSkills = SkillMax;
                        break;
                    }

                    return i;
                }
            }
            return SkillMax;
        }
        /// <summary>
        /// Reports the weapon slot's select input, but gives false while any dialog flow is open.
        /// </summary>
        public bool PressWeapon
        {
            get { return m_WeaponSlot.InputSelect && !m_IsOpenDialog; }
        }
        public bool HoldWeapon
        {
            get { return m_WeaponSlot.InputDetail && !m_IsOpenDialog; }
        }
        /// <summary>
        /// Places the command popup at the slot's position in the skill panel's space: the parent's
        /// local position plus its own parent's local position, with z dropped. Local (10,20) under
        /// (100,-50) gives (110,-30,0). index must be valid for CommandParents.
        /// </summary>
        public void CmdSkill(int index)
        {
            GameObject commandParent = m_DetailSkill.CommandParents[index];

            var local = commandParent.transform.localPosition;
            var localShift = commandParent.transform.parent.transform.localPosition;

            m_SkillPopup.SetCmdSkillPopPos(new Vector3(local.x + localShift.x, local.y + localShift.y), eLayer.UI_Over);
            m_SkillPopup.SetUpCmd(m_Kunoichi, index);
        }
        /// <summary>
        /// index counts within the home button array. ConvertSkillIndex turns it into the
        /// character's skill slot for the popup's content.
        /// </summary>
        public void HomeSkills(int index)
        {
            m_SkillPopup.SetSkillsPopPos(eSkillType.Base, GetSkillVector3(index, eSkillType.Base), eLayer.UI_Over);
            m_SkillPopup.SetUpSkills(m_Kunoichi, ConvertSkillIndex(index, eSkillType.Base));
        }
        public void BattleSkills(int index)
        {
            m_SkillPopup.SetSkillsPopPos(eSkillType.Battle, GetSkillVector3(index, eSkillType.Battle), eLayer.UI_Over);
            m_SkillPopup.SetUpSkills(m_Kunoichi, ConvertSkillIndex(index, eSkillType.Battle));
        }
        public void FieldSkills(int index)
        {
            m_SkillPopup.SetSkillsPopPos(eSkillType.Quest, GetSkillVector3(index, eSkillType.Quest), eLayer.UI_Over);
            m_SkillPopup.SetUpSkills(m_Kunoichi, ConvertSkillIndex(index, eSkillType.Quest));
        }
        /// <summary>
        /// Adds the slot object's local position to its parent's local position, the same way
        /// CmdSkill does, for the parent array that matches the type. Any other skill type gives
        /// the origin.
        /// </summary>
        public Vector3 GetSkillVector3(int index, eSkillType type)
        {
            switch (type)
            {
                case eSkillType.Base:
                    var findObj0 = m_DetailSkill.BaseParents[index];
                    var local0 = findObj0.transform.localPosition;
                    var local0Shift = findObj0.transform.parent.transform.localPosition;
                    return new Vector3(local0.x + local0Shift.x, local0.y + local0Shift.y);
                case eSkillType.Battle:
                    var findObj1 = m_DetailSkill.BattleParents[index];
                    var local1 = findObj1.transform.localPosition;
                    var local1Shift = findObj1.transform.parent.transform.localPosition;
                    return new Vector3(local1.x + local1Shift.x, local1.y + local1Shift.y);
                case eSkillType.Quest:
                    var findObj2 = m_DetailSkill.FieldParents[index];
                    var local2 = findObj2.transform.localPosition;
                    var local2Shift = findObj2.transform.parent.transform.localPosition;
                    return new Vector3(local2.x + local2Shift.x, local2.y + local2Shift.y);
                default:
                    return Vector3.zero;
            }
        }
        /// <summary>
        /// Loads and builds the screen's parts in order: the common menu, the main UI instantiated
        /// with this controller, the skill popup, the detail dialog on UI_Over, and the background.
        /// Each step finishes before the next begins.
        /// </summary>
        public IEnumerator Create()
        {
            cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Home/UIKunoichiDetailCommon");
            m_Common = new cPrefabControllerHomeUIKunoichiDetailCommon(ParentScene);
            yield return cGameManager.StartCoroutine(m_Common.Create());
            ab.Unload(false);

            ab = rm.Load("UI/Common/UIKunoichiDetail");

            while (ab.IsLoading)
            {
                yield return null;
            }

            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            ab.Unload(false);

            m_SkillPopup = new cPrefabControllerHomeUIKunoichiDetailSkillPopup(ParentScene);
            yield return cGameManager.StartCoroutine(m_SkillPopup.Create(eLayer.UI));
            yield return null;

            m_SkillPopup.setRootObject(m_SkillPopupPanel);
            m_SkillPopup.Object.transform.localPosition = Vector3.zero;
            yield return null;

            ab = rm.Load("UI/Common/UIKunoichiDetailDialog");
            m_Dialog = new cPrefabControllerHomeUIKunoichiDetailDialog(ParentScene);

            while (ab.IsLoading)
            {
                yield return null;
            }
            rm.InstantiatePrefabUI(ab.Object, m_Dialog, eLayer.UI_Over);
            ab.Unload(false);

            ab = rm.Load("UI/Common/Background");

            m_UIBackground = new cPrefabControllerCommonBackground(ParentScene);
            yield return cGameManager.StartCoroutine(m_UIBackground.create());
            ab.Unload(false);
        }

        /// <summary>
        /// Destroys the actor and the sub-controllers. ReleaseWeapon has to come before
        /// ReleaseFigure, because ReleaseFigure can set m_Kunoichi to null, and ReleaseWeapon then
        /// finds no weapon to release.
        /// </summary>
        public override void OnDestroy()
        {
            DeleteKunoichiActor();
            m_SkillPopup.Destroy(true);
            m_Dialog.Destroy(true);
            m_Common.Destroy(true);
            m_UIBackground.Destroy(true);
            ReleaseWeapon();
            ReleaseFigure();
        }
        /// <summary>
        /// Resolves every named child component through the indexer and reads the hero-detail entry
        /// of the UI environment. It then starts layer setup as a coroutine without waiting, so the
        /// camera and light may still be missing when Awake returns.
        /// </summary>
        public override void Awake()
        {
            m_indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_PM = cGameManager.GetInstance().ParamManager;
            m_Env = m_PM.UIEnvironmentTable.get(eUIEnvironment.P01_MyPage_HeroDetail);
            m_SynthUtil = new cSynthUtil(m_PM);
            m_IntimacyButton = m_indexer.getComponent<cMbUIControlButton>("IntimacyButton");
            m_2DModeButton = m_indexer.getComponent<cMbUIControlButton>("2DModeButton");
            m_3DModeButton = m_indexer.getComponent<cMbUIControlButton>("3DModeButton");
            m_KunoichiActButton = m_indexer.getComponent<cMbUIControlButton>("KunoActButton");
            m_InfoChangeButton = m_indexer.getComponent<cMbUIControlButton>("InfoChangeButton");
            m_SwipeHorizontal = m_indexer.getComponent<cMbUIControlSwipe>("SwipeHorizontal");
            m_SwipeVertical = m_indexer.getComponent<cMbUIControlSwipe>("SwipeVertical");
            m_KunoichiBG = m_indexer.getComponent<UISprite>("KunoichiBG");
            m_Figure = m_indexer.getComponent<UISprite>("Figure");
            m_FigurePanel = m_indexer.getComponent<UIPanel>("Panel_Figure");
            m_FigureFade = m_indexer.getComponent<cMbUISimpleFade>("Figure");
            m_WeaponSlot = m_indexer.getComponent<cMbUICommonWeaponSlot>("WeaponSlot");
            m_Accessory = m_indexer.getComponent<cMbCommonUIKunoichiDetailAccessory>("Accessory");
            m_GradeUpAnimation = m_indexer.getComponent<cMbCommonUIKunoichiDetailGradeUpAnimation>("GradeUpAnim");
            m_DetailStatus = m_indexer.getComponent<cMbCommonUIKunoichiDetailStatus>("DetailStatus");
            m_DetailSkill = m_indexer.getComponent<cMbCommonUIKunoichiDetailSkill>("DetailSkill");
            m_SkillPopupPanel = m_indexer.getGameObject("SkillPopupPanel");
            cGameManager.StartCoroutine(InitializeLayer());
            ShowInit();
        }
        /// <summary>
        /// Starts loading a new character for display. BG colour and element icon update at once.
        /// The old weapon and figure atlases are released, and the item-only atlas is loaded; the
        /// character is then published as m_NextKunoichi so Update can apply it. Voice cue sheet
        /// and accessories are prepared for the new character, and the accessory panel is
        /// initialised on first use only.
        /// </summary>
        public IEnumerator SetKunoichi(cKunoichi kuno)
        {
            if (m_NextKunoichi != null)
            {
                yield break;
            }

            m_KunoichiBG.color = kuno.Data.Color1;
            string element = Utility.getElementIconName(kuno.Element);
            UISprite elm = m_indexer.getComponent<UISprite>("Element");
            elm.spriteName = element;

            ReleaseWeapon();
            ReleaseFigure();
            // Because of the guard above, m_NextKunoichi is null here, so m_Kunoichi is null until
            // Update applies the loaded atlas. During that window SetKunoichiMark returns early
            // and Update skips rotation.
            m_Kunoichi = m_NextKunoichi;
            m_NextKunoichi = null;

            ArrayList coroutineList = new ArrayList();
            cCoroutine.Pool(kuno.loadAtlas(eKunoichiSkinMode.ItemOnly), coroutineList);
            while (cCoroutine.Run(coroutineList))
            {
                yield return null;
            }

            m_NextKunoichi = kuno;
            m_CueSheetName = CueSheetName + (int)kuno.ID;

            if (!m_Accessory.IsInitialize)
            {
                yield return cGameManager.StartCoroutine(m_Accessory.Initialize(ParentScene, m_SynthUtil));
            }
            yield return cGameManager.StartCoroutine(m_Accessory.SetAccessorys(kuno));
            m_Accessory.SetGrade(kuno);
        }

        /// <summary>
        /// Sets the name sprite from the character ID with three-digit padding: ID 2 gives
        /// "kd_k002_n1". MakePixelPerfect then sizes it to the sprite. Nothing changes while no
        /// character is current.
        /// </summary>
        private void SetKunoichiMark()
        {
            if (m_Kunoichi == null)
            {
                return;
            }
            UISprite kunoNameJ = m_indexer.getComponent<UISprite>("KunoichiNameJ");
            kunoNameJ.spriteName = string.Format("kd_k{0:000}_n1", (int)m_Kunoichi.ID);
            kunoNameJ.MakePixelPerfect();
        }
        public override void Start()
        {
            InitializeEnd();
        }
        /// <summary>
        /// Applies the layout for m_KunoichiMode to the actor, figure, clip panel and buttons. The
        /// act button is enabled only in 2D and 3D mode, and tapping it returns to the default
        /// layout. The mode buttons and common menu buttons work only in the default layout.
        /// </summary>
        private void UpdateKunoichiMode()
        {
            switch (m_KunoichiMode)
            {
                case eKunoichiMode.Kunoichi2D:
                    if (m_KunoichiActor != null)
                    {
                        // Hides the actor, then resets its pose and restarts Idle, so a later
                        // switch starts without the rotation left from a 3D drag.
                        m_KunoichiActor.Hide();

                        m_KunoichiActor.gameObject.transform.position = ActorPosition;
                        m_KunoichiActor.gameObject.transform.localRotation = Quaternion.Euler(ActorRotation);
                        m_KunoichiActor.OnDemoPlay("Idle");
                    }

                    m_FigureFade.ShowForce();

                    // The ID - 1 index means ID 1 reads element 0; an ID outside 1..4 falls
                    // outside the four-entry table.
                    m_Figure.transform.localPosition = Kunoichi2DPos_2DMode[(int)m_Kunoichi.ID - 1];
                    m_Figure.transform.localScale = Kunoichi2DScale_2DMode;

                    m_FigurePanel.clipSoftness = PanelSoftClipSoftnessSize_2DMode;
                    m_FigurePanel.baseClipRegion = new Vector4(0, 0, PanelSoftClipSize_2DMode.x, PanelSoftClipSize_2DMode.y);

                    m_KunoichiActButton.Mode = eBtnInputMode.Enable;

                    m_Common.ShowButtons(false);
                    m_2DModeButton.Mode = eBtnInputMode.Disable;
                    m_3DModeButton.Mode = eBtnInputMode.Disable;

                    break;
                case eKunoichiMode.Kunoichi3D:
                    if (m_KunoichiActor != null)
                    {
                        m_KunoichiActor.gameObject.transform.localPosition = ActorPosition_3DMode;
                        m_KunoichiActor.setScale(ActorScale_3DMode);
                        m_KunoichiActor.Show();
                    }

                    m_FigureFade.HideForce();

                    // 3D mode keeps the narrower 2D-mode softness but uses the default clip width.
                    m_FigurePanel.clipSoftness = PanelSoftClipSoftnessSize_2DMode;
                    m_FigurePanel.baseClipRegion = new Vector4(0, 0, PanelSoftClipSize.x, PanelSoftClipSize.y);

                    m_KunoichiActButton.Mode = eBtnInputMode.Enable;

                    m_Common.ShowButtons(false);
                    m_2DModeButton.Mode = eBtnInputMode.Disable;
                    m_3DModeButton.Mode = eBtnInputMode.Disable;

                    break;
                default:
                    // The default layout undoes 3D mode's position and scale and any drag
                    // rotation, and shows both the actor and the figure.
                    if (m_KunoichiActor != null)
                    {
                        m_KunoichiActor.gameObject.transform.localPosition = ActorPosition;
                        m_KunoichiActor.setScale(ActorScale);
                        m_KunoichiActor.Show();

                        m_KunoichiActor.gameObject.transform.position = ActorPosition;
                        m_KunoichiActor.gameObject.transform.localRotation = Quaternion.Euler(ActorRotation);
                        m_KunoichiActor.OnDemoPlay("Idle");
                    }

                    m_FigureFade.ShowForce();

                    m_Figure.transform.localPosition = Kunoichi2DPos[(int)m_Kunoichi.ID - 1];
                    m_Figure.transform.localScale = Kunoichi2DScale;

                    m_FigurePanel.clipSoftness = PanelSoftClipSoftnessSize;
                    m_FigurePanel.baseClipRegion = new Vector4(0, 0, PanelSoftClipSize.x, PanelSoftClipSize.y);

                    m_KunoichiActButton.Mode = eBtnInputMode.Disable;

                    m_Common.ShowButtons(true);
                    m_2DModeButton.Mode = eBtnInputMode.Enable;
                    m_3DModeButton.Mode = eBtnInputMode.Enable;

                    break;
            }
        }
        /// <summary>
        /// Fills the screen for the current character. It needs m_Kunoichi set, m_KunoichiActor
        /// loaded and the skill buttons created, because none of them is null-checked here. It
        /// forces the status panel, clears the pending scene name, and plays voice 0.
        /// </summary>
        public void SetInit()
        {
            SetKunoichiMark();
            cGameManager.StartCoroutine(SetWeaponSlot());
            m_DetailStatus.SetStatus(m_Kunoichi);
            m_DetailStatus.HideDiff();
            cGameManager.StartCoroutine(ChangeInfo(true));
            m_Common.Show(0f);
            m_NextSceneName = string.Empty;
            InitSkillIcon();
            // The grade-up animation gets three callbacks: opening the grade-up panel, switching
            // one accessory slot's display, and stopping the voice. It is deactivated until
            // ExecuteGradeUp turns it on.
            m_GradeUpAnimation.Initialize(m_Kunoichi, OpenGradeUpAnimation, UpdateAccessorySlot, StopVoice);
            CSTransform.SetSafeActive(m_GradeUpAnimation.gameObject, false);
            m_UIBackground.Show(0f);
            m_Accessory.Show();
            m_KunoichiActor.Show();
            PlayVoice(0);
        }
        /// <summary>
        /// Gives each command button its command slot. Non-empty skill slots are then dealt into
        /// the home, battle or search arrays by type, in slot order, and the remaining buttons are
        /// blanked. Slots [Base, None, Battle, Base] put slot 0 and slot 3 into home buttons 0 and
        /// 1, and slot 2 into battle button 0. Per-type counts must not exceed the array sizes.
        /// </summary>
        private void InitSkillIcon()
        {
            int i;
            for (i = 0; i < cKunoichiData.CommandMax; i++)
            {
                m_UICmdSkill[i].SetCommandData(m_Kunoichi, i, false, false, false);
            }
            int home = 0, battle = 0, field = 0;
            for (int i2 = 0; i2 < cKunoichiData.SkillMax; ++i2)
            {
                eKunoichiSkill kunoichiSkill = m_Kunoichi.getSkill(i2);
                if(kunoichiSkill == eKunoichiSkill.None)
                {
                    continue;
                }
                eSkillType type = GameManager.ParamManager.getKunoichiSkillData(kunoichiSkill).Type;

                if (type == eSkillType.Base)
                {
                    m_UIHomeSkills[home++].SetSkillData(m_Kunoichi, i2, false, true);
                }
                else if (type == eSkillType.Battle)
                {
                    m_UIBattleSkills[battle++].SetSkillData(m_Kunoichi, i2, false, true);
                }
                else if(type == eSkillType.Quest)
                {
                    m_UIFieldSkills[field++].SetSkillData(m_Kunoichi, i2, false, true);
                }
            }
            for (; home < cKunoichiData.HomeSkillMax; home++)
            {
                m_UIHomeSkills[home].SetSkillEmpty();
            }
            for (; battle < cKunoichiData.BattleSkillMax; battle++)
            {
                m_UIBattleSkills[battle].SetSkillEmpty();
            }
            for (; field < cKunoichiData.SearchSkillMax; field++)
            {
                m_UIFieldSkills[field].SetSkillEmpty();
            }
            
        }

        /// <summary>
        /// Creates the command buttons (passing true and 0.6f), attaches each under its
        /// CommandParents slot at the origin and registers it as a child controller. It then
        /// creates the home, battle and search arrays together and attaches them the same way. It
        /// reads m_DetailSkill, so Awake must have run.
        /// </summary>
        public IEnumerator CreateSkill()
        {
            m_UICmdSkill = new cPrefabControllerCommonUICommandSkillButton[cKunoichiData.CommandMax];
            yield return cGameManager.StartCoroutine(
                cPrefabControllerCommonUICommandSkillButton.createArray(ParentScene, m_UICmdSkill, true, 0.6f)
            );
            for (int i = 0; i < m_UICmdSkill.Length; i++)
            {
                m_UICmdSkill[i].Object.transform.parent = m_DetailSkill.CommandParents[i].transform;
                m_UICmdSkill[i].Object.transform.localPosition = Vector3.zero;
                AddChildPrefabController(m_UICmdSkill[i]);
            }

            yield return null;

            m_UIHomeSkills = new cPrefabControllerCommonUICommandSkillButton[cKunoichiData.HomeSkillMax];
            m_UIBattleSkills = new cPrefabControllerCommonUICommandSkillButton[cKunoichiData.BattleSkillMax];
            m_UIFieldSkills = new cPrefabControllerCommonUICommandSkillButton[cKunoichiData.SearchSkillMax];
            ArrayList corList = new ArrayList();
            cCoroutine.Pool(cPrefabControllerCommonUICommandSkillButton.createArray(ParentScene, m_UIHomeSkills, false), corList);
            cCoroutine.Pool(cPrefabControllerCommonUICommandSkillButton.createArray(ParentScene, m_UIBattleSkills, false), corList);
            cCoroutine.Pool(cPrefabControllerCommonUICommandSkillButton.createArray(ParentScene, m_UIFieldSkills, false), corList);
            while (cCoroutine.Run(corList))
            {
                yield return null;
            }

            for (int i = 0; i < cKunoichiData.HomeSkillMax; i++)
            {
                m_UIHomeSkills[i].Object.transform.parent = m_DetailSkill.BaseParents[i].transform;
                m_UIHomeSkills[i].Object.transform.localPosition = Vector3.zero;
                AddChildPrefabController(m_UIHomeSkills[i]);
            }
            for (int i = 0; i < cKunoichiData.BattleSkillMax; i++)
            {
                m_UIBattleSkills[i].Object.transform.parent = m_DetailSkill.BattleParents[i].transform;
                m_UIBattleSkills[i].Object.transform.localPosition = Vector3.zero;
                AddChildPrefabController(m_UIBattleSkills[i]);
            }
            for (int i = 0; i < cKunoichiData.SearchSkillMax; i++)
            {
                m_UIFieldSkills[i].Object.transform.parent = m_DetailSkill.FieldParents[i].transform;
                m_UIFieldSkills[i].Object.transform.localPosition = Vector3.zero;
                AddChildPrefabController(m_UIFieldSkills[i]);
            }
            yield return null;
        }
        void InitializeSkillButton()
        {
            m_FrontTouthSkills = SkillMax;
            m_FrontTouthCmdSkill = SkillMax;
        }
        /// <summary>
        /// Processes one frame of input, and stops early when not initialised, while playing,
        /// mid-swipe or mid-change, while a flow is open, or when locked. The else-if chain handles
        /// at most one button per frame, and an accessory or grade-up press returns before swipes
        /// and skill presses. After that it handles swipes and skill popups, applies a pending
        /// character, and runs actor rotation.
        /// </summary>
        public override void Update()
        {
            if (!IsInitialize)
                return;

            if (IsPlaying)
                return;

            if (m_SwipeNext || m_SwipePrev || m_IsWaitChangeKunoichi)
                return;

            // Closes the detail dialog before the m_IsOpenDialog check, so the flag is cleared in
            // the same frame the dialog closes.
            if (m_Dialog.IsShow)
            {
                if (m_Dialog.ClosePress || BackButton)
                {
                    m_Dialog.Hide(0f);
                    m_IsOpenDialog = false;
                }
            }

            if (m_IsOpenDialog)
                return;

            if (Lock)
                return;

            // The return request is recomputed every frame from the common menu, and the back
            // button branch below can also set it.
            m_PressReturn = m_Common.PressReturn;
            if (m_2DModeButton.SafeCheckTap())
            {
                ChangeKunoichiMode(eKunoichiMode.Kunoichi2D);
            }
            else if (m_3DModeButton.SafeCheckTap())
            {
                ChangeKunoichiMode(eKunoichiMode.Kunoichi3D);
            }

            else if (m_Common.PressDetail)
            {
                m_IsOpenDialog = true;
                m_Dialog.Set(m_Kunoichi);
                m_Dialog.Show(0f);
                SoundManager.PlaySE("se009");
                InitializeSkillButton();
            }
            else if (m_Common.PressDress && !m_IsOpenDialog)
            {
                cGameManager.StartCoroutine(ExecDressSelect());
            }

            else if (m_KunoichiActButton.SafeCheckTap() && !m_Dialog.IsPlaying && !m_Dialog.IsShow)
            {
                ChangeKunoichiMode();
            }
            else if (m_IntimacyButton.SafeCheckTap())
            {
                m_PressIntimacy = true;
            }
            else if (m_InfoChangeButton.SafeCheckTap())
            {
                cGameManager.StartCoroutine(ChangeInfo());
            }
            else if (m_Common.PressMenu)
            {
                GenericUI.ShowGenericMenu();
                InitializeSkillButton();
            }
            else if (m_Dialog.IsHide && BackButton)
            {
                m_PressReturn = true;
            }
            else
            {
                // A press on an accessory item opens the craft tree for the first pressed slot.
                // The return skips swipe and skill handling for this frame.
                if (m_Accessory.AccessoryItemList != null
                && m_Accessory.AccessoryItemList.Any(x => x.OnPress))
                {
                    cPrefabControllerCommonUIKunoichiDetailAccessoryItem slot
                    = m_Accessory.AccessoryItemList.First(x => x.OnPress);
                    m_IsOpenDialog = true;
                    cGameManager.StartCoroutine(OpenCraftTreeDialog(m_Kunoichi, slot.Slot));
                    return;
                }
                if (m_Accessory.PressGradeUp)
                {
                    m_IsOpenDialog = true;
                    cGameManager.StartCoroutine(ExecuteGradeUp(m_Kunoichi));
                    return;
                }
                else if (m_Accessory.PressAllEquip)
                {
                    m_IsOpenDialog = true;
                    cGameManager.StartCoroutine(ExecuteAllEquip(m_Kunoichi));
                }
                else if (m_MoneyRecord != m_Player.Money)
                {
                    if(m_Accessory != null)
                    {
                        m_Accessory.UpdateAccessorySlot(m_Kunoichi);
                    }
                    m_MoneyRecord = m_Player.Money;
                }
            }

            if (!m_Dialog.IsShow && !m_IsOpenDialog && m_SwipeHorizontal.IsSwipe(eSwipeDirection.Left))
            {
                SoundManager.PlaySE(ePermanentlySE.se015_PageChange);
                m_SwipeNext = true;
            }
            if (!m_Dialog.IsShow && !m_IsOpenDialog && m_SwipeHorizontal.IsSwipe(eSwipeDirection.Right))
            {
                SoundManager.PlaySE(ePermanentlySE.se015_PageChange);
                m_SwipePrev = true;
            }
            // An up swipe on the status panel switches to skills, and a down swipe on the skill
            // panel switches back. Each direction is accepted only from its matching panel.
            if (!m_Dialog.IsShow && !m_IsOpenDialog && m_SwipeVertical.IsSwipe(eSwipeDirection.Up) && m_IsStatus)
            {
                SoundManager.PlaySE(ePermanentlySE.se015_PageChange);
                cGameManager.StartCoroutine(ChangeInfo());
            }
            if (!m_Dialog.IsShow && !m_IsOpenDialog && m_SwipeVertical.IsSwipe(eSwipeDirection.Down) && !m_IsStatus)
            {
                SoundManager.PlaySE(ePermanentlySE.se015_PageChange);
                cGameManager.StartCoroutine(ChangeInfo());
            }
            // Pressing a command skill clears the other groups' front-touch marker, so their next
            // press is not swallowed. The scan is repeated to get the index, which is unchanged
            // within the frame.
            if (PressCmdSkill() != SkillMax && m_Dialog.IsHide)
            {
                m_FrontTouthSkills = SkillMax;
                int pressIndex = PressCmdSkill();
                CmdSkill(pressIndex);
            }

            if (PressBattleSkills() != SkillMax && m_Dialog.IsHide)
            {
                m_FrontTouthCmdSkill = SkillMax;
                BattleSkills(PressBattleSkills());
            }
            if (PressHomeSkills() != SkillMax && m_Dialog.IsHide)
            {
                m_FrontTouthCmdSkill = SkillMax;
                HomeSkills(PressHomeSkills());
            }
            if (PressFieldSkills() != SkillMax && m_Dialog.IsHide)
            {
                m_FrontTouthCmdSkill = SkillMax;
                FieldSkills(PressFieldSkills());
            }
            // Applies a pending character once its atlas exists: the figure and its shadow take
            // the atlas and the size of the current sprite name. The old weapon and figure are
            // then released before the new character becomes m_Kunoichi. The figure goes to the
            // default-layout position for the new ID.
            if (m_NextKunoichi != null)
            {

                UIAtlas atlas = m_NextKunoichi.getAtlas();

                if (atlas != null)
                {
                    Vector2 figureSize = m_NextKunoichi.getAtlasSize(m_Figure.spriteName);
                    // 読み込んでいたアトラスを反映する	            
                    m_Figure.atlas = atlas;
                    m_Figure.width = (int)figureSize.x;
                    m_Figure.height = (int)figureSize.y;

                    GameObject objFigureShadow = m_indexer.getGameObject("FigureShadow");
                    UISprite figureShadow = objFigureShadow.GetComponent<UISprite>();

                    figureShadow.atlas = m_Figure.atlas;
                    figureShadow.width = m_Figure.width;
                    figureShadow.height = m_Figure.height;

                    ReleaseWeapon();
                    ReleaseFigure();
                    m_Kunoichi = m_NextKunoichi;
                    m_NextKunoichi = null;

                    m_Figure.transform.localPosition = Kunoichi2DPos[(int)m_Kunoichi.ID - 1];
                }
            }
            if (m_Kunoichi != null)
            {
                SwipeAndPush();
            }
        }
        public cPrefabControllerHomeUIKunoichiDetailCommon CommonMenu
        {
            get
            {
                return m_Common;
            }
        }

        public bool PressReturn
        {
            get { return m_PressReturn; }
        }

        public bool PressSpa
        {
            get { return m_IsSpa; }
        }
        public bool PressIntimacy
        {
            get { return m_PressIntimacy; }
        }
        public bool SwipeNext
        {
            get { return m_SwipeNext; }
        }
        public bool SwipePrev
        {
            get { return m_SwipePrev; }
        }
        private string m_NextSceneName;
        /// <summary>
        /// Becomes true once OpenCraftTreeDialog has built a quest-select scene name, and is
        /// cleared by SetInit.
        /// </summary>
        public bool SelectMaterialQuest
        {
            get { return !string.IsNullOrEmpty(m_NextSceneName); }
        }
        public string NextSceneName
        {
            get{ return m_NextSceneName; }
        }
        /// <summary>
        /// Releases only one atlas: the preview skin's, when a real skin is being previewed,
        /// otherwise the current character's. Only the second path clears m_Kunoichi.
        /// </summary>
        private void ReleaseFigure()
        {
            if (m_PreviewSkin != null && m_PreviewSkin.ID != eKunoichiSkinItem.None)
            {
                m_PreviewSkin.releaseAtlas();
                m_PreviewSkin = null;
            }
            else
            if (m_Kunoichi != null)
            {
                m_Kunoichi.releaseAtlas();
                m_Kunoichi = null;
            }
        }
        /// <summary>
        /// Detaches the thumbnail atlas from the slot before releasing it, so the slot no longer
        /// points at a released atlas.
        /// </summary>
        private void ReleaseWeapon()
        {
            if (m_Kunoichi != null && m_Kunoichi.Weapon != null)
            {
                m_WeaponSlot.Atlas = null;
                m_Kunoichi.Weapon.Data.releaseThumbAtlas();
            }
        }

        /// <summary>
        /// Stops any voice still held, with AutoDestroy turned back on so it cleans itself up, then
        /// plays the indexed cue from the current cue sheet. The new voice keeps AutoDestroy off so
        /// this class can still stop it.
        /// </summary>
        public void PlayVoice(int index)
        {
            if (m_Voice != null)
            {
                m_Voice.AutoDestroy = true;
                m_Voice.StopImmediate();
                m_Voice = null;
            }

            if (0 <= index && index < CueName.Length)
            {
                m_Voice = SoundManager.PlayVoice(m_CueSheetName, CueName[index]);
                if (m_Voice != null)
                {
                    m_Voice.AutoDestroy = false;
                }
            }
        }
        /// <summary>
        /// Fades the held voice out and marks it to destroy itself. The reference is kept, and the
        /// next PlayVoice stops it immediately.
        /// </summary>
        public void StopVoice()
        {
            if (m_Voice != null)
            {
                m_Voice.AutoDestroy = true;
                m_Voice.StopFade();
            }
        }

        /// <summary>
        /// Switches to 2D mode rather than the default layout, hiding the 3D actor.
        /// </summary>
        public void Stop3D()
        {
            ChangeKunoichiMode(eKunoichiMode.Kunoichi2D);
        }

        public void ChangeKunoichiModeDefalut()
        {
            ChangeKunoichiMode();
        }

        /// <summary>
        /// Maps a type-local button index to the character's skill slot, which assumes the slots
        /// run home, then search, then battle. With HomeSkillMax 3 and SearchSkillMax 2, battle
        /// index 1 becomes 6 and quest index 0 becomes 3; home indexes pass through.
        /// </summary>
        private int ConvertSkillIndex(int index, eSkillType type)
        {
            switch (type)
            {
                case eSkillType.Battle:
                    index += cKunoichiData.HomeSkillMax;
                    index += cKunoichiData.SearchSkillMax;
                    break;
                case eSkillType.Quest:
                    index += cKunoichiData.HomeSkillMax;
                    break;
            }
            return index;
        }

        /// <summary>
        /// Runs the craft tree for one accessory slot, creating the dialog on first use and waiting
        /// until it is initialised. A non-zero quest ID from the dialog becomes a quest-select
        /// scene name that returns to this screen. An item the dialog reports as attached is sent
        /// to the server, and the accessory panel shows it only on an OK response. The slots and
        /// the all-equip button are refreshed at the end and the open-dialog flag is cleared.
        /// </summary>
        private IEnumerator OpenCraftTreeDialog(cKunoichi kuno, int slot)
        {
            if (m_CraftTreeDialog == null)
            {
                m_CraftTreeDialog = new cPrefabControllerHomeUIUnitCraftTreeDlg(ParentScene, m_SynthUtil);
                yield return cGameManager.StartCoroutine(m_CraftTreeDialog.Create());
                while (!m_CraftTreeDialog.IsInitialize)
                {
                    yield return null;
                }
            }

            m_CraftTreeDialog.SetKunoichi(kuno);
            yield return cGameManager.StartCoroutine(m_CraftTreeDialog.Execute(slot, false));
            bool attached = m_CraftTreeDialog.Attached;
            int questID = m_CraftTreeDialog.questID;
            int questStageID = m_CraftTreeDialog.stageQuestID;
            eQuestDifficulty questStageDifficulty = m_CraftTreeDialog.difficulty;

            if (questID != 0)
            {
                m_NextSceneName = string.Format("HomeQuestSelect?{0}&{1}&{2}&{3}&{4}",
                cSceneParamaterKey.MakeParamater("questID", questID.ToString()),
                cSceneParamaterKey.MakeParamater("stageQuestID", questStageID.ToString()),
                cSceneParamaterKey.MakeParamater("stageDifficulty", ((int)questStageDifficulty).ToString()),
                cSceneParamaterKey.MakeParamater("Argument", "0"),
                cSceneParamaterKey.MakeParamater("ReturnSceneName", "CommonKunoichiDetail"));
            }
            if (attached)
            {
                cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
                cPlayer player = m_PM.Player;
                eEquipItem equip = kuno.getEquipItem(slot);
                // Looks up the player's owned equip item that matches the character's equip ID for
                // the slot, and sends that item to the server.
                cItem realItem = player.ItemList.find(eItemCategory.Equip, (uint)equip);
                yield return cGameManager.StartCoroutine(server.setKunoichiEquipItem(kuno, slot, realItem));
                if (server.ResponseCode == eApiResponseCode.OK)
                {
                    m_Accessory.EquipItem(kuno, slot);
                }
            }
            m_Accessory.UpdateAccessorySlot(kuno);
            m_Accessory.UpdateAllEquipButton(kuno);
            m_IsOpenDialog = false;
        }

        /// <summary>
        /// Confirms and performs equipping every accessory. It records which of the 6 slots were
        /// filled before, so that only newly filled slots are shown as equipped after a successful
        /// server call. On the currency-buy path it opens the store purchase dialog when a money
        /// item exists, then runs itself again from the start. The yield break leaves the flag
        /// resets to that inner run.
        /// </summary>
        public IEnumerator ExecuteAllEquip(cKunoichi kuno)
        {
            if (m_EquipAllDialog == null)
            {
                m_EquipAllDialog = new cPrefabControllerHomeUIUnitEquipAllConfirmDialog(ParentScene);
                // The needed-item list is passed only when the dialog is first created; later runs
                // only re-initialise the cost and the player's money.
                yield return cGameManager.StartCoroutine(m_EquipAllDialog.Create(m_Accessory.AllEquipNeedItems));
            }
            cPlayer player = GameManager.ParamManager.Player;
            m_EquipAllDialog.Initialize(m_Accessory.AllEquipNeedZeny, player.Money, cPrefabControllerHomeUIUnitEquipAllConfirmDialog.DialogMode.EquipAll);
            yield return cGameManager.StartCoroutine(m_EquipAllDialog.Execute());
            if (m_EquipAllDialog.PressOK)
            {
                bool[] beforeKunoichiEquip = new bool[6];
                Enumerable.Range(0, 6).ForEach(slot =>
                {
                    beforeKunoichiEquip[slot] = kuno.IsEquipAccessory(slot);
                });

                yield return cGameManager.StartCoroutine(m_SynthUtil.setEquipItemAll(kuno, false, m_Accessory.AllEquipNeedZeny));
                if (m_SynthUtil.EquipResult)
                {
                    for (int slot = 0; slot < 6; ++slot)
                    {
                        if (beforeKunoichiEquip[slot] == false)
                        {
                            m_Accessory.EquipItem(kuno, slot);
                        }
                    }
                }
                m_Accessory.UpdateAccessorySlot(kuno);
                m_Accessory.UpdateAllEquipButton(kuno);
            }
            else if (m_EquipAllDialog.PressZenyBuy)
            {
                cMyPageStoreUtil store_util = new cMyPageStoreUtil();
                yield return cGameManager.StartCoroutine(store_util.Sync());
                cShopItemData itemdata = store_util.getMoneyAddItem();
                if (itemdata != null)
                {
                    yield return cGameManager.StartCoroutine(cMyPageStoreDialog.Execute(ParentScene, itemdata, store_util, eLayer.UI_Over));
                }
                m_Accessory.UpdateAccessorySlot(kuno);
                yield return cGameManager.StartCoroutine(ExecuteAllEquip(kuno));
                yield break;
            }
            yield return null;
            m_Accessory.PressAllEquip = false;
            m_IsOpenDialog = false;
        }
        /// <summary>
        /// Runs a grade-up after confirmation. Before the request it saves the skills, commands,
        /// grade data and max CP. On an OK response it forces the status panel and 2D mode and
        /// shows the stat differences. It plays the animation until it has ended and the player has
        /// tapped, restores the accessory display, then announces each new skill or command. Both
        /// press flags are cleared whether or not the grade-up went ahead.
        /// </summary>
        public IEnumerator ExecuteGradeUp(cKunoichi kuno)
        {
            bool isSelectedYes = true;
            cKunoichi gradeUpKuno = kuno;
            yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIUnitGradeUpConfirmDlg.ExecConfirm(
                   ParentScene, (bool ret) => { isSelectedYes = ret; }, m_SynthUtil, null, gradeUpKuno));
            if (isSelectedYes)
            {
                if (m_GradeUP == null)
                {
                    m_GradeUP = new cPrefabControllerCommonUIKunoichiGradeUp(ParentScene);
                    yield return cGameManager.StartCoroutine(m_GradeUP.Create());
                }
                // 昇格前の状態を取っておく
                // 技
                List<eKunoichiSkill> beforeSkill = new List<eKunoichiSkill>();
                for (int i = 0; i < cKunoichiData.SkillMax; i++)
                {
                    eKunoichiSkill skillId = kuno.getSkill(i);
                    if(skillId == eKunoichiSkill.None)
                    {
                        continue;
                    }
                    beforeSkill.Add(skillId);
                }
                // 印
                List<eKunoichiCommand> beforeCommand = new List<eKunoichiCommand>();
                for (int i = 0; i < cKunoichiData.CommandMax; i++)
                {
                    eKunoichiCommand commandId = kuno.getCommand(i);
                    if (commandId == eKunoichiCommand.None)
                    {
                        continue;
                    }
                    beforeCommand.Add(commandId);
                }
                // ステ・CP
                cKunoichiGradeData beforeGradeData = kuno.getGradeData();
                int beforeCp = kuno.MPMax;

                // サーバ処理
                cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
                yield return cGameManager.StartCoroutine(server.gradeupKunoichi(kuno));
                if (server.ResponseCode == eApiResponseCode.OK)
                {
                    // ステ・CP
                    cGameManager.StartCoroutine(ChangeInfo(true));
                    ChangeKunoichiMode(eKunoichiMode.Kunoichi2D);
                    m_Accessory.SetGrade(kuno);
                    cKunoichiGradeData afterGradeData = kuno.getGradeData();
                    m_DetailStatus.SetDiffData(beforeGradeData, afterGradeData, beforeCp, kuno.MPMax);

                    m_GradeUP.Initialize(kuno);

                    // 装備からのアニメイベントで停止・再生を制御する
                    yield return cGameManager.StartCoroutine(m_Accessory.SetAccessorys(kuno, false));

                    // 演出開始
                    CSTransform.SetSafeActive(m_GradeUpAnimation.gameObject, true);
                    // Both conditions have to clear: the animation must have finished and the
                    // panel must have been tapped.
                    while (m_GradeUpAnimation.IsPlaying || m_GradeUP.OnTap == false)
                    {
                        yield return null;
                    }
                    CSTransform.SetSafeActive(m_GradeUpAnimation.gameObject, false);
                    m_GradeUP.Hide(0f);
                    while (m_GradeUP.IsPlaying)
                    {
                        yield return null;
                    }
                    // 装備を止める
                    yield return cGameManager.StartCoroutine(m_Accessory.SetAccessorys(kuno));
                    m_Accessory.HideBackItem();
                    m_Accessory.Show();
                    m_DetailStatus.HideDiff();

                    // 技・印
                    yield return cGameManager.StartCoroutine(ExecAbilityGetDialog(beforeSkill.ToArray(), beforeCommand.ToArray(), kuno));

                    // 合成ボタン
                    m_Accessory.UpdateAllEquipButton(kuno);
                }
            }
            m_Accessory.PressGradeUp = false;
            m_IsOpenDialog = false;
        }

        /// <summary>
        /// This is the grade-up animation's callback. It refreshes the status with the difference
        /// shown and opens the grade-up panel, and does nothing before ExecuteGradeUp has created
        /// that panel.
        /// </summary>
        public void OpenGradeUpAnimation()
        {
            if(m_GradeUP == null)
            {
                return;
            }
            m_DetailStatus.SetStatus(m_Kunoichi);
            m_DetailStatus.ShowDiff();
            m_GradeUP.ShowInit();
            m_GradeUP.Show(0f);
        }

        /// <summary>
        /// This callback from the grade-up animation switches which accessory slot is displayed.
        /// </summary>
        public void UpdateAccessorySlot(int slot)
        {
            if(m_Accessory == null)
            {
                return;
            }
            m_Accessory.SwitchDispSlot(slot);
        }
        
        /// <summary>
        /// Shows one ability dialog per skill or command ID that was not in the saved lists,
        /// waiting for each in turn, then rebuilds the skill icons. The check is by ID, so an
        /// ability that only changed slot is not announced.
        /// </summary>
        private IEnumerator ExecAbilityGetDialog(eKunoichiSkill[] beforeSkills, eKunoichiCommand[] beforeCommands, cKunoichi kuno)
        {
            if (m_AbilityGetDialog == null)
            {
                m_AbilityGetDialog = new cPrefabControllerCommonUIKunoichiAbilityGetDialog(ParentScene);
                yield return cGameManager.StartCoroutine(m_AbilityGetDialog.Create(eLayer.UI_Over));
            }

            for (int i = 0; i < cKunoichiData.SkillMax; ++i)
            {
                eKunoichiSkill id = kuno.getSkill(i);
                if(id == eKunoichiSkill.None || beforeSkills.Contains(id))
                {
                    continue;
                }

                m_AbilityGetDialog.SetAbility(kuno, i, false);
                yield return cGameManager.StartCoroutine(m_AbilityGetDialog.Execute());
            }
            for (int i = 0; i < cKunoichiData.CommandMax; ++i)
            {
                eKunoichiCommand id = kuno.getCommand(i);
                if (id == eKunoichiCommand.None || beforeCommands.Contains(id))
                {
                    continue;
                }

                m_AbilityGetDialog.SetAbility(kuno, i, true);
                yield return cGameManager.StartCoroutine(m_AbilityGetDialog.Execute());
            }

            InitSkillIcon();
        }

        /// <summary>
        /// Switches between the status and skill panels with a 0.5 second in/out animation, during
        /// which the info button is hidden and further calls are ignored. With forceStatus while
        /// status is already shown, only the animation components are toggled and nothing animates.
        /// Otherwise m_IsStatus = !m_IsStatus || forceStatus, so from the skill panel a forced call
        /// lands on status.
        /// </summary>
        private IEnumerator ChangeInfo(bool forceStatus = false)
        {
            if(m_StatusAnimLock)
            {
                yield break;
            }
            // 強制ステータス表示
            if (m_IsStatus && forceStatus)
            {
                m_DetailStatus.GetComponent<cMbUIInOutAnimationColor>().enabled = true;
                m_DetailSkill.GetComponent<cMbUIInOutAnimationColor>().enabled = false;
                yield break;
            }
            m_IsStatus = !m_IsStatus || forceStatus;
            m_StatusAnimLock = true;
            m_InfoChangeButton.StateClear();
            CSTransform.SetSafeActive(m_InfoChangeButton.gameObject, false);
            m_DetailStatus.GetComponent<cMbUIInOutAnimationColor>().enabled = true;
            m_DetailSkill.GetComponent<cMbUIInOutAnimationColor>().enabled = true;
            if (m_IsStatus)
            {
                // Resets the skill popup when the status panel comes back, so a popup opened on
                // the skill panel does not stay up.
                m_SkillPopup.SetInitSelf();
                m_DetailSkill.GetComponent<cMbUIInOutAnimationColor>().StartHideAnim(0f);
                m_DetailStatus.GetComponent<cMbUIInOutAnimationColor>().StartShowAnim(0f);
            }
            else
            {
                m_DetailStatus.GetComponent<cMbUIInOutAnimationColor>().StartHideAnim(0f);
                m_DetailSkill.GetComponent<cMbUIInOutAnimationColor>().StartShowAnim(0f);
            }

            yield return new WaitForSeconds(0.5f);

            m_StatusAnimLock = false;
            CSTransform.SetSafeActive(m_InfoChangeButton.gameObject, true);
        }

        /// <summary>
        /// Ignores a request for the current mode. Otherwise it applies the new layout and clears
        /// the front-touch markers; with no argument it returns to the default layout.
        /// </summary>
        private void ChangeKunoichiMode(eKunoichiMode mode = eKunoichiMode.None)
        {
            if (mode == m_KunoichiMode)
            {
                return;
            }
            m_KunoichiMode = mode;
            UpdateKunoichiMode();
            InitializeSkillButton();
        }

        /// <summary>
        /// Loads the weapon's thumbnail atlas before handing it to the slot, and clears the slot
        /// atlas when no weapon is equipped.
        /// </summary>
        private IEnumerator SetWeaponSlot()
        {
            cWeapon weapon = m_Kunoichi.Weapon;
            if (weapon != null)
            {
                yield return cGameManager.StartCoroutine(weapon.Data.loadThumbAtlas());
                m_WeaponSlot.Atlas = weapon.Data.getThumbAtlas();
            }
            else
            {
                m_WeaponSlot.Atlas = null;
            }
            m_WeaponSlot.SetWeapon(weapon,m_Kunoichi.WeaponEquipType);
        }
        private cMbUIControlButton m_KunoichiActButton;
        private cMbUIControlButton m_InfoChangeButton;
        /// <summary>
        /// The owner calls this after handling a swipe; Update stays idle while either flag is set.
        /// </summary>
        public void ResetSwipe()
        {
            m_SwipeNext = false;
            m_SwipePrev = false;
        }

        /// <summary>
        /// Shows a skin on the actor and the figure. Both fade out over 0.125 s, the actor is
        /// rebuilt from the chosen skin or from the in-home skin, and both fade back in. The new
        /// actor starts at (1,0,5) with alpha 0 and moves into place one frame later. m_Kunoichi is
        /// fetched again from the player by ID after ReleaseFigure, so the figure atlas is loaded
        /// fresh.
        /// </summary>
        public IEnumerator LoadKunoichi_SkinPreview(cKunoichiSkinItemData skin_data, bool is_preview = true)
        {
             float alpha_speed = 0.26666668f;
            {
                m_KunoichiActor.changeAlpha(0, alpha_speed);
                m_FigureFade.Hide();

                yield return new WaitForSeconds(0.125f);
            }
            DeleteKunoichiActor();

            cAssetBundle ab = null;
            if (is_preview)
            {
                ab = ResourceManager.Load(m_Kunoichi.Data.ActorPathFromSkin(skin_data.ID), false);
            }
            else
            {
                ab = ResourceManager.Load(m_Kunoichi.Data.ActorPathFromSkin(eKunoichiSkinUsed.InHome), false);
            }

            while (ab.IsLoading)
            {
                yield return null;
            }

            cMbActorControllerCommonKunoichi actor =
                (cMbActorControllerCommonKunoichi)ResourceManager.InstantiatePrefabActor(
                    ab.Object, cResourceManager.eActorScene.Home, null, "Battle.cMbActorControllerCommonKunoichi",
                    ParentScene, eLayer.Detail3D, "Kunoichi", ActorScale);
            actor.Object.transform.localPosition = new Vector3(1, 0, 5);
            actor.LoadRelatedResource(eActorCommonSetting.Home);
            while (actor.IsLoading)
            {
                yield return null;
            }

            ab.Unload(false);

            m_KunoichiActor = actor;
            actor.changeAlpha(0, 100f);
            yield return null;

            m_KunoichiActor.gameObject.transform.position = ActorPosition;
            m_KunoichiActor.gameObject.transform.localRotation = Quaternion.Euler(ActorRotation);
            m_KunoichiActor.setRimLightParam(m_Env.RimColor, m_Env.RimPower);
            m_KunoichiActor.setOutlineParam(m_Env.OutlineColor, m_Env.OutlinePower);

            eKunoichi kunoichi_ID = m_Kunoichi.ID;
            ReleaseFigure();
            m_Kunoichi = cGameManager.GetInstance().ParamManager.Player.findKunoichi(kunoichi_ID);

            {    
                m_PreviewSkin = skin_data;
                UIAtlas atlas;
                Vector2 size;
                // A real previewed skin supplies its own atlas. Otherwise the character's atlas is
                // loaded: item-only while previewing the default skin, all skins when restoring
                // the equipped look.
                if (is_preview && m_PreviewSkin != null && m_PreviewSkin.ID != eKunoichiSkinItem.None)
                {
                    yield return m_PreviewSkin.loadAtlas();
                    atlas = m_PreviewSkin.getAtlas();
                    size = m_PreviewSkin.getAtlasSize(m_Figure.spriteName);
                }
                else
                {
                    yield return m_Kunoichi.loadAtlas(is_preview ? eKunoichiSkinMode.ItemOnly : eKunoichiSkinMode.All);
                    atlas = m_Kunoichi.getAtlas();
                    size = m_Kunoichi.getAtlasSize(m_Figure.spriteName);
                }

                // 読み込んでいたアトラスを反映する
                if (atlas != null)
                {
                    m_Figure.atlas = atlas;
                    m_Figure.width = (int)size.x;
                    m_Figure.height = (int)size.y;
                    GameObject figureShadowObject = m_indexer.getGameObject("FigureShadow");
                    UISprite figureShadow = figureShadowObject.GetComponent<UISprite>();
                    figureShadow.atlas = m_Figure.atlas;
                    figureShadow.width = m_Figure.width;
                    figureShadow.height = m_Figure.height;
                    m_Figure.transform.localPosition = Kunoichi2DPos[(int)m_Kunoichi.ID - 1];
                }
            }
            m_FigureFade.Show();
            actor.Show();
            yield return null; // Motion が反映されるまで１フレーム待機

            {
                actor.changeAlpha(1, alpha_speed);                    
                yield return new WaitForSeconds(0.125f);
            }
        }

        /// <summary>
        /// Opens the dress-select dialog and polls it each frame while its Execute coroutine runs
        /// on its own. A preview request loads that skin and is acknowledged. On finish, a
        /// confirmed change is sent to the server; if there was no change but a different skin was
        /// previewed, the equipped look is reloaded. The dialog is then destroyed and input is
        /// unblocked.
        /// </summary>
        public IEnumerator ExecDressSelect()
        {
            m_IsOpenDialog = true;
            cPrefabControllerCommonUIKunoichiDetailDressSelect dress_select = new cPrefabControllerCommonUIKunoichiDetailDressSelect(ParentScene);

            yield return dress_select.Create(m_Kunoichi);

            cGameManager.StartCoroutine(dress_select.Execute());

            // Tracks the last skin shown, so that on finish the code can tell whether the display
            // differs from the equipped skin.
            cKunoichiSkinItemData skin = dress_select.getSelectSkin;
            while (true)
            {
                if (dress_select.RequestPreview)
                {
                    yield return LoadKunoichi_SkinPreview(dress_select.getSelectSkin);

                    dress_select.PreviewOK();
                    skin = dress_select.getSelectSkin;
                }
                else if (dress_select.isFinish)
                {
                    if (dress_select.isSkinChange)
                    {
                        yield return ChanegKunoichiSkin(dress_select.getSelectSkin.ID);
                    }
                    else if (skin != null && skin.ID != m_Kunoichi.Skin)
                    {
                        yield return LoadKunoichi_SkinPreview(null, false);
                    }
                    break;
                }
                yield return null;
            }

            dress_select.Destroy(true);
            dress_select = null;
            m_IsOpenDialog = false;
        }

        /// <summary>
        /// Sends the skin-equip request for the current character; the response code is not read
        /// here.
        /// </summary>
        public IEnumerator ChanegKunoichiSkin(eKunoichiSkinItem skin_id)
        {
            cGameServer server = GameManager.ParamManager.GameServer;

            yield return server.kunoichiSkinEquip(m_Kunoichi, skin_id);
        }
    }
}
