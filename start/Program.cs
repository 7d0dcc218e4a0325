// The host's part of the boot scene: Unity would create its object with cMbSupervisor, run the frames,
// deliver the player's touches to NGUI's UICamera and draw the screen.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using Samurai.App;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Samurai.Start
{
	public static class Program
	{
		const int DefaultFrames = 300;
		// How long a tap waits for its object to be there (frames of real time).
		const int TapWaitFrames = 30 * 60;
		// Frames run before a tap (a screen coming in) and after it (its answer).
		const int TapSettleFrames = 15;
		// How long a hold lasts (frames): past the game's long press.
		const int HoldFrames = 30;

		// Arguments: [data folder] [frames]
		// Standard input: lines "tap PATH", "hold PATH", "type TEXT", "screen", "quit". Frames run until quit
		// or the end of the input; an input that ends without a line runs FRAMES frames.
		public static int Main(string[] args)
		{
			Player.dataFolder = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(Path.GetTempPath(), "SamuraiStart");
			int frames = args.Length > 1 ? int.Parse(args[1]) : DefaultFrames;

			// A scene load happens at the start of the next frame and destroys what the previous
			// scene held, so the boot object is made once its scene has loaded, each time it loads.
			SceneManager.sceneLoaded += (scene, mode) =>
			{
				Console.WriteLine("scene: " + scene.name);
				if (scene.name == cSceneFactory.BOOT_SCENE_NAME)
					new GameObject("Supervisor").AddComponent<cMbSupervisor>();
			};
			SceneManager.LoadScene(cSceneFactory.BOOT_SCENE_NAME);

			BlockingCollection<string> lines = new BlockingCollection<string>();
			new System.Threading.Thread(() =>
			{
				string line;
				while ((line = Console.In.ReadLine()) != null)
					lines.Add(line);
				lines.CompleteAdding();
			}) { IsBackground = true }.Start();

			bool given = false;
			for (int i = 0; given || i < frames; i++)
			{
				Frame();
				string line;
				if (lines.TryTake(out line))
				{
					given = true;
					if (!Command(line.Trim()))
						break;
				}
				else if (lines.IsCompleted && given)
					break;
			}
			// The application closes, as when the player leaves it.
			Player.Quit();
			return 0;
		}

		// Frames run at the pace of real time, as on a device, so replies from the servers arrive
		// within the game's own timeouts.
		static void Frame()
		{
			Player.Step();
			System.Threading.Thread.Sleep((int)(Player.frameTime * 1000));
		}

		static bool Command(string line)
		{
			if (line == "quit")
				return false;
			if (line == "screen")
			{
				// What a player looks at: the screen once its buttons have stopped changing.
				string shown = null;
				for (int i = 0, still = 0; i < TapWaitFrames && still < TapSettleFrames; i++)
				{
					Frame();
					string buttons = Buttons();
					still = buttons.Length > 0 && buttons == shown ? still + 1 : 0;
					shown = buttons;
				}
				Console.Write("screen: " + SceneManager.GetActiveScene().name + "\n" + shown + Labels());
			}
			else if (line.StartsWith("tap "))
				Tap(line.Substring("tap ".Length).Trim(), 0);
			else if (line.StartsWith("hold "))
				Tap(line.Substring("hold ".Length).Trim(), HoldFrames);
			else if (line.StartsWith("type "))
				Type(line.Substring("type ".Length));
			else if (line.Length > 0)
				Console.WriteLine("? " + line + " (tap PATH, hold PATH, type TEXT, screen, quit)");
			return true;
		}

		// What a touch raises on the object under it: select, press, release (after holdFrames), click.
		static void Tap(string path, int holdFrames)
		{
			GameObject target = null;
			for (int i = 0; i < TapWaitFrames && (target = Find(path)) == null; i++)
				Frame();
			for (int i = 0; target != null && i < TapSettleFrames; i++)
				Frame();
			if (target == null || !target.activeInHierarchy)
			{
				Console.WriteLine("tap " + path + ": not on the screen");
				return;
			}
			Console.WriteLine("tap " + PathOf(target.transform));
			UICamera.Notify(target, "OnSelect", true);
			UICamera.Notify(target, "OnPress", true);
			// A touch is pressed for at least a frame before it is lifted.
			for (int i = 0; i < Math.Max(1, holdFrames); i++)
				Frame();
			UICamera.Notify(target, "OnPress", false);
			UICamera.Notify(target, "OnClick", null);
			for (int i = 0; i < TapSettleFrames; i++)
				Frame();
		}

		// The keyboard: the text typed into the input that the last tap selected, then done.
		static void Type(string text)
		{
			UIInput input = UIInput.selection;
			if (input == null)
			{
				Console.WriteLine("type: no input selected");
				return;
			}
			input.value = text;
			UICamera.Notify(input.gameObject, "OnSelect", false);
			for (int i = 0; i < TapSettleFrames; i++)
				Frame();
		}

		static GameObject Find(string path)
		{
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			{
				string full = PathOf(t);
				if (t.gameObject.activeInHierarchy && (full == path || full.EndsWith("/" + path)))
					return t.gameObject;
			}
			return null;
		}

		// The display: the buttons that can be tapped and the texts shown.
		static string Buttons()
		{
			StringBuilder text = new StringBuilder();
			foreach (UIButton button in UnityEngine.Object.FindObjectsOfType<UIButton>())
				text.Append("  button " + PathOf(button.transform) + "\n");
			return text.ToString();
		}

		static string Labels()
		{
			StringBuilder text = new StringBuilder();
			foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
				if (!string.IsNullOrEmpty(label.text))
					text.Append("  label " + label.text.Replace("\n", " ") + "\n");
			return text.ToString();
		}

		static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}
	}
}
