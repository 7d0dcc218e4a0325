/*
 * Keeps at most one effect object in a serialized list active. A switch first deactivates every
 * non-null entry, then activates the entry at the given index if it is assigned. The index must be
 * within the list.
 */
using System.Collections.Generic;
using UnityEngine;
using Galnovo.Demo;
using Galnovo.Demo.SamuraiAndFreeGacha;
using Galnovo.Demo.SamuraiAndFreeGacha.Enum;

/// <summary>
/// サムライ属性色に合わせ光のアニメーションを切り替える。
/// </summary>
public class EffectSwitchController : Samurai.aMb
{
	[TooltipAttribute("属性色に合わせ光のアニメーションオブジェクトのリスト")]
	[SerializeField]
	protected List<GameObject> effectObjectList = new List<GameObject>();

	/// <summary>
	/// エフェクトのIDを切り替え
	/// </summary>
	public virtual void SwichEffect(int id)
	{
		ChangeActiveObject(effectObjectList, false);
		// An unassigned slot leaves every effect off.
		if (effectObjectList[id] != null)
		{
			effectObjectList[id].SetActive(true);
		}
	}

	public virtual void ChangeActiveObject(List<GameObject> objectList, bool bl)
	{
		for (int i = 0; i < objectList.Count; i++)
		{
			if (objectList[i] != null)
			{
				objectList[i].SetActive(bl);
			}
		}
	}
}
