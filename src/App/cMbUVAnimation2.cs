/*
 * Drives inspector-configured cUVAnimation2 entries. Start asks this GameObject's cMbFieldSettings
 * to set up its renderers, then passes the settings to each entry's SetUp. After that, Update
 * advances all entries each frame, and OnDestroy calls Release on each one.
 */
using UnityEngine;
using Samurai.App.ActorSettings;

namespace Samurai.App
{
/**
 * @日本語
 * @ingroup group_samuraiapp_mb
 * @brief UVアニメーションを行うスクリプトです	
 * @details 
			-# @aMb を継承しています。
 */
[System.Serializable]
[AddComponentMenu("Samurai/Actor/UVAnimation2")]
public class cMbUVAnimation2 : aMb
{
	//	インスペクタで設定して使いましょう
	[SerializeField]
	public cUVAnimation2[] m_UVAnimation = null;

	/**
	 * @copydoc
		-# cMbFieldSettingsのSetUpRenderersを呼んで<br/>
		-# 各UVアニメーションのSetUpを行う
	 */
	public void Start()
	{
		GameObject field = gameObject;
		cMbFieldSettings fieldManager = field.GetComponent<cMbFieldSettings>();
		// Renderer setup must finish before any entry's SetUp sees the settings.
		fieldManager.SetUpRenderers();

		foreach (cUVAnimation2 a in m_UVAnimation)
		{
			a.SetUp(fieldManager);
		}
	}

	/**
	 *	各UVアニメーションの更新
	 */
	public void Update()
	{
		foreach (cUVAnimation2 a in m_UVAnimation)
		{
			a.Update();
		}
	}

	/**
	 * 各UVアニメーションの後始末
	 */
	public override void OnDestroy()
	{
		foreach (cUVAnimation2 a in m_UVAnimation)
		{
			a.Release();
		}
	}

	/**
	 *	各UVアニメーションのオフセット決定 inspectorを使わず、プログラムで指定したい場合に使用
	 */
	public void SetOffset(float u, float v)
	{
		foreach (cUVAnimation2 a in m_UVAnimation)
		{
			// One shared offset is assigned to all entries.
			a.Offset = new Vector2(u, v);
		}
	}
}
}
