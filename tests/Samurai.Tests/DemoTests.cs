using System.Collections;
using System.Collections.Generic;
using Galnovo.Demo.ImageProcessing;
using Samurai.App.Common;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The story demos as the game reaches them: the tutorial's quest starts its sequence, whose
	/// shipped story demo, 2D demo and movie play in turn before its field.
	/// </summary>
	public class DemoTests
	{
		static string Text(string parent, string name)
		{
			foreach (UILabel label in Object.FindObjectsOfType<UILabel>())
				if (label.name == name && label.transform.parent.name == parent)
					return label.text;
			return null;
		}

		static IEnumerator Drive(Wait<UIAtlas> wait)
		{
			while (wait.MoveNext())
				yield return wait.Current;
		}

		/// <summary>
		/// Two samurai thumbnails asked for before the first wait ends: the first wait gives No0001's
		/// atlas, not the second samurai's (whose atlas does not ship).
		/// </summary>
		[Fact]
		public void ThumbnailWaitGivesTheAtlasOfItsOwnSamurai()
		{
			if (!QuestGame.InOwnProcess(nameof(ThumbnailWaitGivesTheAtlasOfItsOwnSamurai)))
				return;
			using (new QuestGame())
			{
				GalnovoDemoImageProcessing images = new GalnovoDemoImageProcessing { PM = QuestGame.Params, Category = eItemCategory.Samurai, ID = 1 };
				Wait<UIAtlas> first = images.GetThumbnailAtlas();
				images.ID = 2;
				Wait<UIAtlas> second = images.GetThumbnailAtlas();
				QuestGame.Run(Drive(first));
				QuestGame.Run(Drive(second));
				Assert.Equal("samurai_0001_s", first.Result.name);
			}
		}

		/// <summary>
		/// The story demo plays its cuts in order to its end, the 2D demo reads its script's line,
		/// which its log shows until closed, and ends at a tap, and the movie hands on to the quest's
		/// field.
		/// </summary>
		[Fact]
		public void TutorialQuestPlaysItsStoryDemo2DDemoAndMovieBeforeItsField()
		{
			if (!QuestGame.InOwnProcess(nameof(TutorialQuestPlaysItsStoryDemo2DDemoAndMovieBeforeItsField)))
				return;
			List<string> scenes = new List<string>();
			System.Action<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> loaded = (scene, mode) => scenes.Add(scene.name);
			using (QuestGame game = new QuestGame())
			{
				UnityEngine.SceneManagement.SceneManager.sceneLoaded += loaded;
				QuestGame.Params.setQuestSequence(5, true);
				QuestGame.Params.changeQuestSequence();
				QuestGame.Until(() => game.Scene == "CommonDemoMain");
				List<string> cuts = new List<string>();
				QuestGame.Until(() =>
				{
					string caption = Text("UI", "Caption");
					if (caption != null && caption.StartsWith("Demo001") && (cuts.Count == 0 || cuts[cuts.Count - 1] != caption))
						cuts.Add(caption);
					return game.Scene == "CommonDemo2DMain";
				}, 30);
				Assert.Equal(new[] { "Demo001Cut1", "Demo001Cut2", "Demo001Cut3" }, cuts);

				QuestGame.Until(() => Text("Demo2DWindow", "Message") == "Demo2D0001");
				game.Tap("Demo2D/LogButton");
				QuestGame.Until(() => Text("Demo2DLogOne", "Message") == "Demo2D0001");
				game.Tap("Demo2DLog/CloseButton");
				QuestGame.Until(() => QuestGame.Find("Demo2DLog") == null);
				// A tap shows the whole line, the next one goes on past it.
				for (int taps = 0; taps < 3 && game.Scene == "CommonDemo2DMain"; taps++)
					game.Tap("Demo2DWindow/Back");
				QuestGame.Until(() => scenes.Contains("FieldWaveMain"));
				UnityEngine.SceneManagement.SceneManager.sceneLoaded -= loaded;
			}
			Assert.Equal(new[] { "CommonDemoMain", "CommonDemo2DMain", "CommonMovieMain", "FieldWaveMain" }, scenes.GetRange(0, 4));
		}
	}
}
