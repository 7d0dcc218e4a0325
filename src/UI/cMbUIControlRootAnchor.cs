/*
 * Registers this GameObject in Awake, also in the editor, as the anchor root for the layer
 * matching its own layer index. In play mode the component then removes itself in Start, leaving
 * only that registration.
 */
using UnityEngine;

namespace Samurai.UI
{
	[AddComponentMenu("Samurai/UIControl/RootAnchor")]
  [ExecuteInEditMode]	
	public class cMbUIControlRootAnchor : aMbUIControl 
  {
    public override void Awake()
    {
      base.Awake();
      
      cUtility.SetAnchorRoot(
        (eLayer)gameObject.layer,
        gameObject);
    }

    public void Start()
    {
      if (Application.isPlaying)
      {
        Destroy(this);
      }
    }
  }
}
