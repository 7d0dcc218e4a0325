/*
 * Holds the remote-battle and battle-scene references assigned from outside, and hands the
 * multiplayer controller's chat logic to a chat manager.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
	public class cMbMultiBattleController : aMb
	{
		private cBattleRemote m_BattleRemote;
		private cSceneControllerBattleMain m_BattleMain;

		public cBattleRemote BattleRemote
		{
			get { return m_BattleRemote; }
			set { m_BattleRemote = value; }
		}

		public cSceneControllerBattleMain BattleMain
		{
			get { return m_BattleMain; }
			set { m_BattleMain = value; }
		}

		
		/// <summary>
		/// Reads the chat logic from the cMultiplayBattleController singleton at call time.
		/// </summary>
		public void GenerateChat(Common.cChatManager chatManager)
		{
			chatManager.SetupChat(Samurai.Network.cMultiplayBattleController.GetInstance().ChatLogic());
		}
		
		public override void OnDestroy()
		{
			base.OnDestroy();
		}
	}
}
