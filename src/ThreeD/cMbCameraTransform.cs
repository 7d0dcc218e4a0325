/*
 * Moves the Camera on the same GameObject along a scripted path each time update() is called. The
 * path is a zoom along the camera's back axis, a zoom away from a point, or a yaw orbit around a
 * pivot computed on the first frame. One of the Setup methods chooses the mode, speed curve and
 * duration and arms the run. The following update() records the starting pose and then advances
 * the camera. When time runs out or requestStop is called, an optional callback receives the start
 * and current poses. If the callback returns true, the final pose is held every frame in the
 * RunningEnd state. Otherwise the run stops.
 */
using System;
using UnityEngine;

namespace Samurai.ThreeD
{
    public class cMbCameraTransform : MonoBehaviour
    {
        /// <summary>
        /// Stop means idle. Running moves the camera each update. RunningEnd pins the camera to its
        /// last recorded pose.
        /// </summary>
        public enum eState
        {
            Stop,
            Running,
            RunningEnd,
        }

        eCameraTransform m_mode;

        Camera m_cam;
        float m_time;
        float m_timeMax;
        float m_speed;
        AnimationCurve m_accel;

        Vector3 m_position;
        float m_value;

        Vector3 m_targetDirection;
        Vector3 m_targetPosition;

        Func<Vector3, Quaternion, Vector3, Quaternion, bool> m_callback;

        /// <summary>
        /// Set by each Setup so that the first update captures the starting pose and direction
        /// before any movement.
        /// </summary>
        bool m_firstStrike;

        Vector3 m_startCameraPosition;
        Quaternion m_startCameraRotation;

        Vector3 m_lastCameraPosition;
        Quaternion m_lastCameraRotation;


        public eState state{ get{ return m_state; } }

        /// <summary>
        /// RunningEnd also counts as running. IsPlaying, by contrast, turns false as soon as Stop()
        /// clears the mode, even while the final pose is being held.
        /// </summary>
        public bool isRunning{ get { return (m_state == eState.Stop) ? false : true; } }

        public bool isCameraChangeStop { get; set; }

        public void Stop()
        {
            m_state = eState.Stop;
            m_mode = eCameraTransform.None;
        }
        private bool m_StopRequest;
        private eState m_state;

        public void requestStop()
        {
            m_StopRequest = true;
        }

        /// <summary>
        /// A time of zero is logged but still accepted; the curve is then evaluated at its end and
        /// the run stops on the first frame.
        /// </summary>
        public void SetupZoom( float speed, AnimationCurve accel, float time, Func<Vector3, Quaternion, Vector3, Quaternion, bool> callback = null )
        {
            Start();

            m_mode = eCameraTransform.Zoom;
            m_speed = speed;
            m_accel = accel;
            m_timeMax = time;
            m_time = 0;
            m_callback = callback;

            if (m_timeMax == 0)
            {
                Debug.LogException(
                    new System.DivideByZeroException("time is Zero.")
                );
            }

            m_firstStrike = true;

            m_state = eState.Running;
            m_StopRequest = false;
        }

        /// <summary>
        /// Works like SetupZoom, but the zoom moves along the line from targetPosition to the
        /// camera.
        /// </summary>
        public void SetupZoomForTarget( float speed, AnimationCurve accel, float time, Vector3 targetPosition, Func<Vector3, Quaternion, Vector3, Quaternion, bool> callback = null )
        {
            Start();
            
            m_mode = eCameraTransform.ZoomForTarget;
            m_speed = speed;
            m_accel = accel;
            m_timeMax = time;
            m_time = 0;
            m_targetPosition = targetPosition;
            m_callback = callback;
            if (m_timeMax == 0)
            {
                Debug.LogException(
                    new System.DivideByZeroException("time is Zero.")
                );

            }

            m_firstStrike = true;

            m_state = eState.Running;
            m_StopRequest = false;
        }

        /// <summary>
        /// Works like SetupZoom, but orbits the camera. targetPosition is replaced on the first
        /// update by a pivot derived from it.
        /// </summary>
        public void SetupRotate( float speed, AnimationCurve accel, float time, Vector3 targetPosition, Func<Vector3, Quaternion, Vector3, Quaternion, bool> callback = null )
        {
            Start();

            m_mode = eCameraTransform.Rotate;
            m_speed = speed;
            m_accel = accel;
            m_timeMax = time;
            m_time = 0;
            m_targetPosition = targetPosition;
            m_callback = callback;

            if (m_timeMax == 0)
            {
                Debug.LogException(
                    new System.DivideByZeroException("time is Zero.")
                );
            }

            m_firstStrike = true;

            m_state = eState.Running;
            m_StopRequest = false;
        }

        /// <summary>
        /// Also called as a plain method by every Setup. A Camera must be on this GameObject. The
        /// default direction is the camera's world backward axis.
        /// </summary>
        void Start()
        {
            m_cam = gameObject.GetComponent<Camera>();
            m_targetDirection = m_cam.transform.rotation * Vector3.back;
        }

        /// <summary>
        /// Returns false when there is no callback. Otherwise the callback's answer decides whether
        /// the final pose is held.
        /// </summary>
        private bool callCallback()
        {
            return (
                ( m_callback != null )&&
                ( m_callback( m_startCameraPosition, m_startCameraRotation, m_cam.transform.position, m_cam.transform.rotation ) )
            );
        }

        /// <summary>
        /// Returns the elapsed fraction of the duration used as curve input. A zero duration maps
        /// to 1, the curve's end.
        /// </summary>
        private float curveRate()
        {
            return ( m_timeMax == 0 ) ? 1f : m_time / m_timeMax;
        }

        /// <summary>
        /// This is not a Unity message because of its lowercase name, so another script must call
        /// it once per frame.
        /// </summary>
        public void update()
        {
            // Total time process end.
            switch( m_state ) 
            {
            case eState.Stop:
                return;
            // While holding, this overwrites any other movement of the camera with the last
            // recorded pose.
            case eState.RunningEnd:
                m_cam.transform.position = m_lastCameraPosition;
                m_cam.transform.rotation = m_lastCameraRotation;
                return;
            }
            
            switch(m_mode)
            {
            case eCameraTransform.Zoom:   
                if( m_firstStrike )
                {
                    m_position = Vector3.zero;
                    m_firstStrike = false;
                    m_startCameraPosition = m_cam.transform.position;
                    m_startCameraRotation = m_cam.transform.rotation;
                }

                // 初期化
                Start();

                // 移動量を求める。
                if( m_timeMax >= 0 )
                {
                    // Stop() only flags the end; the step below still runs once at the capped
                    // time. With a negative duration this check is skipped, and the run ends only
                    // through requestStop.
                    if( m_time >= m_timeMax )
                    {
                        m_time = m_timeMax;
                        Stop();
                    }
                }

                var speed = m_speed * m_accel.Evaluate( curveRate() );

                // The offset builds up and is added to the position each frame, so the camera
                // accelerates. For example, with a constant step of 1, it moves 1, 2, then 3
                // units, 6 in total after three frames. A positive speed moves the camera
                // backward.
                m_position += ( m_targetDirection * speed );
                m_cam.transform.position += m_position;
                
                m_time += Time.deltaTime;

                // With no callback, callCallback answers false, so the run stops at the end of
                // time or on a stop request.
                if( ( !isRunning )||( m_StopRequest ) ) 
                {
                    m_state = callCallback()?
                        eState.RunningEnd:
                        eState.Stop;
                }

                break;
            case eCameraTransform.ZoomForTarget:
                if( m_firstStrike )
                {
                    Start();

                    m_position = Vector3.zero;

                    m_firstStrike = false;

                    // Computed once, from the target toward the camera, so a positive speed moves
                    // the camera away from the target along that fixed line.
                    m_targetDirection = ( m_cam.transform.position - m_targetPosition ).normalized;
                    m_startCameraPosition = m_cam.transform.position;
                    m_startCameraRotation = m_cam.transform.rotation;
                }

                // 移動量を求める。
                if( m_timeMax >= 0 )
                {
                    if( m_time >= m_timeMax )
                    {
                        m_time = m_timeMax;
                        Stop();
                    }
                }

                speed = m_speed * m_accel.Evaluate( curveRate() );

                m_position += ( m_targetDirection * speed );
                m_cam.transform.position += m_position;
                
                m_time += Time.deltaTime;

                if( ( !isRunning )||( m_StopRequest ) ) 
                {
                    m_state = callCallback()?
                        eState.RunningEnd:
                        eState.Stop;
                }
                break;
            case eCameraTransform.Rotate: 
                if( m_firstStrike )
                {
                    m_targetDirection = m_cam.transform.rotation * Vector3.back;

                    var targetPosition = m_targetPosition;

                    // The camera's distance from the world origin sets two points ahead of the
                    // camera along its view: far at that distance and near at twice it. The pivot
                    // is placed on the line through them, weighted by the two points' projections
                    // onto the back axis.
                    speed = Vector3.Distance( Vector3.zero, m_cam.transform.position );
                    var cameraFar = m_targetDirection * speed * -1f; // Spped 使用させてもらう
                    var cameraNear = m_targetDirection * speed * -1f * 2f;
                    var cameraSlope = cameraFar - cameraNear; // 傾き

                    var far1 = targetPosition - cameraFar;
                    var near1 = targetPosition - cameraNear;

                    var d1 = Vector3.Dot( far1, Vector3.back );
                    var d2 = Vector3.Dot( near1, Vector3.back );

                    m_targetPosition = cameraFar + cameraSlope * ( d1 / ( d1 + d2 ) );
                    // The start position is stored unchanged and rotated as a whole each frame, so
                    // m_value holds the total yaw, not a per-frame step.
                    m_position = m_cam.transform.position;
                    m_firstStrike = false;

                    m_value = 0;
                    m_startCameraPosition = m_cam.transform.position;
                    m_startCameraRotation = m_cam.transform.rotation;
                }

                // 移動量を求める。
                if( m_timeMax >= 0 )
                {
                    if( m_time >= m_timeMax )
                    {
                        m_time = m_timeMax;
                        Stop();
                    }
                }

                speed = m_speed * m_accel.Evaluate( curveRate() );

                // Each frame's speed adds degrees of yaw. For example, a steady 2 per frame for 45
                // frames gives a 90-degree orbit.
                m_value += speed;

                var pos = m_position - m_targetPosition;

                var rotate = Quaternion.Euler( 0,  m_value, 0 );

                var mat = Matrix4x4.TRS( Vector3.zero, rotate, Vector3.one );

                pos = mat.MultiplyVector( pos ); // Unity: mat * (Vector4)pos with w = 0
                // The offset from the pivot is rotated about world Y and added back, and the
                // camera is then turned to face the pivot.
                m_cam.transform.position = pos + m_targetPosition;
                m_cam.transform.LookAt(m_targetPosition);
                m_time += Time.deltaTime;

                if( ( !isRunning )||( m_StopRequest ) ) 
                {
                    m_state = callCallback()?
                        eState.RunningEnd:
                        eState.Stop;
                }
                break;

            default: break;
            }


            // Records the pose on the frame the callback asked to hold it, so later updates can
            // keep reapplying it.
            if( m_state == eState.RunningEnd )
            {
                m_lastCameraPosition = m_cam.transform.position;
                m_lastCameraRotation = m_cam.transform.rotation;
            }
        }		

        public bool IsPlaying
        {
            get 
            {
                return (m_mode != eCameraTransform.None)? true:false;
            }
        }

    }
}
