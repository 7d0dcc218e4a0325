using System.Collections.Generic;
using Samurai.UI;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The game's button over NGUI, in a shipped view, fed with the press and click messages that
	/// NGUI's event system sends; the home's settings and their dialogs from the start.
	/// </summary>
	public class UITests
	{
		/// <summary>
		/// The title's start button as the shipped title view holds it; each frame's state and tap
		/// are read as the title screen reads them in its Update.
		/// </summary>
		sealed class TitleButton
		{
			public readonly GameObject View = Object.Instantiate(Resources.Load<GameObject>("UI/Title/UIMain"));
			public readonly cMbUIControlButton Button;
			public readonly List<eBtnState> States = new List<eBtnState>();
			public readonly List<bool> Taps = new List<bool>();

			public TitleButton()
			{
				Button = View.transform.Find("StartButton").GetComponent<cMbUIControlButton>();
				Button.Mode = eBtnInputMode.Enable;
				UnityEngine.Player.Step();
			}

			/// <summary>
			/// A touch as NGUI's event system raises it (down, then up and click), held for some frames, and
			/// two frames after it; each frame is read as the title's Update reads the button.
			/// </summary>
			public void Touch(int heldFrames)
			{
				States.Clear();
				Taps.Clear();
				UICamera.Notify(Button.gameObject, "OnPress", true);
				Run(heldFrames);
				UICamera.Notify(Button.gameObject, "OnPress", false);
				UICamera.Notify(Button.gameObject, "OnClick", null);
				Run(2);
			}

			void Run(int frames)
			{
				for (int i = 0; i < frames; i++)
				{
					States.Add(Button.State);
					Taps.Add(Button.SafeCheckTap());
					UnityEngine.Player.Step();
				}
			}
		}

		/// <summary>
		/// A tap shows as Press in the next frame, as Release (a tap) in the frame after it is let go,
		/// and as nothing after that, nor as pressed. Held for half a second the press becomes a hold,
		/// and letting go then ends the hold and is no tap. A disabled button shows as disabled and a
		/// touch on it is no tap.
		/// </summary>
		[Fact]
		public void ButtonSeesATapOnceInTheFrameAfterItIsLetGoAndAHoldOrADisabledButtonAsNoTap()
		{
			TitleButton screen = new TitleButton();

			screen.Touch(1);
			Assert.Equal(new[] { eBtnState.Press, eBtnState.Release, eBtnState.None }, screen.States);
			Assert.Equal(new[] { false, true, false }, screen.Taps);
			Assert.False(screen.Button.Pressed);

			screen.Touch(20);
			Assert.Contains(eBtnState.HoldOn, screen.States);
			Assert.Equal(eBtnState.HoldRelease, screen.States[screen.States.Count - 2]);
			Assert.DoesNotContain(true, screen.Taps);
			Assert.False(screen.Button.Pressed);

			screen.Button.Mode = eBtnInputMode.Disable;
			screen.Touch(1);
			Assert.False(screen.Button.GetComponent<UIButton>().isEnabled);
			Assert.All(screen.States, s => Assert.Equal(eBtnState.None, s));
			Assert.DoesNotContain(true, screen.Taps);
			Assert.False(screen.Button.Pressed);

			Object.Destroy(screen.View);
			UnityEngine.Player.Step();
		}

		static string Between(string log, string from, string to)
		{
			int start = log.IndexOf('\n', log.IndexOf(from));
			return log.Substring(start, log.IndexOf(to, start) - start);
		}

		/// <summary>
		/// A volume slid in the home's settings shows its new value and is kept at the next run; the
		/// resolution switch asks in the Yes/No dialog and, refused, says so in the common dialog,
		/// each showing only its own buttons.
		/// </summary>
		[Fact]
		public void SettingsKeepASlidVolumeAndTheirDialogsShowOnlyTheirOwnButtons()
		{
			using (LocalGame game = new LocalGame())
			{
				string data = LocalGame.NewDataFolder();
				const string settings = "tap Btn_Option\ntap Button05\nscreen\n";
				string log = game.Start(data, LocalGame.NewPlayerToHome + settings + "slide SliderBGM 0.3\ntap ToggleResolution\nscreen\n"
					+ "tap NoButton\nscreen\ntap AgreeButton\ntap UISettings/CloseButton\nquit\n");
				string yesNo = Between(log, "tap Generic Root/UISettings/mbSettings/ToggleResolution", "\ntap ");
				Assert.Contains("button Generic Root/YesNoDialog/Window/BottomParts/YesNo/NoButton\n", yesNo);
				Assert.DoesNotContain("/BottomParts/Agree/", yesNo);
				string common = Between(log, "tap Generic Root/YesNoDialog/Window/BottomParts/YesNo/NoButton", "\ntap ");
				Assert.Contains("button Generic Root/CommonDialog/Window/BottomParts/Agree/AgreeButton\n", common);
				Assert.DoesNotContain("/BottomParts/YesNo/", common);
				log = game.Start(data, "tap StartButton\nscreen\ntap ButtonRoot/Button\nscreen\nscreen\n" + settings + "quit\n");
				Assert.Contains("  label 3\n  label 10\n  label 10\n", log);
			}
		}
	}
}
