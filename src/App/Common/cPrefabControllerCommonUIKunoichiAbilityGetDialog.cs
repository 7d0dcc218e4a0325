/*
 * Shows a dialog announcing a kunoichi command or skill. Create instantiates the prefab and two
 * thumbnail buttons under IconParent: a command button created with true and a skill button
 * created with false. SetAbility picks one of them through isCmd, fills the name and flavor text,
 * and switches between the CommandGet and SkillGet headers. Execute waits for initialization,
 * shows the dialog with the chosen thumbnail, and waits until the background button is released or
 * BackButton is set; then it hides the dialog and the thumbnail. SetAbility must run before
 * Execute, because DispThumb reads m_IsCommand.
 */
using System.Collections;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIKunoichiAbilityGetDialog : aPrefabController
	{
		private GameObject m_IconParent;

		private UILabel m_Name;

		private UILabel m_Detail;

		private GameObject m_CommandGet;

		private GameObject m_SkillGet;

		private cMbUIControlButton m_BgButton;

		private cPrefabControllerCommonUICommandSkillButton m_CommandThumb;

		private cPrefabControllerCommonUICommandSkillButton m_SkillThumb;

		/// <summary>
		/// Set by SetAbility; it chooses which thumbnail DispThumb shows and hides.
		/// </summary>
		private bool m_IsCommand;

		public cPrefabControllerCommonUIKunoichiAbilityGetDialog(aSceneController parentScene)
			: base(parentScene)
		{
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = base.Object.GetComponent<cMbUIControlIndexer>();
			m_IconParent = indexer.getGameObject("IconParent");
			m_Name = indexer.getComponent<UILabel>("Name");
			m_Detail = indexer.getComponent<UILabel>("Detail");
			m_CommandGet = indexer.getGameObject("CommandGet");
			m_SkillGet = indexer.getGameObject("SkillGet");
			m_BgButton = indexer.getComponent<cMbUIControlButton>("BgButton");
			ShowInit();
		}

		public IEnumerator Create(eLayer layer)
		{
			cResourceManager resourceManager = ParentScene.ResourceManager;
			cAssetBundle ab = resourceManager.Load("UI/Common/UIKunoichiAbilityGetDialog");
			while (ab.IsLoading)
			{
				yield return null;
			}
			resourceManager.InstantiatePrefabUI(ab.Object, this, layer);
			m_CommandThumb = new cPrefabControllerCommonUICommandSkillButton(ParentScene);
			// Each thumbnail's Create is run to completion before the thumbnail is parented under
			// IconParent.
			yield return cGameManager.StartCoroutine(m_CommandThumb.Create(true, layer));
			m_CommandThumb.setRootObject(m_IconParent);
			m_SkillThumb = new cPrefabControllerCommonUICommandSkillButton(ParentScene);
			yield return cGameManager.StartCoroutine(m_SkillThumb.Create(false, layer));
			m_SkillThumb.setRootObject(m_IconParent);
		}

		/// <summary>
		/// index selects an entry in the kunoichi's command or skill data, depending on isCmd.
		/// </summary>
		public void SetAbility(cKunoichi kuno, int index, bool isCmd)
		{
			m_IsCommand = isCmd;
			if (m_IsCommand)
			{
				SetCommand(kuno, index);
			}
			else
			{
				SetSkill(kuno, index);
			}
		}

		public IEnumerator Execute()
		{
			while (!IsInitialize)
			{
				yield return null;
			}
			// ShowInit runs before Show, so every Execute starts from the same state.
			ShowInit();
			DispThumb(true);
			Show(0f);
			SoundManager.PlaySE("se389");
			if (IsPlaying)
			{
				yield return null;
			}
			// Each frame, the loop checks for a release of the background button or the back
			// button.
			while (m_BgButton.State != eBtnState.Release && !BackButton)
			{
				yield return null;
			}
			Hide();
			DispThumb(false);
			if (IsPlaying)
			{
				yield return null;
			}
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if (IsInitialize && !IsPlaying)
			{
			}
		}

		private void SetCommand(cKunoichi kuno, int index)
		{
			eKunoichiCommand command = kuno.Data.getCommand(index);
			cKunoichiCommandData kunoichiCommandData = ParamManager.getKunoichiCommandData(command);
			m_CommandThumb.SetCommandData(kuno, index);
			// Command icons use a smaller scale than skill icons (0.7 against 1.2), and NoInput
			// keeps the thumbnail from reacting to touches.
			m_CommandThumb.SetIconScale(0.7f);
			m_CommandThumb.ButtonMode = eBtnInputMode.NoInput;
			m_Name.text = kunoichiCommandData.Name;
			m_Detail.text = kunoichiCommandData.Flavor;
			CSTransform.SetSafeActive(m_CommandGet, true);
			CSTransform.SetSafeActive(m_SkillGet, false);
		}

		private void SetSkill(cKunoichi kuno, int index)
		{
			eKunoichiSkill skill = kuno.Data.getSkill(index);
			cKunoichiSkillData kunoichiSkillData = ParamManager.getKunoichiSkillData(skill);
			m_SkillThumb.SetIconScale(1.2f);
			m_SkillThumb.SetSkillData(kuno, index);
			m_SkillThumb.ButtonMode = eBtnInputMode.NoInput;
			m_Name.text = kunoichiSkillData.Name;
			m_Detail.text = kunoichiSkillData.Flavor;
			CSTransform.SetSafeActive(m_CommandGet, false);
			CSTransform.SetSafeActive(m_SkillGet, true);
		}

		private void DispThumb(bool isShow)
		{
			// Only the thumbnail that matches the current ability is shown or hidden; the other
			// one is left as it is.
			if (m_IsCommand)
			{
				if (isShow)
				{
					m_CommandThumb.Show(0f);
				}
				else
				{
					m_CommandThumb.Hide();
				}
			}
			else if (isShow)
			{
				m_SkillThumb.Show(0f);
			}
			else
			{
				m_SkillThumb.Hide();
			}
		}
	}
}
