/*
 * Mirrors the value of the UIToggle on the same object into isOn by adding OnToggleChange to its
 * onChange list in Awake. isOn starts false, and setting it does not change the UIToggle.
 */
using UnityEngine;

namespace Samurai.UI
{
	[AddComponentMenu("Samurai/UIControl/Toggle")]
	public class cMbUIControlToggle : aMbUIControl
  {
    UIToggle m_uitoggle;

    bool m_isOn;

    public bool isOn
    {
      get{ return m_isOn; }
      set{ m_isOn = value; }
    }

    public override void Awake()
    {
      m_isOn = false;

      m_uitoggle = GetComponent<UIToggle>();
      EventDelegate.Add(m_uitoggle.onChange, new EventDelegate(OnToggleChange));

      base.Awake();
    }

    public void OnToggleChange()
    {
      m_isOn = m_uitoggle.value;
    }
  }
}
