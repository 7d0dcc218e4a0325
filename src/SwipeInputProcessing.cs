using System.Collections.Generic;
using UnityEngine;
using Samurai;

/// <summary>
/// Detects one swipe in a set direction and forwards it to root as an "InputHandler" message.
/// </summary>
public class SwipeInputProcessing : aMb {

	public GameObject root;

	private bool isPress;

	/// <summary>
	/// A swipe counts only if released before this many seconds have passed since the press.
	/// </summary>
	public float resetTimeSec;
	private float timer;

	public float judgeDestance;
	private List<float> MovingDistanceXY = new List<float>() { 0, 0 };
	public enum TYPE
	{
		LeftToRight = 0,
		BottomToTop = 1
	}
	public SwipeInputProcessing.TYPE SwipeDirection;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// The timer counts down only while pressed and is refilled on every frame without a press.
		if (isPress)
		{
			if (timer > 0)
			{
				timer -= Samurai.Time.deltaTime;
			}
			else if (timer < 0)
			{
				timer = 0;
			}
		}
		else
		{
			timer = resetTimeSec;
		}

	}

	/// <summary>
	/// 入力の判定開始
	/// </summary>
	void JudgeStart(List<float> movingDistanceXY)
	{
		// Only the delta on the configured axis is tested; movement on the other axis is ignored.
		switch (SwipeDirection)
		{
			case SwipeInputProcessing.TYPE.LeftToRight:
				if (movingDistanceXY[0] >= judgeDestance)
				{
					InputHandler();
				}
				break;
			case SwipeInputProcessing.TYPE.BottomToTop:
				if (movingDistanceXY[1] >= judgeDestance)
				{
					InputHandler();
				}
				break;
		}
	}

	/// <summary>
	/// 有効になった時呼ばれる
	/// </summary>
	private void OnEnable()
	{
		// Makes this object receive touches that hit no other NGUI widget.
		UICamera.fallThrough = this.gameObject;
	}
	/// <summary>
	/// 入力が開始された時呼ばれる
	/// </summary>
	void OnPress()
	{
		// OnPress is taken as a toggle, so the second call is treated as the release.
		if (isPress == false)
		{
			isPress = true;
			MovingDistanceXY[0] = 0;
			MovingDistanceXY[1] = 0;
		}
		else
		{
			isPress = false;
			if (timer > 0)
			{
				JudgeStart(MovingDistanceXY);
			}
		}
	}
	/// <summary>
	/// タッチ入力中呼ばれる
	/// </summary>
	void OnDrag(Vector2 delta)
	{
		if (isPress)
		{
			// Stores the sum of the drag deltas over the whole swipe.
			MovingDistanceXY[0] += delta.x;
			MovingDistanceXY[1] += delta.y;
		}
	}

	void InputHandler()
	{
		root.SendMessage("InputHandler");
	}
}
