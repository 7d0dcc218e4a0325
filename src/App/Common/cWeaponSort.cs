/*
 * Wraps a weapon for list views, adding either an end time or a drill flag, depending on which
 * constructor is used.
 */
namespace Samurai.App.Common
{
	/// <summary>
	/// Viewで武器リストを使用する際にIDと宝厨日時情報をもつクラス
	/// </summary>
	public class cWeaponSort : cWeapon
	{
		public cWeaponSort(cWeapon weapon) :
			base(weapon)
		{
		}

		public cWeaponSort(eWeapon id, uint serial, cTime endAt) :
			base(id, serial)
		{
			EndAt = endAt;
		}

		public cWeaponSort(eWeapon id, uint serial, bool canDrill) :
			base(id, serial)
		{
			CanDrill = canDrill;
		}

		public cTime EndAt
		{
			get;
			// Set only by a constructor; it keeps its default when the other constructor is used.
			private set;
		}
		public bool CanDrill
		{
			get;
			private set;
		}

	}
}
