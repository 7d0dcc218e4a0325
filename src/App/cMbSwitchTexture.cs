using UnityEngine;
using System.Collections.Generic;

namespace Samurai.App
{
/**
 * @日本語
 * @ingroup group_samuraiapp_mb
 * @brief テクスチャを切り替えるスクリプトです
		-# @aMb を継承しています。
 */
[AddComponentMenu("Samurai/Actor/SwitchTexture")]
public class cMbSwitchTexture : aMb
{
	//	切り替えるテクスチャ
	public List<Texture> m_Textures;

	/**
	 * テクスチャの切り替え
	 */
	public void switchTexture(int index){
		// Renderer.material gives this object its own material instance; index must be within
		// m_Textures.
		GetComponent<Renderer> ().material.mainTexture = m_Textures [index];
	}
}
}
