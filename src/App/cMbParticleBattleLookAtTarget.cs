/*
 * Turns this object to face a target transform on every LateUpdate. If a battle point instance
 * exists at Start, its camera-change callback supplies the camera. Otherwise Update polls every
 * frame and falls back to the root camera of the object's layer.
 */
using UnityEngine;
using Samurai.ThreeD;

namespace Samurai.App {

    [AddComponentMenu("Samurai/Particle/Look At Target (Battle only) ")]
    public class cMbParticleBattleLookAtTarget : MonoBehaviour {

        public Transform target;
        /// <summary>
        /// When true, a target that is already assigned is kept and later camera updates are
        /// ignored.
        /// </summary>
        public bool targetCameraUpdateOnce;

        private Transform mTrans;
        /// <summary>
        /// True after registering with the battle point. While it is false, Update looks up the
        /// camera on every frame.
        /// </summary>
        private bool mBattlePointInitialize;

        void Start () {
            
            mTrans = transform;
            if( cMbBattlePoint.GetInstance() != null ) {
                cMbBattlePoint.GetInstance().AddCameraChangeProcess( this, UpdateCamera );
                mBattlePointInitialize = true;
            }
            
        }

        void OnDestroy() {
            // Unregisters so the battle point stops calling UpdateCamera on this destroyed
            // component.
            if( cMbBattlePoint.GetInstance() != null ) {
                cMbBattlePoint.GetInstance().RemoveCameraChangeProcess( this );
                mBattlePointInitialize = false;
            }
        }

        private void UpdateCamera( Camera cam ) {
            if( targetCameraUpdateOnce && target != null ) {
                return;
            }

            if( cam != null ) {
                target = cam.transform;
            } else if( cUtility.GetRootCamera( (eLayer)this.gameObject.layer, true ) != null ) {
                Camera rootCamera = cUtility.GetRootCamera( (eLayer)this.gameObject.layer, true );
                target = rootCamera.transform;
            }
            // Applies the rotation immediately rather than waiting for the next LateUpdate.
            LateUpdate();
        }
        
        void Update () {
            if( !mBattlePointInitialize ) {
                UpdateCamera( null );
            }
        }

        void LateUpdate () {
            if ( target != null ) {
                // v points from this object toward the target, so LookRotation aims the object's
                // forward axis at the target.
                Vector3 v = target.position - mTrans.position;
                mTrans.rotation = Quaternion.LookRotation( v );
            }
        }
    }

}
