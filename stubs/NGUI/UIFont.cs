// Replaces NGUI: UIFont, a bitmap font asset (nothing is printed, so it holds nothing).
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
