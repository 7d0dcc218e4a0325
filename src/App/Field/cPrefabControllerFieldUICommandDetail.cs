/*
 * Shows a detail popup for one of a samurai's commands or skills. create builds two icon button
 * controllers, loads the popup prefab and parents both icons under one anchor, and Awake caches
 * the labels, arrows and gauge. The caller then picks set for a command, setSkill for a skill, or
 * setMulti for a command placed against an icon position. Each of these fills the name and flavor
 * text, chooses which arrow is shown, moves the panel and shows one icon. Update samples the
 * cancel button, which callers read through Cancel.
 */
namespace Samurai.App.Field
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Samurai.App.Common;
	using Samurai.UI;
	using UnityEngine;

	public class cPrefabControllerFieldUICommandDetail : aPrefabController
	{
		public cPrefabControllerFieldUICommandDetail(aSceneController parentScene) : base(parentScene)
		{
		}

		/// <summary>
		/// Coroutine that must finish before any set call. It creates both icon controllers, the
		/// first with Create(false) and the second with Create(true), then loads the popup prefab,
		/// instantiates it on the given layer and unloads the bundle with false.
		/// </summary>
		public IEnumerator create(eLayer layer)
		{
			this.m_SkillIcon = new cPrefabControllerCommonUICommandSkillButton(base.ParentScene);
			yield return cGameManager.StartCoroutine(this.m_SkillIcon.Create(false, layer));

			this.m_CommandIcon = new cPrefabControllerCommonUICommandSkillButton(base.ParentScene);
			yield return cGameManager.StartCoroutine(this.m_CommandIcon.Create(true, layer));

			cResourceManager rm = base.ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Field/UICommandDetail", false);
			// Polls once per frame until the bundle finishes loading; ab.Object is read only after
			// that.
			while (ab.IsLoading)
			{
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, layer, string.Empty);
			ab.Unload(false);

			// Runs after the prefab is instantiated because SetSkillIconPos parents under
			// m_SkillParent, which Awake assigns; both icons share that parent and sit at its
			// origin.
			this.SetSkillIconPos(this.m_SkillIcon);
			this.SetSkillIconPos(this.m_CommandIcon);

			yield break;
		}

		private void SetSkillIconPos(cPrefabControllerCommonUICommandSkillButton icon)
		{
			icon.setRootObject(this.m_SkillParent, false, true);
			icon.Object.transform.localPosition = Vector3.zero;
			base.AddChildPrefabController(icon);
		}

		public override void Awake()
		{
			// Caches widgets by name through the prefab's indexer; the arrows are looked up as
			// Arrow1 to Arrow7, matching ArrowMax.
			cMbUIControlIndexer indexer = base.Object.GetComponent<cMbUIControlIndexer>();
			for (int i = 0; i < cPrefabControllerFieldUICommandDetail.ArrowMax; i++)
			{
				this.m_Arrow[i] = indexer.getGameObject("Arrow" + (i + 1));
			}
			this.m_Offset = indexer.getGameObject("Offset");
			this.m_Level = indexer.getGameObject("Level").GetComponent<UILabel>();
			this.m_Name = indexer.getGameObject("Name").GetComponent<UILabel>();
			this.m_Text = indexer.getGameObject("Text").GetComponent<UILabel>();
			this.m_Element = indexer.getGameObject("Element").GetComponent<UISprite>();
			this.m_Arrow_Multi = indexer.getGameObject("Arrow_Multi");
			this.m_CancelButton = indexer.getComponent<cMbUIControlButton>("Cancel");
			this.m_SkillParent = indexer.getGameObject("SkillParent");
			this.m_CostRoot = indexer.getGameObject("CostRoot");
			this.m_CostTitle = indexer.getComponent<UILabel>("CostTitle");
			this.m_Cost = indexer.getComponent<UILabel>("Cost");
			this.m_LimitRoot = indexer.getGameObject("LimitRoot");
			this.m_Limit = indexer.getComponent<UILabel>("Limit");
			this.m_LevelRoot = indexer.getGameObject("LevelRoot");
			this.m_LevelGauge = indexer.getComponent<cMbUIParallelogramSprite>("LevelGauge");
			this.m_LevelMax = indexer.getComponent<UILabel>("LevelMax");
			this.m_Level = indexer.getComponent<UILabel>("Level");
			base.ShowInit();
		}

		/// <summary>
		/// Fills the popup for the command in the samurai's slot index. arrow_index picks the one
		/// arrow to show, offset positions the panel, and the command icon is shown while the skill
		/// icon is hidden.
		/// </summary>
		public void set(cSamurai samurai, int index, Vector2 offset, int arrow_index = 0)
		{
			this.m_SkillIcon.Hide(0f);
			this.ActiveCommandInfos(true);

			// Only the arrow whose position equals arrow_index is turned on; a value outside 0 to
			// 6 leaves every numbered arrow off.
			for (int i = 0; i < cPrefabControllerFieldUICommandDetail.ArrowMax; i++)
			{
				CSTransform.SetSafeActive(this.m_Arrow[i], (arrow_index == i));
			}
			CSTransform.SetSafeActive(this.m_Arrow_Multi, false);

			eCommandAction l_ca_id = samurai.getCommandAction(index, false);
			cSamuraiCommand l_command = samurai.getCommand(index);

			// With no action or no command in the slot, the method returns once the arrows are
			// set, so the name, text, cost and icons keep whatever the previous call wrote.
			if (l_ca_id == eCommandAction.None || null == l_command) { return; }

			cCommandActionData l_ca_data = base.GameManager.ParamManager.getCommandActionData(l_ca_id);
			this.m_Name.text = l_ca_data.Name;
			this.m_Text.text = l_ca_data.Flavor;

			CSTransform.SetSafeActive(this.m_Element.gameObject, true);
			this.m_Element.spriteName = Utility.getElementIconName(l_ca_data.Element);

			// FlagHP selects the HP strings for the cost title and format instead of the CP ones;
			// the amount shown is MP in both cases.
			bool isFlagHP = l_ca_data.FlagHP;
			this.m_CostTitle.text = (isFlagHP == false) ? Text.Get("CommandPopUpCostTitle_CP") : Text.Get("CommandPopUpCostTitle_HP");
			string id = (isFlagHP == false) ? "CommandPopUpCost_CP" : "CommandPopUpCost_HP";
			this.m_Cost.text = string.Format(Text.Get(id), l_ca_data.MP);
			this.m_Limit.text = string.Format(Text.Get("CommandPopUpLimit"), l_ca_data.UsageCount);
			this.m_Level.text = string.Format(Text.Get("CommandPopUpCommandLv"), l_command.Level);
			this.m_LevelMax.text = string.Format(Text.Get("CommandPopUpCommandLv"), cSamuraiCommand.LevelMax);
			// The gauge takes the command's experience ratio directly as its fill.
			this.m_LevelGauge.power = l_command.ExpRatio;

			this.m_CommandIcon.SetCommandData(samurai, l_ca_data, index, -1, false, false, true, false, false);
			this.m_CommandIcon.ButtonMode = eBtnInputMode.NoInput;

			this.m_Offset.transform.localPosition = new Vector3(offset.x, offset.y);

			this.m_CommandIcon.Show(0f);
		}

		/// <summary>
		/// Skill counterpart of set: it hides the command icon and cost area, turns off the element
		/// icon and shows the skill icon. It returns early, leaving the old text, when the slot has
		/// no skill.
		/// </summary>
		public void setSkill(cSamurai samurai, int index, Vector2 offset, int arrow_index = 0)
		{
			this.m_CommandIcon.Hide(0f);
			this.ActiveCommandInfos(false);

			cGameParamManager l_pm = base.GameManager.ParamManager;

			for (int i = 0; i < cPrefabControllerFieldUICommandDetail.ArrowMax; i++)
			{
				CSTransform.SetSafeActive(this.m_Arrow[i], (arrow_index == i));
			}
			CSTransform.SetSafeActive(this.m_Arrow_Multi, false);

			eSamuraiSkill l_ss_id = samurai.getSamuraiSkill(index);
			if (l_ss_id == eSamuraiSkill.None) { return; }

			cSamuraiSkillData l_ss_data = l_pm.getSamuraiSkillData(l_ss_id);
			this.m_Name.text = l_ss_data.Name;
			this.m_Text.text = l_ss_data.Flavor;

			CSTransform.SetSafeActive(this.m_Element.gameObject, false);

			this.m_SkillIcon.SetSkillData(samurai, index);
			this.m_SkillIcon.ButtonMode = eBtnInputMode.NoInput;

			this.m_Offset.transform.localPosition = new Vector3(offset.x, offset.y);

			this.m_SkillIcon.Show(0f);
		}

		/// <summary>
		/// Variant driven by an icon position instead of an offset. Every numbered arrow is hidden
		/// and the single multi arrow follows icon_pos.x, while the panel follows icon_pos.y.
		/// </summary>
		public void setMulti(cSamurai samurai, int index, Vector3 icon_pos)
		{
			this.m_SkillIcon.Hide(0f);

			for (int i = 0; i < cPrefabControllerFieldUICommandDetail.ArrowMax; i++)
			{
				CSTransform.SetSafeActive(this.m_Arrow[i], false);
			}
			CSTransform.SetSafeActive(this.m_Arrow_Multi, true);
			// For icon_pos (200, 50) the arrow lands at x = -141 + 200 = 59, y = -101, and the
			// panel below is placed at (160, 130 + 50 = 180).
			this.m_Arrow_Multi.transform.localPosition = new Vector3(cPrefabControllerFieldUICommandDetail.cOffsetMulti.ARROW_X + icon_pos.x, cPrefabControllerFieldUICommandDetail.cOffsetMulti.ARROW_Y);

			eCommandAction l_ca_id = samurai.getCommandAction(index, false);
			if (l_ca_id == eCommandAction.None) { return; }

			cCommandActionData l_ca_data = base.GameManager.ParamManager.getCommandActionData(l_ca_id);
			this.m_Name.text = l_ca_data.Name;
			this.m_Text.text = l_ca_data.Flavor;
			// The level text uses the FieldLvNum format with the level read through
			// samurai.Command[index].
			this.m_Level.text = string.Format(Text.Get("FieldLvNum"), samurai.Command[index].Level);

			CSTransform.SetSafeActive(this.m_Element.gameObject, true);
			this.m_Element.spriteName = Utility.getElementIconName(l_ca_data.Element);

			this.m_Offset.transform.localPosition = new Vector3(cPrefabControllerFieldUICommandDetail.cOffsetMulti.X, cPrefabControllerFieldUICommandDetail.cOffsetMulti.Y + icon_pos.y);

			this.m_CommandIcon.SetCommandData(samurai, l_ca_data, index, -1, false, false, true, false, false);
			this.m_CommandIcon.ButtonMode = eBtnInputMode.NoInput;

			this.m_CommandIcon.Show(0f);
		}

		/// <summary>
		/// Shows the cost area only for commands; the limit and level areas are hidden in both
		/// modes. The name label keeps its x and moves to y 63 for a command or 46 for a skill.
		/// </summary>
		private void ActiveCommandInfos(Boolean is_active)
		{
			CSTransform.SetSafeActive(this.m_CostRoot, is_active);
			CSTransform.SetSafeActive(this.m_LimitRoot, false);
			CSTransform.SetSafeActive(this.m_LevelRoot, false);
			float namePosX = this.m_Name.gameObject.transform.localPosition.x;
			this.m_Name.gameObject.transform.localPosition = (is_active == false) ? 
				new Vector3(namePosX, cPrefabControllerFieldUICommandDetail.SKILL_NAME_POS) : new Vector3(namePosX, cPrefabControllerFieldUICommandDetail.COMMAND_NAME_POS);
		}

		public override void Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		/// Samples the cancel button each frame once initialized; while IsPlaying is set, m_Cancel
		/// keeps its last value.
		/// </summary>
		public override void Update()
		{
			if (!this.IsInitialize)
			{
				return;
			}
			if (this.IsPlaying)
			{
				return;
			}

			this.m_Cancel = (this.m_CancelButton.State == eBtnState.Release);
		}

		/// <summary>
		/// True only for frames in which Update saw the cancel button report Release.
		/// </summary>
		public bool Cancel
		{
			get
			{
				return this.m_Cancel;
			}
		}

		private const int ArrowMax = 7;
		private const int ICON_DEPTH = 300;
		private const float COMMAND_NAME_POS = 63f;
		private const float SKILL_NAME_POS = 46f;

		/// <summary>
		/// Fixed offsets for setMulti: X 160, Y 130, ARROW_X -141 and ARROW_Y -101. Y and ARROW_X
		/// have icon_pos.y and icon_pos.x added where they are used.
		/// </summary>
		public static class cOffsetMulti
		{
			public const float X = 160f;
			public const float Y = 230f - 100f;
			public const float ARROW_X = -180 + 39f;
			public const float ARROW_Y = -201 + 100f;
		}
		
		/// <summary>
		/// One slot per numbered arrow, filled in Awake.
		/// </summary>
		private GameObject[] m_Arrow = new GameObject[ArrowMax];
		private GameObject m_Arrow_Multi;
		private UILabel m_Name;
		private UILabel m_Text;
		private UISprite m_Element;
		private GameObject m_Offset;
		private cMbUIControlButton m_CancelButton;
		private Boolean m_Cancel;

		private cPrefabControllerCommonUICommandSkillButton m_SkillIcon;
		private cPrefabControllerCommonUICommandSkillButton m_CommandIcon;

		private GameObject m_SkillParent;

		private GameObject m_CostRoot;
		private UILabel m_CostTitle;
		private UILabel m_Cost;

		private GameObject m_LimitRoot;
		private UILabel m_Limit;
		
		private GameObject m_LevelRoot;
		private cMbUIParallelogramSprite m_LevelGauge;
		private UILabel m_LevelMax;
		private UILabel m_Level;
	}
}
