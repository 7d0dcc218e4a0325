using System.Collections.Generic;
using Samurai.UI;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The game's button over NGUI, in a shipped view, fed with the press and click messages that
	/// NGUI's event system sends.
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

			public TitleButton(eBtnInputMode mode)
			{
				Button = View.transform.Find("StartButton").GetComponent<cMbUIControlButton>();
				Button.Mode = mode;
				UnityEngine.Player.Step();
			}

			/// <summary>Runs frames, each read as its Update sees the button.</summary>
			public void Run(int frames)
			{
				for (int i = 0; i < frames; i++)
				{
					States.Add(Button.State);
					Taps.Add(Button.SafeCheckTap());
					UnityEngine.Player.Step();
				}
			}

			public void Destroy()
			{
				Object.Destroy(View);
				UnityEngine.Player.Step();
			}
		}

		/// <summary>NGUI's event system raising a touch on the button: down, then up and click.</summary>
		static void Touch(GameObject go, bool down)
		{
			UICamera.Notify(go, "OnPress", down);
			if (!down)
				UICamera.Notify(go, "OnClick", null);
		}

		/// <summary>
		/// A tap shows as Press in the next frame, as Release (a tap) in the frame after it is let
		/// go, and as nothing after that, nor as pressed.
		/// </summary>
		[Fact]
		public void TapIsSeenOnceByTheScreenInTheFrameAfterItIsLetGo()
		{
			TitleButton screen = new TitleButton(eBtnInputMode.Enable);
			GameObject go = screen.Button.gameObject;

			Touch(go, true);
			screen.Run(1);
			Touch(go, false);
			screen.Run(2);

			Assert.Equal(new[] { eBtnState.Press, eBtnState.Release, eBtnState.None }, screen.States);
			Assert.Equal(new[] { false, true, false }, screen.Taps);
			Assert.False(screen.Button.Pressed);
			screen.Destroy();
		}

		/// <summary>A disabled button shows as disabled and a touch on it is no tap.</summary>
		[Fact]
		public void DisabledButtonRefusesTheTap()
		{
			TitleButton screen = new TitleButton(eBtnInputMode.Disable);
			GameObject go = screen.Button.gameObject;

			Touch(go, true);
			screen.Run(1);
			Touch(go, false);
			screen.Run(2);

			Assert.False(go.GetComponent<UIButton>().isEnabled);
			Assert.All(screen.States, s => Assert.Equal(eBtnState.None, s));
			Assert.DoesNotContain(true, screen.Taps);
			Assert.False(screen.Button.Pressed);
			screen.Destroy();
		}

		/// <summary>
		/// Held for half a second the press becomes a hold; letting go then ends the hold and is
		/// no tap.
		/// </summary>
		[Fact]
		public void LongPressIsAHoldAndNotATap()
		{
			TitleButton screen = new TitleButton(eBtnInputMode.Enable);
			GameObject go = screen.Button.gameObject;

			Touch(go, true);
			screen.Run(20);
			Touch(go, false);
			screen.Run(2);

			Assert.Contains(eBtnState.HoldOn, screen.States);
			Assert.Equal(eBtnState.HoldRelease, screen.States[screen.States.Count - 2]);
			Assert.DoesNotContain(true, screen.Taps);
			Assert.False(screen.Button.Pressed);
			screen.Destroy();
		}
	}
}
