/*
 * Shows the name, flavor text, range and element sprite of a battle command. Awake resolves the
 * four widgets through the control indexer. The two setCommandInformation overloads fill them
 * identically, one from cCommandActionData and one from cKunoichiCommandData.
 */
using System;
using Samurai.UI;
using Samurai.App;
using Samurai.App.Battle;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUICommandInfo : aPrefabController
	{
		public cPrefabControllerBattleUICommandInfo(aSceneController parentScene) : base(parentScene)
		{
		}

		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			this.m_LabelCommandName = m_Indexer.getComponent<UILabel>("CommandName");
			this.m_LabelCommandFlavor = m_Indexer.getComponent<UILabel>("CommandFlavor");
			this.m_SpriteCommandElement = m_Indexer.getComponent<UISprite>("CommandElement");
			this.m_LabelCommandRange = m_Indexer.getComponent<UILabel>("CommandRange");
			base.ShowInit();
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

		/// <summary>
		/// The range label and element sprite are hidden only when both name and flavor read back
		/// empty from the labels. Otherwise, the range text key is "BattleMainAttackRange" followed
		/// by the string form of the Range value. The element sprite name comes from
		/// cBattleUIUtility.GetChakraAnimation2 for the command's element.
		/// </summary>
		public void setCommandInformation(cCommandActionData data)
		{
			this.m_LabelCommandName.text = data.Name;
			this.m_LabelCommandFlavor.text = data.Flavor;
			if (this.m_LabelCommandName.text == string.Empty && this.m_LabelCommandFlavor.text == string.Empty)
			{
				CSTransform.SetSafeActive(this.m_LabelCommandRange.gameObject, false);
				CSTransform.SetSafeActive(this.m_SpriteCommandElement.gameObject, false);
			}
			else
			{
				CSTransform.SetSafeActive(this.m_LabelCommandRange.gameObject, true);
				this.m_LabelCommandRange.text = Text.Get("BattleMainAttackRange" + data.Range.ToString());
				CSTransform.SetSafeActive(this.m_SpriteCommandElement.gameObject, true);
				this.m_SpriteCommandElement.spriteName = cBattleUIUtility.GetChakraAnimation2(data.Element);
			}
		}

		/// <summary>
		/// Mirrors the cCommandActionData overload step for step, so the panel looks the same for
		/// either data source. Any change to one overload needs the same change in the other.
		/// </summary>
		public void setCommandInformation(cKunoichiCommandData data)
		{
			this.m_LabelCommandName.text = data.Name;
			this.m_LabelCommandFlavor.text = data.Flavor;
			if (this.m_LabelCommandName.text == string.Empty && this.m_LabelCommandFlavor.text == string.Empty)
			{
				CSTransform.SetSafeActive(this.m_LabelCommandRange.gameObject, false);
				CSTransform.SetSafeActive(this.m_SpriteCommandElement.gameObject, false);
			}
			else
			{
				CSTransform.SetSafeActive(this.m_LabelCommandRange.gameObject, true);
				this.m_LabelCommandRange.text = Text.Get("BattleMainAttackRange" + data.Range.ToString());
				CSTransform.SetSafeActive(this.m_SpriteCommandElement.gameObject, true);
				this.m_SpriteCommandElement.spriteName = cBattleUIUtility.GetChakraAnimation2(data.Element);
			}
		}

		/// <summary>
		/// Cached in Awake and used only to resolve the four widgets below.
		/// </summary>
		private cMbUIControlIndexer m_Indexer;

		private UILabel m_LabelCommandName;

		private UILabel m_LabelCommandFlavor;

		private UISprite m_SpriteCommandElement;

		private UILabel m_LabelCommandRange;
	}
}
