// Replaces NGUI: UIRoot, the top of a UI hierarchy and the height of its virtual screen.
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
}
