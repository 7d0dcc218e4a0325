/*
 * Shows one skill's icon, taken from samurai, kunoichi or enemy skill data, and loads its atlas in
 * the background. Each setIcon overload stores one kind of data and clears the other two, so
 * IconID, SkillName and CommandFlavor read from whichever kind is set. The cCommonUISkillIcon
 * passed to the base supplies the icon path. Changing the data starts loadAtlas as a coroutine
 * that is not awaited; IsLoading stays true until the sprite has been assigned. setEmpty hides the
 * icon, and setGray tints both the icon and the base sprite.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.UICommon;
using Samurai.UI;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUISkillIcon : aPrefabControllerCommonUIActor2DIcon
	{
		/// <summary>
		/// Fade-in registration for the icon sprite. It is kept so that the old registration can be
		/// removed before a new one is added.
		/// </summary>
		private cUIWidgetFadeIn									m_iconSpriteFadeIn	= null;
		protected UISprite										m_iconSprite		= null;
		protected UISprite										m_backSprite		= null;

		// 状態変数
		private bool m_IsLoading = false;
		public bool IsLoading { get { return this.m_IsLoading; } }

		private cSamuraiSkillData m_SkillData = null;
		public cSamuraiSkillData SkillData { get { return this.m_SkillData; } }

		private cKunoichiSkillData m_SkillDataKunoichi = null;
		public cKunoichiSkillData SkillDataKunoichi { get { return this.m_SkillDataKunoichi; } }

		private cEnemySkillData m_SkillDataEnemy = null;
		public cEnemySkillData EnemySkillData { get { return this.m_SkillDataEnemy; } }

		public cPrefabControllerCommonUISkillIcon(aSceneController parentScene)
		: base(parentScene, new cCommonUISkillIcon())
		{
		}

		public override void Awake()
		{
			var indexer = Object.GetComponent<cMbUIControlIndexer>();
			// Without an indexer the sprites stay null and ShowInit is skipped.
			if (indexer == null) return;
			this.m_iconSprite	= indexer.getComponent<UISprite>("Icon");
			this.m_backSprite	= indexer.getComponent<UISprite>("Base");
			this.ShowInit();
		}
		
		public override void Start()
		{
			this.InitializeEnd();
		}

		public override void Update()
		{
			if (!this.IsInitialize) return;
			if (this.IsPlaying) return;
		}

		protected void setDepth(UISprite sprite, int depth)
		{
			// Uses Unity's object truth test, so a missing or destroyed sprite is skipped.
			if(sprite) sprite.depth = depth;
		}

		public virtual void SetDepth(int depth)
		{
			this.setDepth(this.m_backSprite, depth);
			// The icon always sits two above the base; passing 10, for example, gives the base
			// depth 10 and the icon depth 12.
			this.setDepth(this.m_iconSprite, depth + 2);
		}

		public int IconID
		{
			get
			{
				// The first non-null source wins, in the order samurai, kunoichi, enemy; the
				// setIcon overloads keep only one of them set.
				if (this.m_SkillData != null) return this.m_SkillData.Icon;
				if (this.m_SkillDataKunoichi != null) return this.m_SkillDataKunoichi.Icon;
				if (this.m_SkillDataEnemy != null) return this.m_SkillDataEnemy.Icon;
				return 0;
			}
		}

		public string SkillName
		{
			get
			{
				if (this.m_SkillData != null) return this.m_SkillData.Name;
				if (this.m_SkillDataKunoichi != null) return this.m_SkillDataKunoichi.Name;
				if (this.m_SkillDataEnemy != null) return this.m_SkillDataEnemy.Name;
				return string.Empty;
			}
		}

		public string CommandFlavor
		{
			get
			{
				if (this.m_SkillData != null) return this.m_SkillData.Flavor;
				if (this.m_SkillDataKunoichi != null) return this.m_SkillDataKunoichi.Flavor;
				if (this.m_SkillDataEnemy != null) return this.m_SkillDataEnemy.Flavor;
				return string.Empty;
			}
		}

		private void updateSkillIcon()
		{
			// The load is not awaited, so callers see the new icon only later; they can poll
			// IsLoading to know when it is ready.
			cGameManager.StartCoroutine(this.loadAtlas());
		}

		private IEnumerator loadAtlas()
		{
			this.m_IsLoading = true;
			// The sprite name is cleared first so that the previous skill's icon is not shown
			// while the new atlas loads.
			this.m_iconSprite.spriteName = string.Empty;
			yield return this.loadAtlas(this.IconID);
			// If no atlas was loaded, the sprite stays blank and no fade-in is registered.
			if (this.AtlasAsset != null)
			{
				this.m_iconSprite.atlas = this.AtlasAsset.UIAtlas;
				this.m_iconSprite.spriteName = "icon";
				if (this.m_iconSpriteFadeIn != null) { this.m_iconSpriteFadeIn.RemoveSprite(this.m_iconSprite); }
				this.m_iconSpriteFadeIn = GameManager.UIWidgetFadeInManager.AddSprite(this.m_iconSprite);
			}
			this.m_IsLoading = false;
		}

		public void setIcon(cSamuraiSkillData iconData)
		{
			// Passing the same data again does nothing, which avoids a second atlas load.
			if (this.m_SkillData == iconData) return;
			CSTransform.SetSafeActive(this.m_iconSprite.gameObject, true);
			this.m_SkillData = iconData;
			this.m_SkillDataKunoichi = null;
			this.m_SkillDataEnemy = null;
			this.updateSkillIcon();
		}

		public void setIcon(cKunoichiSkillData iconData)
		{
			if (this.m_SkillDataKunoichi == iconData) return;
			CSTransform.SetSafeActive(this.m_iconSprite.gameObject, true);
			this.m_SkillData = null;
			this.m_SkillDataKunoichi = iconData;
			this.m_SkillDataEnemy = null;
			this.updateSkillIcon();
		}

		public void setIcon(cEnemySkillData iconData)
		{
			if (this.m_SkillDataEnemy == iconData) return;
			CSTransform.SetSafeActive(this.m_iconSprite.gameObject, true);
			this.m_SkillData = null;
			this.m_SkillDataKunoichi = null;
			this.m_SkillDataEnemy = iconData;
			this.updateSkillIcon();
		}

		public void setEmpty()
		{
			this.m_SkillData = null;
			this.m_SkillDataKunoichi = null;
			this.m_SkillDataEnemy = null;
			// Only the icon sprite is hidden; the base sprite stays visible. The next setIcon call
			// reactivates the icon.
			CSTransform.SetSafeActive(this.m_iconSprite.gameObject, false);
		}

		public void setGray(bool gray)
		{
			if(gray)
			{
				// Both sprites get the same gray tint, and white restores their normal colors.
				this.m_iconSprite.color = new Color(0.5882353f, 0.5882353f, 0.5882353f);
				this.m_backSprite.color = new Color(0.5882353f, 0.5882353f, 0.5882353f);
			}
			else
			{
				this.m_iconSprite.color = Color.white;
				this.m_backSprite.color = Color.white;
			}
		}
	}
}
