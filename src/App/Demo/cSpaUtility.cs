/*
 * Builds the two resource paths for a kunoichi in the hot-spring demo: an actor prefab path and an
 * animator controller path. Both are numbered from the ID as three digits. A skin record that the
 * skin data returns for the current game-server time can replace either path.
 */
using Galnovo.Demo;
using Samurai;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Demo;
using UnityEngine;

namespace Samurai.App.Demo
{
	/// <summary>
	/// Spa共通関数
	/// </summary>
	public static class cSpaUtility
	{
		/// <summary>
		/// くノ一のパス配列取得、課金温泉時の演出に適用
		/// </summary>
		public static string[] GetSpaKunoichiPathArray(Samurai.App.Common.eKunoichi ID, cMbDemoSceneOnsenCutOnsen001 demoScene = null)
		{
			cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;
			cTime gameTime = paramManager.GameServer.Time;

			// {0:D3} pads the ID to three digits and is used twice. For example, ID value 7 gives
			// "Actor/Onsen/kunoichi_onsen_007/kunoichi_onsen_007".
			string actorPath = string.Format("Actor/Onsen/kunoichi_onsen_{0:D3}/kunoichi_onsen_{0:D3}", (int)ID);
			string aniConPath = string.Format("AnimatorController/Onsen/kunoichi_onsen_{0:D3}", (int)ID);
			cSkinData.cSpaKunoichiSkinData skinData = paramManager.SkinData.GetSpaKunoichiSkinDataFromTime(gameTime, ID);
			if (skinData != null)
			{
				// Each path is replaced on its own, and only by a non-empty skin value, so a skin
				// may override just one of the two.
				actorPath = skinData.ActorPath != null && skinData.ActorPath != string.Empty ? skinData.ActorPath : actorPath;
				aniConPath = skinData.AniConPath != null && skinData.AniConPath != string.Empty ? skinData.AniConPath : aniConPath;
			}
			// Index 0 is the actor path and index 1 is the animator controller path.
			return new string[] { actorPath, aniConPath };
		}
	}
}
