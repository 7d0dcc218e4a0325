/*
 * Adds drag tracking to the button through NGUI drag messages. OnDragOver and OnDragOut record the
 * dragged object and whether it is over this control, and OnDragEnd clears both. After a drag-out,
 * DraggedObject stays set while DragIn is false.
 */
using UnityEngine;

namespace Samurai.UI
{
	[AddComponentMenu("Samurai/UIControl/ButtonDrag")]
	public class cMbUIControlButtonDrag : cMbUIControlButton
  {
    private GameObject m_DraggedObject;
    private bool m_DragIn = false;

    void OnDragOver(GameObject draggedObject)
    {
      m_DraggedObject = draggedObject;
      m_DragIn = true;
    }

    void OnDragOut(GameObject draggedObject)
    {
      m_DraggedObject = draggedObject;
      m_DragIn = false;
    }

    void OnDragEnd()
    {
      m_DraggedObject = null;
      m_DragIn = false;
    }

    public bool DragIn
    {
      get{ return m_DragIn; }
    }

    public GameObject DraggedObject
    {
      get{ return m_DraggedObject; }
    }
  }
}
