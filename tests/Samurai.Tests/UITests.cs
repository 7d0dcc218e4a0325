using System.Collections.Generic;
using Samurai.UI;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The game's UI controls over NGUI: the button fed with the press and click messages that
	/// NGUI's event system sends, read from a screen's Update as the screens read it; and the
	/// show/hide animation playing its NGUI tweens over the frames.
	/// </summary>
	public class UITests
	{
		/// <summary>What a screen sees of its button in each frame's Update.</summary>
		sealed class Screen : MonoBehaviour
		{
			public cMbUIControlButton Button;
			public readonly List<eBtnState> States = new List<eBtnState>();
			public readonly List<bool> Taps = new List<bool>();

			void Update()
			{
				States.Add(Button.State);
				Taps.Add(Button.SafeCheckTap());
			}
		}

		static Screen ScreenWithButton(eBtnInputMode mode)
		{
			GameObject go = new GameObject("Button");
			go.AddComponent<BoxCollider>();
			go.AddComponent<UIButton>();
			cMbUIControlButton button = go.AddComponent<cMbUIControlButton>();
			button.Mode = mode;
			Screen screen = new GameObject("Screen").AddComponent<Screen>();
			screen.Button = button;
			UnityEngine.Player.Step();
			screen.States.Clear();
			screen.Taps.Clear();
			return screen;
		}

		/// <summary>NGUI's event system raising a touch on the button: down, then up and click.</summary>
		static void Touch(GameObject go, bool down)
		{
			UICamera.Notify(go, "OnPress", down);
			if (!down)
				UICamera.Notify(go, "OnClick", null);
		}

		static void Destroy(Screen screen)
		{
			Object.Destroy(screen.Button.gameObject);
			Object.Destroy(screen.gameObject);
			UnityEngine.Player.Step();
		}

		/// <summary>
		/// A tap shows as Press in the next frame, as Release (a tap) in the frame after it is let
		/// go, and as nothing after that; the button stays marked as pressed.
		/// </summary>
		[Fact]
		public void TapIsSeenOnceByTheScreenInTheFrameAfterItIsLetGo()
		{
			Screen screen = ScreenWithButton(eBtnInputMode.Enable);
			GameObject go = screen.Button.gameObject;

			Touch(go, true);
			UnityEngine.Player.Step();
			Touch(go, false);
			UnityEngine.Player.Run(2);

			Assert.Equal(new[] { eBtnState.Press, eBtnState.Release, eBtnState.None }, screen.States);
			Assert.Equal(new[] { false, true, false }, screen.Taps);
			Assert.True(screen.Button.Pressed);
			Destroy(screen);
		}

		/// <summary>A disabled button shows as disabled and a touch on it is no tap.</summary>
		[Fact]
		public void DisabledButtonRefusesTheTap()
		{
			Screen screen = ScreenWithButton(eBtnInputMode.Disable);
			GameObject go = screen.Button.gameObject;

			Touch(go, true);
			UnityEngine.Player.Step();
			Touch(go, false);
			UnityEngine.Player.Run(2);

			Assert.False(go.GetComponent<UIButton>().isEnabled);
			Assert.All(screen.States, s => Assert.Equal(eBtnState.None, s));
			Assert.DoesNotContain(true, screen.Taps);
			Assert.False(screen.Button.Pressed);
			Destroy(screen);
		}

		/// <summary>
		/// Held for half a second the press becomes a hold; letting go then ends the hold and is
		/// no tap.
		/// </summary>
		[Fact]
		public void LongPressIsAHoldAndNotATap()
		{
			Screen screen = ScreenWithButton(eBtnInputMode.Enable);
			GameObject go = screen.Button.gameObject;

			Touch(go, true);
			UnityEngine.Player.Run(20);
			Touch(go, false);
			UnityEngine.Player.Run(2);

			Assert.Contains(eBtnState.HoldOn, screen.States);
			Assert.Equal(eBtnState.HoldRelease, screen.States[screen.States.Count - 2]);
			Assert.DoesNotContain(true, screen.Taps);
			Assert.False(screen.Button.Pressed);
			Destroy(screen);
		}

		/// <summary>
		/// Shown, the panel fades in over its show tween (half a second) and reports playing until
		/// that tween ends; hidden, it plays its hide tween (a quarter second) the same way.
		/// </summary>
		[Fact]
		public void InOutAnimationPlaysUntilItsTweensEnd()
		{
			GameObject panel = new GameObject("Panel");
			UISprite sprite = panel.AddComponent<UISprite>();
			sprite.alpha = 0f;
			TweenAlpha fadeIn = panel.AddComponent<TweenAlpha>();
			fadeIn.from = 0f; fadeIn.to = 1f; fadeIn.duration = 0.5f; fadeIn.tweenGroup = 0; fadeIn.enabled = false;
			TweenAlpha fadeOut = panel.AddComponent<TweenAlpha>();
			fadeOut.from = 1f; fadeOut.to = 0f; fadeOut.duration = 0.25f; fadeOut.tweenGroup = 1; fadeOut.enabled = false;
			cMbUIInOutAnimationTween anim = panel.AddComponent<cMbUIInOutAnimationTween>();
			UnityEngine.Player.Step();

			anim.Show();
			int showFrames = FramesWhilePlaying(anim);
			Assert.Equal(1f, sprite.alpha);
			Assert.True(anim.IsShow);

			anim.Hide();
			int hideFrames = FramesWhilePlaying(anim);
			Assert.Equal(0f, sprite.alpha);
			Assert.False(anim.IsShow);

			Assert.InRange(showFrames * UnityEngine.Player.frameTime, 0.45f, 0.6f);
			Assert.InRange(hideFrames * UnityEngine.Player.frameTime, 0.2f, 0.35f);
			Object.Destroy(panel);
			UnityEngine.Player.Step();
		}

		static int FramesWhilePlaying(aMbUIInOutAnimation anim)
		{
			int frames = 0;
			while (anim.IsPlaying && frames < 100)
			{
				UnityEngine.Player.Step();
				frames++;
			}
			Assert.False(anim.IsPlaying);
			return frames;
		}
	}
}
