/*
 * Holds the object last dropped onto this control; reading Target hands it over once and clears
 * it, so the next read returns null until another drop.
 */
using UnityEngine;

namespace Samurai.UI
{
	[AddComponentMenu("Samurai/UIControl/DragDrop")]
	public class cMbUIControlDragDrop : aMbUIControl
  {
    private GameObject m_Target;

    public GameObject Target
    {
      get
      {
        GameObject obj = m_Target;
        m_Target = null;
        return obj;
      }
    }

    void OnDrop( GameObject target )
    {
      m_Target = target;
    }
  }
}
