/*
 * Orders UICameras ascending by cLayer.CAMERA_DEPTH of each camera object's layer through the
 * non-generic IComparer; arguments that are not UICamera throw on the cast.
 */
using System.Collections;

namespace Samurai
{
    public class cUICameraReverserClass : IComparer
    {
        int IComparer.Compare( object x, object y )
        {
            UICamera xUICamera   = (UICamera)x;
            UICamera yUICamera   = (UICamera)y;
            int      xCameraDepth = (int)cLayer.CAMERA_DEPTH[ xUICamera.gameObject.layer ];
            int      yCameraDepth = (int)cLayer.CAMERA_DEPTH[ yUICamera.gameObject.layer ];
            return xCameraDepth - yCameraDepth;
        }
    }
}
