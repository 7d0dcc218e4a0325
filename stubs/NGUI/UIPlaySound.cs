// Replaces NGUI: UIPlaySound, which plays a clip on a UI event (nothing is played).
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public Object audioClip;
}
