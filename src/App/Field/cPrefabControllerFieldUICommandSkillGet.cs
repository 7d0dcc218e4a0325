/*
 * Presents the screen announcing a command or skill a samurai has just obtained. create loads the
 * prefab, picks what was obtained, builds its icon and fills the title, name and flavor. execute
 * then loads the samurai's voice cue sheet and atlas, binds the figure sprites, plays the level-up
 * animation, sound and voice, and waits for a tap or the back button before closing. Resources
 * taken during execute are freed by Release, called at its end and again on destroy.
 */
namespace Samurai.App.Field
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Samurai.App.Common;
	using Samurai.Sound;
	using Samurai.UI;
	using UnityEngine;

	public class cPrefabControllerFieldUICommandSkillGet : aPrefabController
	{
		public cPrefabControllerFieldUICommandSkillGet(aSceneController parentScene) : base(parentScene)
		{

		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = base.Object.GetComponent<cMbUIControlIndexer>();
			this.m_FigBlur = indexer.getComponent<UISprite>("main_fig_blur");
			this.m_Fig = indexer.getComponent<UISprite>("main_fig");
			this.m_FigBlack = indexer.getComponent<UISprite>("black_fig");
			this.m_FigYellow = indexer.getComponent<UISprite>("yellow_fig");

			this.m_Anim = base.Object.GetComponent<Animation>();
			this.m_IconParent = indexer.getGameObject("IconParent");
			this.m_SkillFlavor = indexer.getComponent<UILabel>("SkillFlavor");
			this.m_SkillName = indexer.getComponent<UILabel>("SkillName");
			this.m_Title = indexer.getComponent<UISprite>("Title");
			this.m_TextTop = indexer.getComponent<UISprite>("TextTop");
			this.m_TextBottom = indexer.getComponent<UISprite>("TextBottom");

			base.ShowInit();
		}

		public override void Start()
		{
			this.InitializeEnd();
		}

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
		}

		/// <summary>
		/// Loads the prefab on the UI_Over layer, then decides what was obtained. A command action
		/// in slot 6 when collabo is set, otherwise in slot 5, wins over a retained samurai skill
		/// in slot 4, and only the winner gets an icon.
		/// </summary>
		public IEnumerator create(cSamurai samurai, Boolean collabo = false)
		{
			cResourceManager rm = base.ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Field/UICommandSkillGet", false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
			ab.Unload(false);

			// 入手したのが
			eCommandAction ca_id = collabo ? samurai.getCommandAction(6, false) : samurai.getCommandAction(5, false);
			eSamuraiSkill ss_id = samurai.getSamuraiSkillRetention(4, false);
			if (ca_id != eCommandAction.None)
			{
				// 奥義
				yield return cGameManager.StartCoroutine(this.CreateAbilityIcon(true));
				this.SetCommandSkill(samurai, ca_id);
			}
			else if (ss_id != eSamuraiSkill.None)
			{
				// 秘技
				yield return cGameManager.StartCoroutine(this.CreateAbilityIcon(false));
				this.SetSamuraiSkill(samurai, ss_id);
			}

			// The samurai is stored only at the end; execute and Release depend on it being set.
			this.m_Samurai = samurai;

			yield break;
		}

		/// <summary>
		/// Plays the announcement and returns only once the player dismisses it. It waits for
		/// IsInitialize itself, so it can be started right after create.
		/// </summary>
		public IEnumerator execute()
		{
			while (!this.IsInitialize)
			{
				yield return null;
			}

			// Web-fed samurai need their cue sheet loaded here for the voice, and Release frees it
			// again.
			if (this.m_Samurai.Data.FeedType == eFeedType.Web)
			{
				yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet(this.m_Samurai.Data.CueSheetName, false));
			}
			// The atlas has to be loaded before Setup, which reads it through getAtlas.
			yield return cGameManager.StartCoroutine(this.m_Samurai.loadAtlas(false));
			this.Setup();

			this.m_CommandButton.Show(0f);

			// レベルアップ
			this.Show(0f);
			this.m_Anim.Play("UILevelUp");
			SoundManager.PlaySE("se321", false, string.Empty, string.Empty);
			if (this.m_Samurai.Data.FeedType == eFeedType.Web)
			{
				this.m_Voice = SoundManager.PlayVoice(this.m_Samurai.Data.CueSheetName, "samurai_kyara_0011", false, string.Empty, string.Empty);
				// AutoDestroy is turned off so the voice source stays alive and can be faded and
				// handed back once the screen closes.
				if (this.m_Voice != null) { this.m_Voice.AutoDestroy = false; }
			}
			// Waits until the panel is shown and the level-up animation has finished before
			// accepting input.
			while (!this.IsShow || this.m_Anim.isPlaying)
			{
				yield return null;
			}

			// 入力終了待ち
			cTapChecker TapChecker = new cTapChecker();
			// Waits for any touch carried over from earlier to be released, so that touch does not
			// dismiss the panel at once.
			while (true)
			{
				TapChecker.Update();

				if (!TapChecker.Touch)
				{
					break;
				}

				yield return null;
			}

			// タップ待ち、もしくは終了
			while (true)
			{
				TapChecker.Update();
				if (TapChecker.Tap || this.BackButton)
				{
					// 終了
					break;
				}

				yield return null;
			}
			TapChecker = null;

			if (this.m_Voice != null)
			{
				this.m_Voice.StopFade();
				this.m_Voice.AutoDestroy = true;
				this.m_Voice = null;
			}

			// Hides the panel and frees the cue sheet, atlases and samurai, then rewinds the
			// animation so a later run starts from its beginning.
			this.Hide(0f);
			this.Release();
			this.m_Anim.Rewind("UILevelUp");
		}

		/// <summary>
		/// Release runs here as well; its null checks make a second call after execute do nothing.
		/// </summary>
		public override void OnDestroy()
		{
			this.Release();
		}

		/// <summary>
		/// Creates the icon as a command (true) or skill (false) button, parents it under
		/// IconParent at local zero with unit scale, and disables its input.
		/// </summary>
		private IEnumerator CreateAbilityIcon(Boolean isCommand)
		{
			this.m_CommandButton = new cPrefabControllerCommonUICommandSkillButton(base.ParentScene);
			yield return cGameManager.StartCoroutine(this.m_CommandButton.Create(isCommand, eLayer.UI_Over));
			CSTransform.SetParent(this.m_CommandButton.Object, this.m_IconParent, true);
			this.m_CommandButton.Object.transform.localPosition = Vector3.zero;
			this.m_CommandButton.Object.transform.localScale = Vector3.one;
			this.m_CommandButton.ButtonMode = eBtnInputMode.NoInput;
			yield break;
		}

		private void SetCommandSkill(cSamurai samurai, eCommandAction id)
		{
			this.SetSprite(this.COMMANDSKILL_TITLE_SPRITE_NAME, this.NEWCOMMAND_TEXT_SPRITE_NAME, this.NEWCOMMAND_TEXT_SPRITE_NAME);
			cCommandActionData l_data = cGameManager.GetInstance().ParamManager.getCommandActionData(id);
			this.m_CommandButton.SetCommandData(samurai, l_data, 5, -1, false, false, false, false, false);
			this.m_SkillFlavor.text = l_data.Flavor;
			this.m_SkillName.text = l_data.Name;
		}

		private void SetSamuraiSkill(cSamurai samurai, eSamuraiSkill id)
		{
			this.SetSprite(this.SAMURAISKILL_TITLE_SPRITE_NAME, this.NEWSKILL_TEXT_SPRITE_NAME, this.NEWSKILL_TEXT_SPRITE_NAME);
			cSamuraiSkillData l_data = cGameManager.GetInstance().ParamManager.getSamuraiSkillData(id);
			this.m_CommandButton.SetSkillData(l_data, true);
			this.m_SkillFlavor.text = l_data.Flavor;
			this.m_SkillName.text = l_data.Name;
		}

		/// <summary>
		/// MakePixelPerfect resizes each sprite to its new image, so the swapped headers keep their
		/// native size.
		/// </summary>
		private void SetSprite(string titleSpriteName, string topSpriteName, string bottomSpriteName)
		{
			this.m_Title.spriteName = titleSpriteName;
			this.m_TextTop.spriteName = topSpriteName;
			this.m_TextBottom.spriteName = bottomSpriteName;

			this.m_Title.MakePixelPerfect();
			this.m_TextTop.MakePixelPerfect();
			this.m_TextBottom.MakePixelPerfect();
		}

		/// <summary>
		/// The main and black figures use the samurai's atlas, while the blur and yellow figures
		/// use a silhouette atlas made from the same asset and owned by this controller. Without an
		/// atlas all four keep the prefab's.
		/// </summary>
		private void Setup()
		{
			UIAtlas atlas = this.m_Samurai.getAtlas();
			if (atlas != null)
			{
				this.m_Fig.atlas = atlas;
				this.m_FigBlack.atlas = atlas;

				this.m_EffShdAtlas = cUIAtlas.CreateSilhouette(this.m_Samurai.Data.AtlasAsset);
				this.m_FigBlur.atlas = this.m_EffShdAtlas.UIAtlas;
				this.m_FigYellow.atlas = this.m_EffShdAtlas.UIAtlas;
			}
		}

		private void Release()
		{
			if (this.m_Samurai != null)
			{
				if (this.m_Samurai.Data.FeedType == eFeedType.Web)
				{
					SoundManager.ReleaseCueSheetImmediate(this.m_Samurai.Data.CueSheetName);
				}
				this.m_Samurai.releaseAtlas();
				this.m_Samurai = null;
			}

			if (this.m_EffShdAtlas != null)
			{
				this.m_EffShdAtlas.Release();
				this.m_EffShdAtlas = null;
			}
		}
		
		/// <summary>
		/// Sprite names for the command and skill headers; the command case uses one text sprite
		/// for both top and bottom, and the skill case uses another.
		/// </summary>
		private readonly string COMMANDSKILL_TITLE_SPRITE_NAME = "t01";
		private readonly string SAMURAISKILL_TITLE_SPRITE_NAME = "a02";
		private readonly string NEWCOMMAND_TEXT_SPRITE_NAME = "line001";
		private readonly string NEWSKILL_TEXT_SPRITE_NAME = "line";

		private cPrefabControllerCommonUICommandSkillButton m_CommandButton;
		private Boolean m_Destroy = false;
		private cSamurai m_Samurai;
		private cSamurai m_OldSamurai;
		private UISprite m_FigBlur;
		private UISprite m_Fig;
		private cUIAtlas m_EffShdAtlas;
		private UISprite m_FigBlack;
		private UISprite m_FigYellow;

		private Animation m_Anim;

		private cMbCriAtomSource m_Voice;

		private UILabel m_SkillFlavor;
		private UILabel m_SkillName;
		private GameObject m_IconParent;
		private UISprite m_Title;
		private UISprite m_TextTop;
		private UISprite m_TextBottom;
	}
}
