/*
 * Each frame, after other updates, places this object a fixed distance behind the target. The
 * distance runs along a yaw eased from lookAtAngle toward the target's yaw. The height is eased
 * from the object's own previous height toward the target's height plus an offset, and then the
 * object is aimed at the target.
 */
using UnityEngine;

namespace Samurai.App.Test
{
	public class cCameraSmoothFollow : aMb 
	{
		public Transform target;
		private float distance = 2.75f;
		private float height = 2.5f;
		private float heightDamping = 2.0f;
		private float rotationDamping;
		private float lookAtAngle;

		private void LateUpdate()
		{
			float wantedAngle;
			float wantedHeight;
			float currentHeight;
			float currentAngle;

			Quaternion currentRotation;
			Vector3 pos;
			if( !target )
			{
				return;
			}
			wantedAngle = target.eulerAngles.y;
			wantedHeight = target.position.y + height;
			currentHeight = transform.position.y;
			currentAngle = lookAtAngle;

			currentAngle = Mathf.LerpAngle(currentAngle, wantedAngle, rotationDamping * Time.deltaTime);
			// The Lerp factor is heightDamping times deltaTime: at 2.0 and 0.016 s it is 0.032, so
			// the height closes about 3% of the gap each frame.
			currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
			
			currentRotation = Quaternion.Euler(0f, currentAngle, 0f);

			transform.position = target.position;
			transform.position -= (currentRotation * Vector3.forward) * distance;
			
			pos = transform.position;
			pos.y = currentHeight;
			transform.position = pos;
			transform.LookAt(target);
		}
	}
}
