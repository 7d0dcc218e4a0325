/*
 * Spins the object about its own axes at fixed rates in degrees per second. Start copies the three
 * speeds once, so changes made after Start have no effect.
 */
using UnityEngine;

//==============================================================
public class Eff_RotationObject : MonoBehaviour {
	
	public float X_rotation;
	public float Y_rotation;
	public float Z_rotation;
	
	private Vector3 rotate;
	
	
	void Start(){
		rotate = new Vector3(X_rotation,Y_rotation,Z_rotation);
	}
	
	void Update(){
		transform.Rotate(rotate * Time.deltaTime);
	}
}
