/*
 * Turns every mirror colour effect off each time the object is enabled. Later, a key shows only
 * the effect whose list index equals the key's integer value.
 */
using UnityEngine;
using Galnovo.Demo;
using Galnovo.Demo.StringExtensions;
using Galnovo.Demo.SamuraiAndFreeGacha;
using Galnovo.Demo.SamuraiAndFreeGacha.Enum;

/// <summary>
/// サムライの別エディション登場時、鏡の色もサムライ属性色に合わせる。
/// </summary>
public class MirrorEffectColorController : EffectSwitchController
{
	/// <summary>
	/// 初期化
	/// </summary>
	private void OnEnable()
	{
		ChangeActiveObject(effectObjectList, false);
	}

	/// <summary>
	/// 鏡の色を切り替え
	/// </summary>
	public void SwichMirrorColor(Galnovo.Demo.SamuraiAndFreeGacha.Enum.eMe key)
	{
		Samurai.Debug.Log("◯鏡の色変化：".LimeGreen() + key);
		ChangeActiveObject(effectObjectList, false);
		// This index follows the order of the eMe values.
		if (effectObjectList[(int)key] != null)
		{
			effectObjectList[(int)key].SetActive(true);
		}
	}
}
