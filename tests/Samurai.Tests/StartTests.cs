using System;
using System.IO;
using Samurai.App;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The start's boot: the boot scene's object is made when that scene loads, and the frames run.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void BootSceneObjectStartsTheGameInTheTitleEntryPoint()
		{
			int made = 0;
			Action<Scene, LoadSceneMode> boot = (scene, mode) =>
			{
				if (scene.name == cSceneFactory.BOOT_SCENE_NAME)
				{
					made++;
					new GameObject("Supervisor").AddComponent<cMbSupervisor>();
				}
			};
			if (cGameManager.GetInstance() == null)
				UnityEngine.Player.dataFolder = Path.Combine(Path.GetTempPath(), "SamuraiStartTests");
			SceneManager.sceneLoaded += boot;
			try
			{
				SceneManager.LoadScene(cSceneFactory.BOOT_SCENE_NAME);
				Assert.Equal(0, made);
				UnityEngine.Player.Run(100);
			}
			finally
			{
				SceneManager.sceneLoaded -= boot;
			}

			Assert.Equal(1, made);
			Assert.Equal("TitleEntryPoint", SceneManager.GetActiveScene().name);
			Assert.True(cMbSupervisor.GetInstance() != null);
			Assert.NotNull(cGameManager.GetInstance());
		}
	}
}
