/*
 * Turns a child camera on only while some other child is active. Start takes the first direct
 * child with a Camera component. Each Update scans the remaining children, stops at the first
 * active one, and enables the camera if it found one. A Camera child must exist for Update to
 * work.
 */
using Samurai;
using Samurai.App;
using UnityEngine;

public class cMbUtilityCameraSwitcher  : aMb {
	Camera m_camera;
	GameObject m_cameraGameObject;
	public cMbUtilityCameraSwitcher() {
	}
	public void Start() {
		foreach (Transform item in transform) {
			Camera camera = item.GetComponent<Camera>();
			if (camera != null) {
				m_cameraGameObject = camera.gameObject;
				m_camera = camera;
				break;
			}
		}
	}
	public void Update() {
		int activeCount = 0;
		foreach (Transform item in transform) {
			GameObject obj = item.gameObject;
			if (obj == m_cameraGameObject) continue;
			if (obj.activeSelf) {
				activeCount++;
				break;
			}
		}
		m_camera.enabled = (activeCount > 0);
	}
}
