/*
 * In Awake, sets the UIRoot on the same object to constrained scaling and picks its manual height
 * from a 640 by 1136 reference, swapped to 1136 by 640 unless the manager reports portrait.
 * Screens narrower than the reference get a taller virtual height so the full reference width
 * still fits, while wider screens keep the reference height. Nothing happens when no manager is
 * found.
 */
using UnityEngine;

namespace Samurai
{
    [AddComponentMenu("Samurai/Common/Adjust Vertical Aspect")]
    public class cMbAdjustVerticalAspect : aMb
    {
        private void AdjustVerticalAspect( UIRoot uiRoot )
        {
            aMbManager manager = cUtility.GetManager();
            if ( manager == null )
            {
                return;
            }
            if ( manager.DisplayMode == eDisplayMode.Portrait )
            {
                uiRoot.scalingStyle = global::UIRoot.Scaling.Constrained;
    
                float orgWidth  = 640.0f;
                float orgHeight = 1136.0f;
                
                float orgAspectRatio    = (float)orgWidth/(float)orgHeight;
                float aspectRatio       = (float)Screen.width/(float)Screen.height;
                // Portrait example: 1080 by 2400 has aspect 0.45, below 0.563, so the height
                // becomes floor(2400 * 640 / 1080) = 1422, while 768 by 1024 keeps 1136.
                if ( orgAspectRatio > aspectRatio )
                {
                    uiRoot.manualHeight = (int)Mathf.FloorToInt( Screen.height * orgWidth / Screen.width );
                }
                else
                {
                    uiRoot.manualHeight = (int)Mathf.FloorToInt( orgHeight );
                }
            }
            else
            {
                uiRoot.scalingStyle = global::UIRoot.Scaling.Constrained;
    
                float orgWidth  = 1136.0f;
                float orgHeight = 640.0f;
                
                float orgAspectRatio    = (float)orgWidth/(float)orgHeight;
                float aspectRatio       = (float)Screen.width/(float)Screen.height;
                if ( orgAspectRatio > aspectRatio )
                {
                    uiRoot.manualHeight = (int)Mathf.FloorToInt( Screen.height * orgWidth / Screen.width );
                }
                else
                {
                    uiRoot.manualHeight = (int)Mathf.FloorToInt( orgHeight );
                }
            }
        }

        public override void Awake()
        {
            AdjustVerticalAspect( GetComponent<UIRoot>() );
        }

        public void Update()
        {
        }
    }
}
