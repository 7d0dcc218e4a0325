/*
 * Holds debug switches for field play (encounters, collision, life decrease and success), which
 * other code reads through the properties. Awake binds the toggle buttons from the prefab. While
 * the menu is shown, Update flips a flag on each button release, aborts the game on the abort
 * button and keeps a life label in step with the kunoichi. setupDebug resets the flags to a fixed
 * set and syncs the toggles if they exist.
 */
namespace Samurai.App.Field
{
	using System;
	using Samurai.App.Common;
	using Samurai.UI;
	using UnityEngine;

	public class cPrefabControllerFieldUIDebugOption : aPrefabController
	{
		public cPrefabControllerFieldUIDebugOption(aSceneController parentScene) : base(parentScene)
		{
			// Caches the player's kunoichi so Update can watch its life.
			this.m_Kunoichi = base.GameManager.ParamManager.Player.Kunoichi;
		}

		public bool EncountEnable
		{
			get
			{
				return this.m_EncountEnable;
			}
		}

		public bool CollisionEnable
		{
			get
			{
				return this.m_CollisionEnable;
			}
		}

		public bool LifeDecreaseEnable
		{
			get
			{
				return this.m_LifeDecreaseEnable;
			}
		}

		public bool SuccessEnable
		{
			get
			{
				return this.m_SuccessEnable;
			}
		}
		
		public bool AbortEnable
		{
			get
			{
				return this.m_AbortEnable;
			}
		}

		/// <summary>
		/// Resets the flags to encounters off, collision on, life decrease off and success off.
		/// Before initialization only the fields change and Awake copies them into the toggles;
		/// afterwards the toggles are updated here.
		/// </summary>
		public void setupDebug()
		{
			this.m_EncountEnable = false;
			this.m_CollisionEnable = true;
			this.m_LifeDecreaseEnable = false;
			this.m_SuccessEnable = false;
			this.m_AbortEnable = false;
			// フィールドから呼ばれているので初期化の前で
			if (this.IsInitialize)
			{
				this.m_DebugMenuEncountButton.gameObject.GetComponent<UIToggle>().value = this.m_EncountEnable;
				this.m_DebugMenuCollisionButton.gameObject.GetComponent<UIToggle>().value = this.m_CollisionEnable;
				this.m_DebugMenuLifeDecreaseButton.gameObject.GetComponent<UIToggle>().value = this.m_LifeDecreaseEnable;
				this.m_DebugMenuSuccessButton.gameObject.GetComponent<UIToggle>().value = this.m_SuccessEnable;
				this.m_DebugMenuAbortButton.gameObject.GetComponent<UIToggle>().value = this.m_AbortEnable;
			}
		}

		/// <summary>
		/// Binds each toggle's button and sets the toggle to the matching flag, so the widgets
		/// start out in step with the fields.
		/// </summary>
		public override void Awake()
		{
			GameObject l_obj;
			cMbUIControlIndexer indexer = base.Object.GetComponent<cMbUIControlIndexer>();

			// 敵発生
			l_obj = indexer.getGameObject("Encount");
			this.m_DebugMenuEncountButton = CSTransform.GetSafeComponent<cMbUIControlButton>(l_obj);
			l_obj.GetComponent<UIToggle>().value = this.m_EncountEnable;
			// 敵衝突
			l_obj = indexer.getGameObject("Collision");
			this.m_DebugMenuCollisionButton = CSTransform.GetSafeComponent<cMbUIControlButton>(l_obj);
			l_obj.GetComponent<UIToggle>().value = this.m_CollisionEnable;
			// 体力へり
			l_obj = indexer.getGameObject("LifeDecrease");
			this.m_DebugMenuLifeDecreaseButton = CSTransform.GetSafeComponent<cMbUIControlButton>(l_obj);
			l_obj.GetComponent<UIToggle>().value = this.m_LifeDecreaseEnable;
			// 成功(ゴール)
			l_obj = indexer.getGameObject("Success");
			this.m_DebugMenuSuccessButton = CSTransform.GetSafeComponent<cMbUIControlButton>(l_obj);
			l_obj.GetComponent<UIToggle>().value = this.m_SuccessEnable;
			// 中断(帰還)
			l_obj = indexer.getGameObject("Abort");
			this.m_DebugMenuAbortButton = CSTransform.GetSafeComponent<cMbUIControlButton>(l_obj);
			l_obj.GetComponent<UIToggle>().value = this.m_AbortEnable;
			// 残り体力
			l_obj = indexer.getGameObject("Life");
			this.m_LifeLabel = l_obj.GetComponent<UILabel>();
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
			// 表示中だけの処理
			if (!this.IsShow)
			{
				return;
			}

			// トグルの処理
			if (this.m_DebugMenuEncountButton.State == eBtnState.Release)
			{
				m_EncountEnable = !m_EncountEnable;
			}
			if (this.m_DebugMenuCollisionButton.State == eBtnState.Release)
			{
				m_CollisionEnable = !m_CollisionEnable;
			}
			if (this.m_DebugMenuLifeDecreaseButton.State == eBtnState.Release)
			{
				m_LifeDecreaseEnable = !m_LifeDecreaseEnable;
			}
			if (this.m_DebugMenuSuccessButton.State == eBtnState.Release)
			{
				m_SuccessEnable = !m_SuccessEnable;
			}
			// The abort button ends the game through cGameManager.Abort rather than flipping
			// m_AbortEnable.
			if (this.m_DebugMenuAbortButton.State == eBtnState.Release)
			{
				this.abort();
			}

			// 残り体力
			if (m_Life != m_Kunoichi.Life)
			{
				m_Life = m_Kunoichi.Life;
				m_LifeLabel.text = m_Life.ToString() + "/" + m_Kunoichi.LifeMax.ToString();
			}
		}

		void abort()
		{
			cGameManager.Abort(null);
		}

		/// <summary>
		/// Field defaults apply until setupDebug runs: encounters, collision and life decrease on,
		/// success and abort off.
		/// </summary>
		private Boolean m_EncountEnable = true;
		private Boolean m_CollisionEnable = true;
		private Boolean m_LifeDecreaseEnable = true;
		private Boolean m_SuccessEnable;
		private Boolean m_AbortEnable;

		private cMbUIControlButton m_DebugMenuButton;

		private cMbUIControlButton m_DebugMenuEncountButton;
		private cMbUIControlButton m_DebugMenuCollisionButton;
		private cMbUIControlButton m_DebugMenuLifeDecreaseButton;
		private cMbUIControlButton m_DebugMenuSuccessButton;
		private cMbUIControlButton m_DebugMenuAbortButton;

		private UILabel m_LifeLabel;

		private int m_Life;
		private cKunoichi m_Kunoichi;
	}
}
