/*
 * Places a UI lens-flare container at the screen point of a light object and spreads its child
 * sprites toward the screen centre. Each FixedUpdate projects the light through the camera. While
 * the light is inside the viewport, widened by its apparent radius, the container is shown,
 * positioned in a 1136-wide UI space, turned toward the centre, and its sprites are spread along
 * that line by an animated length. Otherwise the container is hidden and the animation clock
 * resets.
 */
using System.Linq;
using UnityEngine;

public class LensflareEffect : MonoBehaviour {
	const float wd = 1136.0f;
	float ht = 640.0f;
	[Tooltip("光源")]
	public GameObject lightGO;
	float normalezedRadiusWd;
	float normalezedRadiusHt;
	[Tooltip("光源の見かけの半径")]
	public float radius;

	private Transform m_transform;
	private Transform t_transform;
	public UIRoot uiroot;
	[Tooltip("光源を映すカメラ")]
	public Camera m_Camera;
	GameObject container;
	UISprite[] sprites;
	float[] relativePositionsX;
	[Tooltip("エフェクトの相対長さのアニメーション")]
	public AnimationCurve lengthAnim;
	[Tooltip("エフェクトの相対長さ（画面中心までが1）")]
	public float relativeLength = 1;
	[Tooltip("アニメーションの長さ")]
	public float duration = 1;
	private float visibleTime = -1;

	void Start(){
		m_transform = GetComponent<Transform>();
		t_transform = lightGO.transform;
		if(uiroot!=null)
			ht = uiroot.activeHeight;
		container = transform.GetChild( 0).gameObject;

		normalezedRadiusWd = radius/wd;
		normalezedRadiusHt = radius/ht;
		sprites = container.transform.GetComponentsInChildren<UISprite>(true);
		var maxV = sprites.Max(e=>e.gameObject.transform.localPosition.x);
		// Dividing by the largest x puts the farthest sprite at 1; x values of 50, 100 and 200
		// give 0.25, 0.5 and 1.
		relativePositionsX = sprites.Select(e=>e.gameObject.transform.localPosition.x/maxV).ToArray();
	}
	
	void FixedUpdate(){
		var pos = m_Camera.WorldToViewportPoint(t_transform.position);
		if (pos.x > 0 - normalezedRadiusWd && pos.x < 1 + normalezedRadiusWd && pos.y > 0 - normalezedRadiusHt && pos.y < 1 + normalezedRadiusHt) {
			container.SetActive(true);
			pos.x = (pos.x-0.5f)*wd;
			pos.y = (pos.y-0.5f)*ht;
			pos.z = 0;
			m_transform.localPosition = pos;
			// Because the screen centre is the origin after the shift above, negating the position
			// gives the direction from the flare to the centre.
			float r = Mathf.Atan2(-pos.y,-pos.x);
			float rot = r * Mathf.Rad2Deg;
			m_transform.localRotation = Quaternion.Euler(0,0,rot);

			if (visibleTime < 0) {
				visibleTime = Time.time;
			}
			float per = duration>0?(Time.time-visibleTime)/duration:0;
			float length = lengthAnim.Evaluate(per)*relativeLength;
			float realLength = pos.magnitude*length;
			for (int i=0;i<sprites.Length;i++) {
				var spos = sprites[i].transform.localPosition;
				spos.x = realLength*relativePositionsX[i];
				sprites[i].transform.localPosition = spos;
			}
		} else {
			container.SetActive(false);
			visibleTime = -1;
		}
	}
}
