/*
 * Switches an enemy target mark between a reserve look and a decide look by activating one of two
 * child objects. Awake finds both children and starts in the decide look. Each switch also
 * activates the controller's own object, so either call makes the mark visible even when it had
 * been hidden.
 */
using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.UICommon;

namespace Samurai.App.Battle
{
	//敵のターゲットマーク（予約／決定）の表示を切り替えます
	public class cPrefabControllerBattleUIEnemyStatusTarget : aPrefabController
	{
		private const int TWEEN_GROUP_TARGET_RESERVE = 200;
		private const int TWEEN_GROUP_TARGET_DECIDE = 201;

		private GameObject m_ObjectReserve ;
		private GameObject m_ObjectDecide ;

		public cPrefabControllerBattleUIEnemyStatusTarget(aSceneController parentScene)
			: base(parentScene)
		{
			
		}

		// *************************************************************************************************************** //
		//! 初期化を行います
		// *************************************************************************************************************** //
		public override void Awake()
		{
			cMbUIControlIndexer Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_ObjectDecide = Indexer.getGameObject("TargetDecide");
			m_ObjectReserve = Indexer.getGameObject("TargetReserve");
			// Called before ShowInit so that the mark starts in the decide state with the reserve
			// child hidden.
			playChangeTargetDecide();

			ShowInit();
		}

		// *************************************************************************************************************** //
		//! 初回処理を行います
		// *************************************************************************************************************** //
		public override void Start()
		{
			InitializeEnd();
		}

		// *************************************************************************************************************** //
		//! whileで回る処理を記述します
		// *************************************************************************************************************** //
		public override void Update()
		{
			if (!IsInitialize)
			{
				return;
			}
			if (IsPlaying)
			{
				return;
			}
		}

		
		/// <summary>
		/// Reserve and decide are mutually exclusive: each method turns one child on and the other
		/// off, so exactly one child ends up active.
		/// </summary>
		public void playChangeTargetReserve()
		{
			CSTransform.SetSafeActive( Object, true );
			CSTransform.SetSafeActive(m_ObjectDecide, false);
			CSTransform.SetSafeActive(m_ObjectReserve, true);
			
		}
		public void playChangeTargetDecide()
		{
			CSTransform.SetSafeActive( Object, true );
			CSTransform.SetSafeActive(m_ObjectDecide, true);
			CSTransform.SetSafeActive(m_ObjectReserve, false);
		}



	}
}
