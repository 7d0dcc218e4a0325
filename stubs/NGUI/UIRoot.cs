// Replaces NGUI: UIRoot, the top of a UI hierarchy: it scales itself so that its virtual screen is
// activeHeight units high (2 / activeHeight, the height of an orthographic UI camera's view).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		Flexible,
		Constrained,
		ConstrainedOnMobiles,
	}

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualHeight = 720;

	/// <summary>UI units from the bottom to the top of the screen: the pixel height when flexible, else manualHeight.</summary>
	public int activeHeight
	{
		get { return (scalingStyle == Scaling.Flexible) ? Screen.height : manualHeight; }
	}

	protected void Start()
	{
		UpdateScale();
	}

	protected void Update()
	{
		UpdateScale();
	}

	void UpdateScale()
	{
		int h = activeHeight;
		if (h <= 0) return;
		float size = 2f / h;
		Vector3 ls = transform.localScale;
		if (ls.x != size || ls.y != size || ls.z != size) transform.localScale = new Vector3(size, size, size);
	}
}
