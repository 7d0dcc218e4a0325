using UnityEngine;

public class BillboardObject : MonoBehaviour
{
	//指定しない場合メインカメラを参照する
    public Camera m_Camera;
	
	private Transform thisTransform;
	private Transform cameraTransform;
	
	// Use this for initialization
	void Awake()
    {
        // Falls back to the main camera when none is assigned; the camera is cached once, so a
        // later change is not followed.
        if (m_Camera == null) m_Camera = Camera.main;
		thisTransform = transform;
		cameraTransform = m_Camera.transform;
    }
	
	// Update is called once per frame
	void Update()
    {
        // Faces the camera's view direction, so the object keeps parallel to the screen.
        thisTransform.forward = -cameraTransform.forward;
	}
}
