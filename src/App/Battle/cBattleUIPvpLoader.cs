/*
 * Builds the PvP battle screen's UI pieces on top of the shared battle UI loader. The constructor
 * only allocates the skill cut-in arrays. createPrefab first lets the base class build its part,
 * then attaches the PvP main panel, two command cut-ins, four sets of skill cut-ins and one order
 * item per samurai on each side. It ends by attaching the start banner and taking the touch
 * button. Destroy releases the main panel before the base cleanup, and the hex icon and command
 * action overrides report nothing for this mode.
 */
using System;
using UnityEngine;
using Samurai.App.Common;
using Samurai.Network;
using Samurai.UI;

namespace Samurai.App.Battle
{
    public class cBattleUIPvpLoader : aBattleUIBaseLoader
    {
        #region Static
        #endregion

        #region Member
        /// <summary>
        /// Icon template handed to every skill cut-in in createPrefab.
        /// </summary>
        private readonly UnityEngine.Object m_UISkillIconBaseObject;

        private cPrefabControllerBattleUIPvpMain m_UIPvp;
        private cMbUIControlButton m_TouchObject;
        /// <summary>
        /// Sized PvpSamuraiMax: one order item per samurai slot on each side, filled in
        /// createPrefab.
        /// </summary>
        private cPrefabControllerBattleUIOrderItem[]	m_SamuraiItemPlayer = new cPrefabControllerBattleUIOrderItem[cBattleUIUtility.PvpSamuraiMax];
        private cPrefabControllerBattleUIOrderItem[]	m_SamuraiItemEnemy	= new cPrefabControllerBattleUIOrderItem[cBattleUIUtility.PvpSamuraiMax];
        #endregion

        #region Property
        /// <summary>
        /// PvP reports zero command actions, and the two overrides below return null, so callers
        /// must handle a missing hex icon set.
        /// </summary>
        public override int CommandActionMax { get { return 0; } }

        //-----
        public override cPrefabControllerCommonUIHexIcon[] HexIcon
        {
            get { return null; }
        }
        public override GameObject[] IconAnchor
        {
            get { return null; }
        }

        public cPrefabControllerBattleUIPvpMain UIPvp
        {
            get { return m_UIPvp; }
        }

        /// <summary>
        /// Set in createPrefab from the PvP panel's object, and null until then.
        /// </summary>
        public cMbBattleUIPvpMain MbUIMain
        {
            get;
            private set;
        }
        public cPrefabControllerBattleUIOrderItem[] SamuraiItemPlayer
        {
            get { return m_SamuraiItemPlayer; }
        }

		public cPrefabControllerBattleUIOrderItem[] SamuraiItemEnemy
        {
			get { return m_SamuraiItemEnemy; }
        }

        public cPrefabControllerBattleUIPvPBattleSamuraiCommand CommandCutInPlayer
        {
            get;
            private set;
        }
        public cPrefabControllerBattleUIPvPBattleSamuraiCommand CommandCutInEnemy
        {
            get;
            private set;
        }
        public cPrefabControllerBattleUIPvPBattleSkillCutIn[] SkillCutInPlayer
        {
            get;
            private set;
        }
        public cPrefabControllerBattleUIPvPBattleSkillCutIn[] SkillCutInEnemy
        {
            get;
            private set;
        }

        public cPrefabControllerBattleUIPvPBattleSkillCutIn[] SkillCutInPlayerSimple
        {
            get;
            private set;
        }
        public cPrefabControllerBattleUIPvPBattleSkillCutIn[] SkillCutInEnemySimple
        {
            get;
            private set;
        }

        public cPrefabControllerEmpty UIStart
        {
            get;
            private set;
        }
        public cMbUIControlButton TouchObject
        {
            get { return m_TouchObject; }
        }
        #endregion
       
        #region Method
        public cBattleUIPvpLoader(aSceneController parentScene, UnityEngine.Object obj, UnityEngine.Object UISkillIconBaseObject)
            : base(parentScene, obj)
        {
            // The normal cut-in arrays hold PvpSamuraiMax entries and the simple ones hold one
            // more; with a max of 3, that is 3 and 4 slots. All entries stay null until
            // createPrefab runs.
            m_UISkillIconBaseObject = UISkillIconBaseObject;

            SkillCutInPlayer = new cPrefabControllerBattleUIPvPBattleSkillCutIn[cBattleUIUtility.PvpSamuraiMax];
            SkillCutInEnemy = new cPrefabControllerBattleUIPvPBattleSkillCutIn[cBattleUIUtility.PvpSamuraiMax];
            SkillCutInPlayerSimple = new cPrefabControllerBattleUIPvPBattleSkillCutIn[cBattleUIUtility.PvpSamuraiMax + 1];
            SkillCutInEnemySimple = new cPrefabControllerBattleUIPvPBattleSkillCutIn[cBattleUIUtility.PvpSamuraiMax + 1];
        }

        public override void createPrefab(cPrefabControllerBattleUIMain UIMain)
        {
            // Base setup runs first, because the later steps read m_ObjHexIcon and m_ObjOrderItem,
            // which this class never sets.
            base.createPrefab(UIMain);

            cResourceManager RM = m_ParentScene.ResourceManager;

            m_UIPvp = new cPrefabControllerBattleUIPvpMain(m_ParentScene);
            // Gives the panel a back reference to this loader before it is attached.
            m_UIPvp.Loader = this;
            RM.AttachPrefabUI(getReplaceObject("UIPvpMain"), m_UIPvp, eLayer.UI);
            // Read after AttachPrefabUI, from the object the panel holds at that point.
            MbUIMain = m_UIPvp.Object.GetComponent<cMbBattleUIPvpMain>();

            CommandCutInPlayer = new cPrefabControllerBattleUIPvPBattleSamuraiCommand(m_ParentScene);
            RM.AttachPrefabUI(getReplaceObject("UIPvPBattleSamuraiCommandPlayer"), CommandCutInPlayer, eLayer.UI);
            // The bool passed to Create is false for the player and true for the enemy, the same
            // convention the skill cut-ins use. Each command cut-in gets its own copy of the hex
            // icon object.
            CommandCutInPlayer.Create(false, getCopyObject(m_ObjHexIcon.gameObject));
            // Both command cut-ins start hidden right after they are built.
            CSTransform.SetSafeActive(CommandCutInPlayer.Object, false);

            CommandCutInEnemy = new cPrefabControllerBattleUIPvPBattleSamuraiCommand(m_ParentScene);
            RM.AttachPrefabUI(getReplaceObject("UIPvPBattleSamuraiCommandEnemy"), CommandCutInEnemy, eLayer.UI);
            CommandCutInEnemy.Create(true, getCopyObject(m_ObjHexIcon.gameObject));
            CSTransform.SetSafeActive(CommandCutInEnemy.Object, false);



            // Every player cut-in, normal and simple, is a separate copy of this one template.
            GameObject baseSkill = getGameObject("UIPvPBattleSkillCutInPlayer");
            for (int i = 0; i < cBattleUIUtility.PvpSamuraiMax; i++)
            {
                SkillCutInPlayer[i] = new cPrefabControllerBattleUIPvPBattleSkillCutIn(ParentScene);
                RM.AttachPrefabUI(getCopyObject(baseSkill), SkillCutInPlayer[i], eLayer.UI);
                SkillCutInPlayer[i].Create(false, m_UISkillIconBaseObject);
            }

            for (int i = 0; i < cBattleUIUtility.PvpSamuraiMax + 1; i++)
            {
                SkillCutInPlayerSimple[i] = new cPrefabControllerBattleUIPvPBattleSkillCutIn(ParentScene);
                RM.AttachPrefabUI(getCopyObject(baseSkill), SkillCutInPlayerSimple[i], eLayer.UI);
                SkillCutInPlayerSimple[i].Create(false, m_UISkillIconBaseObject);
            }



            // The same variable is reused to hold the enemy template for both enemy sets.
            baseSkill = getGameObject("UIPvPBattleSkillCutInEnemy");
            for (int i = 0; i < cBattleUIUtility.PvpSamuraiMax; i++)
            {
                SkillCutInEnemy[i] = new cPrefabControllerBattleUIPvPBattleSkillCutIn(ParentScene);
                RM.AttachPrefabUI(getCopyObject(baseSkill), SkillCutInEnemy[i], eLayer.UI);
                SkillCutInEnemy[i].Create(true, m_UISkillIconBaseObject);
            }

            for (int i = 0; i < cBattleUIUtility.PvpSamuraiMax + 1; i++)
            {
                SkillCutInEnemySimple[i] = new cPrefabControllerBattleUIPvPBattleSkillCutIn(ParentScene);
                RM.AttachPrefabUI(getCopyObject(baseSkill), SkillCutInEnemySimple[i], eLayer.UI);
                SkillCutInEnemySimple[i].Create(true, m_UISkillIconBaseObject);
            }

            
            for (int i = 0; i < cBattleUIUtility.PvpSamuraiMax; i++)
            {
                m_SamuraiItemPlayer[i] = new cPrefabControllerBattleUIOrderItem(m_ParentScene, false, false);
                RM.AttachPrefabUI(getCopyObject(m_ObjOrderItem), m_SamuraiItemPlayer[i], eLayer.UI);
                // Each order item gets its own copy of the status icon object.
                m_SamuraiItemPlayer[i].attachBattleStatusIcon(getCopyObject("SamuraiStatus"));
            }
            for (int i = 0; i < cBattleUIUtility.PvpSamuraiMax; i++)
            {
                m_SamuraiItemEnemy[i] = new cPrefabControllerBattleUIOrderItem(m_ParentScene, false, false);
				RM.AttachPrefabUI(getCopyObject(m_ObjOrderItem), m_SamuraiItemEnemy[i], eLayer.UI);
				m_SamuraiItemEnemy[i].attachBattleStatusIcon(getCopyObject("SamuraiStatus"));
            }

            UIStart = new cPrefabControllerEmpty(ParentScene);
            RM.AttachPrefabUI(getReplaceObject("UIPvPBattleBattleStart"), UIStart, eLayer.UI);

            // Only the cMbUIControlButton component of the copied UITouch object is kept.
            m_TouchObject = getCopyObject("UITouch").GetComponent<cMbUIControlButton>();
        }

        public override void Destroy()
        {
            // The panel is released before base.Destroy tears down the shared parts.
            if (m_UIPvp != null)
            {
                m_UIPvp.Release();
            }

            base.Destroy();
        }
        #endregion
    }
}
