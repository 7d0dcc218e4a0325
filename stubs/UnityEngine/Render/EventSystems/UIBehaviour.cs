// Stand-in for Unity's engine: UnityEngine.EventSystems.UIBehaviour, the base of the uGUI components.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}
}
