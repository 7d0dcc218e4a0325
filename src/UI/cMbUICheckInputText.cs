/*
 * Cuts the attached UIInput's text short at the first surrogate code unit when CheckText is
 * called. Start must already have cached the UIInput.
 */
using UnityEngine;

namespace Samurai.UI
{
	[AddComponentMenu("Samurai/UI/CheckInputText")]
  public class cMbUICheckInputText : aMb
  {
    private UIInput m_Input;
    public void Start()
    {
      m_Input = gameObject.GetComponent<UIInput>();
    }

    public void CheckText()
    {
      string s = m_Input.value;

      if( string.Empty == s )
      {
        return;
      }

      for (int i = 0; i < s.Length; )
      {
        if (char.IsSurrogate(s, i))
        {
          // Remove with one argument drops everything from i onward, so the loop ends at once:
          // "ab😀c" becomes "ab".
          s = s.Remove(i);
        }
        else
        {
          ++i;
        }
      }

      m_Input.value = s;
    }
	}
}
