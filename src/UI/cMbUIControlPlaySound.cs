/*
 * On Awake, also in the editor, clears the clip of any UIPlaySound on the same object, so that
 * component plays nothing; m_SE is only stored here.
 */
using UnityEngine;

namespace Samurai.UI
{
  [AddComponentMenu("Samurai/UIControl/Sound")]
  [ExecuteInEditMode]
  public class cMbUIControlPlaySound : aMbUIControl
  {
    public ePermanentlySE m_SE;

    public override void Awake()
    {
      UIPlaySound us = GetComponent<UIPlaySound>();
      if (us != null)
      {
        us.audioClip = null;
      }
    }
  }
}
