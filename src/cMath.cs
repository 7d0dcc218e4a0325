/*
 * Stateless numeric helpers: means of absolute vector components, screen pixel and point
 * conversion, expression evaluation through cEvaluateCaliculator, and quadratic easing curves.
 */
using UnityEngine;

namespace Samurai
{
    public static class cMath
    {
        public static float arithmeticMeanVector2( Vector2 v0 )
        {
            return ( Mathf.Abs(v0.x) + Mathf.Abs(v0.y) ) / 2.0f;
        }

        public static float arithmeticMeanVector3( Vector3 v0 )
        {
            return ( Mathf.Abs(v0.x) + Mathf.Abs(v0.y) + Mathf.Abs(v0.z) ) / 3.0f;
        }
        
        public static float pixelToPoint( float pixel )
        {
            // Points are 1/72 inch, so at 144 dpi the factor is 2 and 100 pixels become 50 points.
            return pixel / (Screen.dpi/72);
        }

        public static float pointToPixel( float point )
        {
            return point * (Screen.dpi/72);
        }

        public static decimal Evaluate( string expression )
        {
            cEvaluateCaliculator compiler = new cEvaluateCaliculator();
            return compiler.Evaluate( expression, null );
        }

        public static int EvaluateInteger( string expression )
        {
            cEvaluateCaliculator compiler = new cEvaluateCaliculator();
            return compiler.EvaluateInteger( expression, null );
        }
        
        /// <summary>
        /// t is the elapsed time, b the start value, c the total change and d the duration; with b
        /// 0, c 10, d 2 and t 1 this returns 2.5.
        /// </summary>
        public static float EaseIn( float t, float b, float c, float d )
        {
            t /= d;
            return c*t*t + b;
        }
        
        public static float EaseOut( float t, float b, float c, float d )
        {
            t /= d;
            // The same inputs give 7.5 here, so the value starts fast and finishes slowly.
            return -c * t * (t-2) + b;
        }
        
        public static float EaseInOut( float t,float b , float c, float d )
        {
            // t is now counted in half-durations; below 1 the curve is the ease-in half reaching b
            // + c/2, and the rest eases out to b + c.
            t /= d/2;
            if( t < 1 )
            {
                return c/2*t*t + b;
            }
            t--;
            return -c/2 * (t*(t-2) - 1) + b;
        }
    }
}
