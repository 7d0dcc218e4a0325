// Replaces NGUI: UIButtonScale, which scales a button while it is hovered or pressed (there is no
// input, so it never scales anything).
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
