// The host's part of the boot scene: Unity would create its object with cMbSupervisor, run the frames,
// deliver the player's touches to NGUI's UICamera and draw the screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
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
		// Standard input: lines "tap PATH[#N]", "hold PATH[#N]", "type [TEXT]", "slide PATH VALUE", "screen", "quit".
		// Frames run until quit or the end of the input; an input that ends without a line runs FRAMES frames.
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
			else if (line == "type" || line.StartsWith("type "))
				Type(line.Substring("type".Length).TrimStart());
			else if (line.StartsWith("slide ") && line.LastIndexOf(' ') > "slide ".Length)
				Slide(line.Substring("slide ".Length, line.LastIndexOf(' ') - "slide ".Length).Trim(), line.Substring(line.LastIndexOf(' ') + 1));
			else if (line.Length > 0)
				Console.WriteLine("? " + line + " (tap PATH[#N], hold PATH[#N], type [TEXT], slide PATH VALUE, screen, quit)");
			return true;
		}

		// What a touch raises on the object under it: select, press, release (after holdFrames), click; the
		// engine's Input feels the finger for the frames it is pressed.
		static void Tap(string path, int holdFrames)
		{
			GameObject target = Await(path, "tap");
			if (target == null)
				return;
			Console.WriteLine("tap " + PathOf(target.transform) + (path.Contains("#") ? path.Substring(path.LastIndexOf('#')) : ""));
			UICamera.Notify(target, "OnSelect", true);
			UICamera.Notify(target, "OnPress", true);
			Player.touching = true;
			// A touch is pressed for at least a frame before it is lifted.
			for (int i = 0; i < Math.Max(1, holdFrames); i++)
				Frame();
			Player.touching = false;
			UICamera.Notify(target, "OnPress", false);
			UICamera.Notify(target, "OnClick", null);
			for (int i = 0; i < TapSettleFrames; i++)
				Frame();
		}

		// A drag of the slider of that path to VALUE (0 to 1): its value set, which raises its change.
		static void Slide(string path, string value)
		{
			GameObject target = Await(path, "slide");
			UISlider slider = target == null ? null : target.GetComponentInChildren<UISlider>();
			if (slider == null)
			{
				if (target != null)
					Console.WriteLine("slide " + path + ": no slider");
				return;
			}
			Console.WriteLine("slide " + PathOf(slider.transform) + " " + value);
			slider.value = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
			for (int i = 0; i < TapSettleFrames; i++)
				Frame();
		}

		// Waits (a bounded time) until the object of PATH[#N] is on the screen and stays there once the screen has settled.
		static GameObject Await(string path, string command)
		{
			GameObject target = null;
			for (int i = 0; i < TapWaitFrames && (target == null || !target.activeInHierarchy); i++)
			{
				for (; i < TapWaitFrames && (target = Find(path)) == null; i++)
					Frame();
				// A view shown for a moment while it loads is hidden again: look again once the screen has settled.
				for (int j = 0; target != null && j < TapSettleFrames; j++)
					Frame();
			}
			if (target == null || !target.activeInHierarchy)
			{
				Console.WriteLine(command + " " + path + ": not on the screen");
				return null;
			}
			return target;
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

		// PATH, or PATH#N: the Nth active object whose path ends with PATH, in the order that the screen lists them.
		static GameObject Find(string path)
		{
			int n = 1, mark = path.LastIndexOf('#');
			if (mark > 0 && int.TryParse(path.Substring(mark + 1), out n))
				path = path.Substring(0, mark);
			else
				n = 1;
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			{
				string full = PathOf(t);
				if (t.gameObject.activeInHierarchy && (full == path || full.EndsWith("/" + path)) && --n == 0)
					return t.gameObject;
			}
			return null;
		}

		// The display: the buttons that can be tapped (#N after a path that several share) and the texts shown.
		static string Buttons()
		{
			StringBuilder text = new StringBuilder();
			List<string> paths = new List<string>();
			foreach (UIButton button in UnityEngine.Object.FindObjectsOfType<UIButton>())
				paths.Add(PathOf(button.transform));
			Dictionary<string, int> seen = new Dictionary<string, int>();
			foreach (string path in paths)
			{
				seen[path] = seen.TryGetValue(path, out int n) ? n + 1 : 1;
				text.Append("  button " + path + (paths.FindAll(p => p == path).Count > 1 ? "#" + seen[path] : "") + "\n");
			}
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
