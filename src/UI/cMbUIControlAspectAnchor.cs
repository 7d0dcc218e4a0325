/*
 * Places the object by linear interpolation between m_pos_4_3 and m_pos_16_9, based on the screen
 * aspect clamped to the 4:3–16:9 range. This runs in Awake, in the editor as well, and every frame
 * while m_AlwaysUpdate is set.
 */
using UnityEngine;

namespace Samurai.UI
{
	[AddComponentMenu("Samurai/UIControl/AspectAnchor")]
  [ExecuteInEditMode]	
	public class cMbUIControlAspectAnchor : aMbUIControl 
  {
    private const float ASPECT_MIN = 4.0f / 3.0f;
    private const float ASPECT_MAX = 16.0f / 9.0f;

    public bool m_AlwaysUpdate = false;
    public UnityEngine.Vector2 m_pos_16_9 = UnityEngine.Vector2.zero;
    public UnityEngine.Vector2 m_pos_4_3 = UnityEngine.Vector2.zero;

    public override void Awake()
    {
      base.Awake();
      setPosition();
    }

    public void Update()
    {
      if( m_AlwaysUpdate )
      {
        setPosition();
      }
    }

    private void setPosition()
    {
      // Example: 1920x1080 clamps to 16/9, giving rate ≈0.444 and m_pos_16_9. 1024x768 gives rate
      // 0 and m_pos_4_3. Wider screens stay at m_pos_16_9.
      float rate = UnityEngine.Mathf.Clamp((float)UnityEngine.Screen.width / UnityEngine.Screen.height, ASPECT_MIN, ASPECT_MAX) - ASPECT_MIN;
      Vector2 diff = (m_pos_16_9 - m_pos_4_3) / (16.0f / 9.0f - 4.0f / 3.0f);
      Vector2 target = diff * rate + m_pos_4_3;
      this.transform.localPosition = target;
    }
  }
}
