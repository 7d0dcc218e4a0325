/*
 * Sets this object's material render queue once, at start, from the inspector value.
 */
using UnityEngine;

/// <summary>
/// オブジェクトの描画順を変更する
/// </summary>
public class ObjectSorting : Samurai.aMb
{
	[Header("NGUIではシェーダのRenderQueue3000+Depthの値が描画順になっているので、")]
	[SerializeField]
	[Header("マテリアルのRenderQueueをそれより大きな値にすれば任意のオブジェクトを手前に描画できます。")]
	// RenderQueueの値
	private int rQueue;

	private Renderer rd;

	private void Start ()
	{
		rd = this.gameObject.GetComponent<Renderer>();
		// Reading Renderer.material gives this object its own material instance, so other objects
		// are unaffected.
		rd.material.renderQueue = rQueue;
	}
}
