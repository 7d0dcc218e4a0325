/*
 * Sends clicks that no UI widget handles to a root object: while enabled it is the UICamera
 * fall-through target, and each click sends "InputHandler" to root.
 */
using UnityEngine;

/// <summary>
/// 入力処理
/// </summary>
public class GalnovoDemoInputProcessing : Samurai.aMb
{
	
	[SerializeField] private GameObject root;

	void Start()
	{
	}

	void OnEnable ()
	{
		//UIの入力を拡張
		UICamera.fallThrough = this.gameObject;
	}

	void OnDisable ()
	{
		//UIの入力を拡張
		UICamera.fallThrough = null;
	}
	void OnHover (bool isOver)
	{

	}

	void OnPress (bool pressed)
	{
	}
	
	void OnClick ()
	{
		root.SendMessage("InputHandler");
	}
	
	void OnDoubleClick ()
	{
	}
	
	void OnSelect (bool selected)
	{
	}
	
	void OnDrag (Vector2 delta)
	{
	}
	
	void OnDrop (GameObject go)
	{
	}
	
	void OnInput (string text)
	{
	}
	
	void OnSubmit ()
	{
	}
	
	void OnScroll(float delta)
	{
	}
}
