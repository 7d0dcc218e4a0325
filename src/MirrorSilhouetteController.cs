/*
 * Shows the mirror silhouette whose list index equals the integer value of an eSg and hides every
 * other assigned entry. It does this in one pass and logs the name, the value and the shown
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using Galnovo.Demo;
using Galnovo.Demo.StringExtensions;
using Galnovo.Demo.SamuraiAndFreeGacha;
using Galnovo.Demo.SamuraiAndFreeGacha.Enum;

/// <summary>
/// 鏡の中で見えるサムライレイヤーの切り替えを制御する。
/// </summary>
public class MirrorSilhouetteController : Samurai.aMb
{
	[TooltipAttribute("")]
	[SerializeField]
	private List<GameObject> effectObjectList = new List<GameObject>();

	/// <summary>
	/// 割り抜きしたサムライ立ち絵を切り替え
	/// 鏡の中で見えるレイアウト切り替え
	/// </summary>
	public void SwichSilhouette(Galnovo.Demo.SamuraiAndFreeGacha.Enum.eSg sg)
	{
		int id = (int)sg;
		Samurai.aMb.printf((name + ":" + sg + ":" + id).Yellow());

		for (int i = 0; i < effectObjectList.Count; i++)
		{
			// Unity's object truth test skips unassigned or destroyed entries. An eSg value with
			// no matching index leaves all entries hidden.
			if (effectObjectList[i])
			{
				if (i == id)
				{
					effectObjectList[i].SetActive(true);
					Samurai.aMb.printf((effectObjectList[i].name + " 表示" + effectObjectList[id].activeSelf).Yellow());
				}
				else
				{
					effectObjectList[i].SetActive(false);
				}
			}
		}
	}
}
