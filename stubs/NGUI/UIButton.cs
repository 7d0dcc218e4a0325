// Replaces NGUI: UIButton, which runs its onClick list when clicked and shows its state (normal,
// pressed, disabled) by the colour and normal sprite of its target widget; there is no hovering.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	enum State
	{
		Normal,
		Pressed,
		Disabled,
	}

	public static UIButton current;

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.gray;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] string mNormalSprite = "";

	bool mInitDone = false;
	UIWidget mWidget;
	UISprite mSprite;
	Color mStartingColor = Color.white;
	Color mDefaultColor = Color.white;
	State mState = State.Normal;

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		mSprite = tweenTarget.GetComponent<UISprite>();
		if (mWidget != null) mStartingColor = mDefaultColor = mWidget.color;
		if (mSprite != null && string.IsNullOrEmpty(mNormalSprite)) mNormalSprite = mSprite.spriteName;
	}

	protected void Awake()
	{
		Init();
	}

	/// <summary>Enabled while the component is and, when there is a collider, while the collider is.</summary>
	public bool isEnabled
	{
		get
		{
			// NGUI's UIButton also checks a Collider2D and counts a button with no collider as
			// disabled; this stub counts it enabled.
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled);
		}
	}

	public Color defaultColor
	{
		get
		{
			Init();
			return mDefaultColor;
		}
		set
		{
			Init();
			mDefaultColor = value;
			SetState(mState);
		}
	}

	public string normalSprite
	{
		get
		{
			Init();
			return mNormalSprite;
		}
		set
		{
			Init();
			mNormalSprite = value;
			SetState(mState);
		}
	}

	public void ResetDefaultColor()
	{
		defaultColor = mStartingColor;
	}

	void SetState(State state)
	{
		Init();
		mState = state;
		if (mWidget != null)
		{
			// Colour changes at once and every state shows the normal sprite; NGUI tweens the
			// colour and uses per-state sprites.
			switch (state)
			{
				case State.Pressed: mWidget.color = pressed; break;
				case State.Disabled: mWidget.color = disabledColor; break;
				default: mWidget.color = mDefaultColor; break;
			}
		}
		if (mSprite != null && !string.IsNullOrEmpty(mNormalSprite)) mSprite.spriteName = mNormalSprite;
	}

	protected void OnPress(bool isPressed)
	{
		if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal);
	}

	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}
