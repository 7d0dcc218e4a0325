// Stand-in for Unity's engine: Input (the host's one touch, no keys, no mouse buttons), Touch, TouchPhase, KeyCode, TouchScreenKeyboard.
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		Escape = 27,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		E = 101,
		F = 102,
		Q = 113,
		R = 114,
		W = 119
	}

	public struct Touch
	{
		public Vector2 position { get; set; }

		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		public static bool multiTouchEnabled { get; set; } = true;

		public static int touchCount
		{
			get { return Player.touching ? 1 : 0; }
		}

		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		// The host's finger, at the middle of the screen: Began in the first frame it is down, then Stationary.
		public static Touch GetTouch(int index)
		{
			return new Touch { position = new Vector2(Screen.width / 2, Screen.height / 2), phase = Time.frameCount > Player.s_touchFrame ? TouchPhase.Stationary : TouchPhase.Began };
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}

		public static bool GetMouseButton(int button)
		{
			return false;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return false;
		}
	}

	public class TouchScreenKeyboard
	{
	}

	public static partial class Player
	{
		internal static int s_touchFrame;
		static bool s_touching;

		// The host's touch screen: one finger down while true.
		public static bool touching
		{
			get { return s_touching; }
			set
			{
				if (value && !s_touching)
					s_touchFrame = Time.frameCount + 1;
				s_touching = value;
			}
		}
	}
}
