// The host's part of the boot scene: Unity would create its object with cMbSupervisor and run the frames.
using System.IO;
using Samurai.App;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Samurai.Start
{
	public static class Program
	{
		const int DefaultFrames = 300;

		// Arguments: [data folder] [frames]
		public static int Main(string[] args)
		{
			Player.dataFolder = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(Path.GetTempPath(), "SamuraiStart");
			int frames = args.Length > 1 ? int.Parse(args[1]) : DefaultFrames;

			// A scene load happens at the start of the next frame and destroys what the previous
			// scene held, so the boot object is made once its scene has loaded, each time it loads.
			SceneManager.sceneLoaded += (scene, mode) =>
			{
				if (scene.name == cSceneFactory.BOOT_SCENE_NAME)
					new GameObject("Supervisor").AddComponent<cMbSupervisor>();
			};
			SceneManager.LoadScene(cSceneFactory.BOOT_SCENE_NAME);
			// Frames run at the pace of real time, as on a device, so replies from the servers arrive
			// within the game's own timeouts.
			for (int i = 0; i < frames; i++)
			{
				Player.Step();
				System.Threading.Thread.Sleep((int)(Player.frameTime * 1000));
			}
			return 0;
		}
	}
}
