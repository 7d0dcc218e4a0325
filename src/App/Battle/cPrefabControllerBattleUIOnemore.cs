using System;
using Samurai.App.Common;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Battle
{
	/// <summary>
	/// cPrefabControllerBattleUIOnemore
	/// 「もう一度行動」アニメ画像制御プレハブのコントローラです。
	/// </summary>
	public class cPrefabControllerBattleUIOnemore : aPrefabController
	{
		/// <summary>
		/// These are animation group IDs in cMbUIInOutAnimationTween. The player and the enemy each
		/// have their own group, so each side plays a different "act again" animation.
		/// </summary>
		private const int ANIMATION_GROUP_ONEMORE_PLAYER = 200;
		private const int ANIMATION_GROUP_ONEMORE_ENEMY = 201;

		//アニメーション
		cMbUIInOutAnimationTween m_tween;

		/// <summary>
		/// コンストラクタです。
		/// 親クラス aPrefabController(MonoBehaviour継承) に準拠。
		/// </summary>
		/// <param name="parentScene"></param>
		public cPrefabControllerBattleUIOnemore( aSceneController parentScene )
			: base( parentScene )
		{
		}

		/// <summary>
		/// Awake関数です。
		/// </summary>
		public override void Awake()
		{
			// The tween component is fetched in Awake, so the play methods only work after Awake
			// has run.
			m_tween = Object.GetComponent<cMbUIInOutAnimationTween>();

			//初期化の開始
			ShowInit();
		}

		/// <summary>
		/// Start関数です。
		/// </summary>
		public override void Start()
		{
			//初期化の終了確認
			InitializeEnd();
		}

		/// <summary>
		/// Updateです。
		/// </summary>
		public override void Update()
		{
			if ( !IsInitialize )
			{
				return;
			}

			if ( IsPlaying )
			{
				return;
			}
		}
		/// <summary>
		/// Player用のOneMore再生
		/// </summary>
		public void PlayOneMorePlayer()
		{
			m_tween.Play( ANIMATION_GROUP_ONEMORE_PLAYER );

		}
		/// <summary>
		/// Enemy用のOneMore再生
		/// </summary>
		public void PlayOneMoreEnemy()
		{
			m_tween.Play( ANIMATION_GROUP_ONEMORE_ENEMY );

		}
	}
}
