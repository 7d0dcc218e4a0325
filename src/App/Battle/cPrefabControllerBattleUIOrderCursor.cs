/*
 * Controls the cursor in the turn-order menu. It holds no logic beyond the init sequence, because
 * the order menu shows the cursor and moves it by reparenting it into slots.
 */
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Battle 
{
	/// <summary>
	/// cPrefabControllerBattleUIOrderCursor
	/// 行動順表示のカーソルのプレハブのコントローラです。
	/// </summary>
	public class cPrefabControllerBattleUIOrderCursor : aPrefabController
	{
		private Vector3 m_OldPosition;
		private Vector3 m_TargetPosition;

		public cPrefabControllerBattleUIOrderCursor( aSceneController parentScene )
			: base( parentScene )
		{
		}

		/// <summary>
		/// Awake関数です。
		/// </summary>
		public override void Awake()
		{
			ShowInit();
		}

		/// <summary>
		/// Start関数です。
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// Updateです。
		/// </summary>
		public override void Update()
		{
			if( !IsInitialize )
			{
				return;
			}

			if( this.IsPlaying )
			{
				return;
			}
		}
	}

}
