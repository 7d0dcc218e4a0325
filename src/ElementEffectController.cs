/*
 * Uses the same switch as the base class, but first logs the index cast to eElement. The log
 * therefore names the element whose value equals the list index.
 */
using UnityEngine;
using Samurai.App.Common;
using Samurai;
using Galnovo.Demo;
using Galnovo.Demo.StringExtensions;
using Galnovo.Demo.SamuraiAndFreeGacha;
using Galnovo.Demo.SamuraiAndFreeGacha.Enum;

/// <summary>
/// サムライ属性色に合わせ光のアニメーションを切り替える。
/// </summary>
public class ElementEffectController : EffectSwitchController
{
	/// <summary>
	/// エフェクトのIDを切り替え
	/// </summary>
	public override void SwichEffect(int id)
	{
		Samurai.Debug.Log("SwichEffect：属性色変更：".LimeGreen() + (eElement)id);
		ChangeActiveObject(effectObjectList, false);
		if (effectObjectList[id] != null)
		{
			effectObjectList[id].SetActive(true);
		}
	}
}
