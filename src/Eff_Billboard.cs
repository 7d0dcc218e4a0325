/*
 * Turns the object each frame to face Camera.main, and does nothing when there is no main camera.
 * With AXIS_NONE it aims its forward axis at the camera and takes its roll from the camera. With a
 * locked axis it keeps that axis of its parent and builds a right/up/forward basis around the
 * direction to the camera. Mat2Quat then turns that basis into the rotation. The locked modes also
 * need a parent transform.
 */
using UnityEngine;

//==============================================================
[AddComponentMenu("Hardy/Effect/Billboard")]
public class Eff_Billboard : MonoBehaviour {
	public enum eAxisId {
		AXIS_X = 0,
		AXIS_Y = 1,
		AXIS_Z = 2,
		AXIS_NONE = 3,
	}

	public eAxisId m_LockAxis = eAxisId.AXIS_Z;
	
    /// <summary>
    /// Converts right, up and forward basis vectors, read as the columns of a rotation matrix, into
    /// a quaternion.
    /// </summary>
    private Quaternion Mat2Quat(Vector3 m1, Vector3 m2, Vector3 m3)
    {
        Quaternion ret = Quaternion.identity;
        // For a true rotation these entries equal 4x², 4y², 4z² and 4w². The largest is
        // square-rooted, and the other components come from off-diagonal sums or differences
        // divided by it, so the divisor stays well away from zero.
        float[] w = { m1.x - m2.y - m3.z + 1f, -m1.x + m2.y - m3.z + 1f, -m1.x - m2.y + m3.z + 1f, m1.x + m2.y + m3.z + 1f };
        int largestIndex = 0;
        for (int i = 1; i < 4; i++)
        {
            if (w[i] > w[largestIndex])
                largestIndex = i;
        }
        // All entries can be negative only when the vectors are not a rotation basis, and identity
        // is returned then.
        if (w[largestIndex] < 0f)
            return ret;
        // Example: w[3] = 4 for an identity matrix gives largestValue = 1 and scale = 0.25, so the result
        // is (0,0,0,1).
        float largestValue = Mathf.Sqrt(w[largestIndex]) * 0.5f;
        float scale = 0.25f / largestValue;
        switch (largestIndex)
        {
            case 0:
                ret.x = largestValue;
                ret.y = (m1.y + m2.x) * scale;
                ret.z = (m3.x + m1.z) * scale;
                ret.w = (m2.z - m3.y) * scale;
                break;
            case 1:
                ret.x = (m1.y + m2.x) * scale;
                ret.y = largestValue;
                ret.z = (m2.z + m3.y) * scale;
                ret.w = (m3.x - m1.z) * scale;
                break;
            case 2:
                ret.x = (m3.x + m1.z) * scale;
                ret.y = (m2.z + m3.y) * scale;
                ret.z = largestValue;
                ret.w = (m1.y - m2.x) * scale;
                break;
            case 3:
                ret.x = (m2.z - m3.y) * scale;
                ret.y = (m3.x - m1.z) * scale;
                ret.z = (m1.y - m2.x) * scale;
                ret.w = largestValue;
                break;
        }
        return ret;
    }

    private void Update() {
		Vector3 vAxis0 = Vector3.zero;
        Vector3 vAxis1 = Vector3.zero;
        Vector3 vAxis2 = Vector3.zero;
        Camera main = Camera.main;

        if (main == null)
        {
            return;
        }
		
		// ビルボード処理.
		if( m_LockAxis == eAxisId.AXIS_NONE ){
			Vector3 vDir = main.transform.position - transform.position;
			Vector3 vRot = Quaternion.LookRotation( vDir ).eulerAngles;
            Vector3 mr = main.transform.eulerAngles;
            // LookRotation yields zero roll, so only pitch and yaw come from it; the roll is the
            // camera's roll negated.
            vRot.z = mr.z * -1.0f;
            transform.rotation = Quaternion.Euler(vRot);

            return;
		}
		
        // 親のトランスフォームがなければ処理しない.
        if( transform.parent == null ){
			return;
		}
		
        // Each case crosses the kept parent axis with the camera direction, then crosses again, so
        // the last axis is the camera direction with its part along the kept axis removed. If the
        // camera lies along that axis, the products are zero.
        Vector3 vOwnerToTarget = main.transform.position - transform.position;
        Vector3 vFront = vOwnerToTarget.normalized;

		// 軸を元にした計算.
        switch(m_LockAxis){
            // AXIS_X and AXIS_Z leave the local up axis pointing toward the camera, while AXIS_Y
            // leaves the local forward axis pointing toward it.
            case eAxisId.AXIS_X:
                vAxis0 = transform.parent.right;
                vAxis1 = vFront;
                vAxis2 = Vector3.Cross( vAxis0,vAxis1 ).normalized;
                vAxis1 = Vector3.Cross( vAxis2,vAxis0 ).normalized;
                break;

            case eAxisId.AXIS_Y:
                vAxis1 = transform.parent.up;
                vAxis2 = vFront;
                vAxis0 = Vector3.Cross( vAxis1,vAxis2 ).normalized;;
                vAxis2 = Vector3.Cross( vAxis0,vAxis1 ).normalized;
                break;

            case eAxisId.AXIS_Z:
                vAxis2 = transform.parent.forward.normalized;
                vAxis1 = vFront;
                vAxis0 = Vector3.Cross( vAxis1,vAxis2 ).normalized;
                vAxis1 = Vector3.Cross( vAxis2,vAxis0 ).normalized;
                break;
        }

        // The arguments go in right, up, forward order, which is the column order Mat2Quat reads.
        transform.rotation = Mat2Quat( vAxis0,vAxis1,vAxis2 );
	}
}
