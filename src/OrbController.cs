/*
 * Tracks the selected crystal colour and drives two parallel arrays indexed by it. DisplayOrbByID
 * stores the index, hides every crystal and shows that one. PlayAnimation then fires the "Start"
 * trigger on the animator at the same index. Both arrays must list the crystals in the same colour
 * order.
 */
using UnityEngine;
using Galnovo.Demo;
using Galnovo.Demo.SamuraiAndFreeGacha;
using Galnovo.Demo.SamuraiAndFreeGacha.Enum;

/// <summary>
/// クリスタルの表示・アニメーションの制御
/// サムライガチャ・無料ポイントガチャ
/// </summary>
public class OrbController : Samurai.aMb
{
	[SerializeField]
	private GameObject[] crystalObjectList;

	[SerializeField]
	private Animator[] crystalAnimatorList;

	private int mColorId;

	public int colorId { get { return mColorId; } }

	private void Start ()
	{
	}

	/// <summary>
	/// オブジェクトの表示・非表示
	/// </summary>
	public void ChaneActiveObject(GameObject[] goList, bool bl)
	{
		foreach (GameObject go in goList)
		{
			go.SetActive(bl);
		}
	}

	/// <summary>
	/// クリスタル召喚
	/// </summary>
	public void PlayAnimation()
	{
		// Before any DisplayOrbByID call, mColorId is 0, so the first animator is used.
		crystalAnimatorList[mColorId].SetTrigger("Start");
	}

	/// <summary>
	/// クリスタル非表示
	/// </summary>
	public void HideOrbAll()
	{
		ChaneActiveObject(crystalObjectList, false);
	}

	/// <summary>
	/// 指定したクリスタル表示
	/// </summary>
	public void DisplayOrbByID(int id)
	{
		mColorId = id;
		HideOrbAll();
		Samurai.aMb.printf("クリスタルコントローラのカラーID:" + mColorId);
		crystalObjectList[mColorId].SetActive(true);
	}
}
