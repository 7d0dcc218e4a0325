// Stand-in for the PlayMaker plug-in: its FSM component, which the callers only name (no member is used).
using UnityEngine;

public class MyPlayMakerFSM : MonoBehaviour
{
}
