/*
 * While enabled, makes its game object NGUI's UICamera.fallThrough, the receiver for input that no
 * widget handled. Each click is forwarded to the root script's InputHandler. The other handlers
 * are empty.
 */
using UnityEngine;

public class SamuraiAndFreeGachaInputProcessing : Samurai.aMb
{
	[SerializeField]
	private Samurai.App.Demo.cMbDemoSceneSamuraiAndFreeGachaCutMain rootScript;

	void Start()
	{

	}

	void OnEnable() { UICamera.fallThrough = gameObject; }
	/// <summary>
	/// Disabling clears fallThrough to null, even if another object set it since.
	/// </summary>
	void OnDisable() { UICamera.fallThrough = null; }

	void OnHover(bool isOver)
	{
	}

	void OnPress(bool pressed)
	{
	}

	void OnClick()
	{
		rootScript.InputHandler();
	}

	void OnDoubleClick()
	{
	}

	void OnSelect(bool selected)
	{
	}

	void OnDrag(Vector2 delta)
	{
	}

	void OnDrop(GameObject go)
	{
	}

	void OnInput(string text)
	{
	}

	void OnSubmit()
	{
	}

	void OnScroll(float delta)
	{
	}
}
