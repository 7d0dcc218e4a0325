/*
 * Orders weapon entries on list screens by a user-chosen sort type, and keeps that choice in the
 * game's option settings with one stored field per screen scene. The constructor records the scene
 * and calls Load, which reads the stored type, replaces None with a default and saves it back,
 * then picks the matching comparison chain through UpdateCompareFunc. Setting SortType saves the
 * value and picks the chain again in the same way. Compare forwards every call to the chosen
 * chain, which checks an ordered list of keys through CompareSub and returns at the first key that
 * differs. Most keys put larger values first, and keys whose getters negate the value put smaller
 * values first.
 */
using System.Collections;
using System.Collections.Generic;

namespace Samurai.App.Common
{
	/// <summary>
	/// 武器ソートに使用するオブジェクトの比較クラス
	/// </summary>
	public class cWeaponSortComparer : IComparer<cWeaponSort>
	{
		#region Constant

		// リスト画面デフォルトソートタイプ
		const eWeaponSort DEFAULT_SORT_TYPE = eWeaponSort.Serial;

		// 合成素材リスト画面デフォルトソートタイプ
		const eWeaponSort DEFAULT_SORT_TYPE_MATERIALLIST = eWeaponSort.Material;

		// 装備画面デフォルトソートタイプ（レアリティのみ）
		const eWeaponSort DEFAULT_SORT_TYPE_DRILL = eWeaponSort.Rare;

		// 武器：選択得化画面デフォルトソートタイプ（レアリティのみ）
		const eWeaponSort DEFAULT_SORT_TYPE_CHOICE_SELECT = eWeaponSort.Rare;

		#endregion

		#region Private Variables

		/// <summary>
		/// Signature of the whole-comparison chains and of GetValueTime, which compare two entries
		/// directly instead of extracting a single key from each.
		/// </summary>
		private delegate int dCompare(cWeaponSort x, cWeaponSort y);
		/// <summary>
		/// Signature of the key getters: each turns one entry into an int that CompareSub then
		/// subtracts.
		/// </summary>
		private delegate int dGetValue(cWeaponSort x);
		/// <summary>
		/// Chain chosen by UpdateCompareFunc from m_SortType. Compare calls it, so it must be
		/// reassigned whenever m_SortType changes; the constructor sets it through Load on every
		/// path.
		/// </summary>
		dCompare m_Compare;

		// ソートタイプ
		eWeaponSort m_SortType;

		// ソートしているシーン
		eSortScene m_SortScene = eSortScene.WeaponList;


		// ソートしているシーンを増やしたら追加すること
		public enum eSortScene
		{
			/// <summary>
			/// Load and Save switch on these values to pick the option field for each scene; a
			/// value with no case in those switches has no stored field of its own.
			/// </summary>
			WeaponList = 0,
			CompositeMaterialList = 1,
			WeaponDrillList = 2,
			ChoiceSelectList = 3,
		}

		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="sort_scene">ソートしているシーンのタイプ</param>
		public cWeaponSortComparer(eSortScene sort_scene)
		{
			// The scene must be assigned before Load, because Load and Save choose the option
			// field by m_SortScene.
			m_SortScene = sort_scene;
			Load();
		}

		/// <summary>
		/// Current sort type for this scene. Assigning it persists the value and swaps the
		/// comparison chain, so any list sorted afterwards uses the new order.
		/// </summary>
		public eWeaponSort SortType
		{
			get { return m_SortType; }
			set
			{
				m_SortType = value;
				// Save runs before the chain swap and writes to the option store on every
				// assignment, even when the value is unchanged.
				Save();
				UpdateCompareFunc();
			}
		}

		public eSortScene SortScene
		{
			get { return m_SortScene; }
		}

		/// <summary>
		/// Reads this scene's stored sort type from the game options. The stored value is an int
		/// cast straight to eWeaponSort; a None value is replaced by a default and written back, so
		/// the next Load finds a real type.
		/// </summary>
		private void Load()
		{
			switch (m_SortScene)
			{
				case eSortScene.WeaponList:
					// The cast does not range-check, so an int with no matching case in
					// UpdateCompareFunc ends up using CompareSerial.
					m_SortType = (eWeaponSort)cGameManager.GetInstance().ParamManager.Option.SortWeapon;
					break;
				case eSortScene.CompositeMaterialList:
					m_SortType = (eWeaponSort)cGameManager.GetInstance().ParamManager.Option.SortWeaponMaterial;
					break;
				case eSortScene.WeaponDrillList:
					m_SortType = (eWeaponSort)cGameManager.GetInstance().ParamManager.Option.SortWeaponDrill;
					// Drill and choice-select scenes fall back to Rare rather than the general
					// default, and save it at once so the general check below no longer sees None.
					if (m_SortType == eWeaponSort.None)
					{
						m_SortType = DEFAULT_SORT_TYPE_DRILL;
						Save();
					}
					break;
				case eSortScene.ChoiceSelectList:
					m_SortType = (eWeaponSort)cGameManager.GetInstance().ParamManager.Option.SortWeaponChoiceSelect;
					if (m_SortType == eWeaponSort.None)
					{
						m_SortType = DEFAULT_SORT_TYPE_CHOICE_SELECT;
						Save();
					}
					break;
			}

			// General fallback: WeaponList and CompositeMaterialList have no scene-specific
			// default, so a stored None becomes DEFAULT_SORT_TYPE (Serial) here and is saved.
			if (m_SortType == eWeaponSort.None)
			{
				m_SortType = DEFAULT_SORT_TYPE;
				Save();
			}

			// Runs on every path, so m_Compare is set before Compare can be called.
			UpdateCompareFunc();
		}

		/// <summary>
		/// Writes m_SortType as an int into the option field for this scene, then persists the
		/// whole option object.
		/// </summary>
		private void Save()
		{
			switch (m_SortScene)
			{
				case eSortScene.WeaponList:
					cGameManager.GetInstance().ParamManager.Option.SortWeapon = (int)m_SortType;
					break;
				case eSortScene.CompositeMaterialList:
					cGameManager.GetInstance().ParamManager.Option.SortWeaponMaterial = (int)m_SortType;
					break;
				case eSortScene.WeaponDrillList:
					cGameManager.GetInstance().ParamManager.Option.SortWeaponDrill = (int)m_SortType;
					break;
				case eSortScene.ChoiceSelectList:
					cGameManager.GetInstance().ParamManager.Option.SortWeaponChoiceSelect = (int)m_SortType;
					break;
			}

			// Sits after the switch, so the option object is persisted once per Save call, even
			// for a scene with no matching case.
			cGameManager.GetInstance().ParamManager.Option.Save();
		}

		/// <summary>
		/// Maps the sort type to its comparison chain; must follow any change to m_SortType.
		/// </summary>
		private void UpdateCompareFunc()
		{
			switch (m_SortType)
			{
				case eWeaponSort.Rare: m_Compare = CompareRare; break;
				case eWeaponSort.Level: m_Compare = CompareLevel; break;
				case eWeaponSort.Element: m_Compare = CompareElement; break;
				case eWeaponSort.WeaponType: m_Compare = CompareWeaponType; break;
				case eWeaponSort.HP: m_Compare = CompareHP; break;
				case eWeaponSort.Atk: m_Compare = CompareAtk; break;
				case eWeaponSort.Def: m_Compare = CompareDef; break;
				case eWeaponSort.MAtk: m_Compare = CompareMAtk; break;
				case eWeaponSort.MDef: m_Compare = CompareMDef; break;
				case eWeaponSort.Agi: m_Compare = CompareAgi; break;
				case eWeaponSort.Luck: m_Compare = CompareLuck; break;
				case eWeaponSort.Faith: m_Compare = CompareFaith; break;
				case eWeaponSort.Care: m_Compare = CompareCare; break;
				case eWeaponSort.AtkCrt: m_Compare = CompareAtkCrt; break;
				case eWeaponSort.DefCrt: m_Compare = CompareDefCrt; break;
				case eWeaponSort.MAtkCrt: m_Compare = CompareMAtkCrt; break;
				case eWeaponSort.MDefCrt: m_Compare = CompareMDefCrt; break;
				case eWeaponSort.Favorite: m_Compare = CompareFavorite; break;
				case eWeaponSort.Material: m_Compare = CompareMaterial; break;
				case eWeaponSort.Time: m_Compare = CompareTime; break;
				case eWeaponSort.SortNo: m_Compare = CompareSortNo; break;
				case eWeaponSort.CanDrill: m_Compare = CompareCanDrill; break;
				// Serial and any type without its own case, including None, use CompareSerial.
				default: m_Compare = CompareSerial; break;
			}
		}

		/// <summary>
		/// IComparer entry point, so this object can be passed to sorting calls such as
		/// List&lt;T&gt;.Sort; the result depends only on the chain chosen last.
		/// </summary>
		public int Compare(cWeaponSort x, cWeaponSort y)
		{
			return m_Compare(x, y);
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareRare(cWeaponSort x, cWeaponSort y)
		{
			// Keys in order: equipped, rarity, weapon type, level, element, ID, serial, count.
			// Example: x equipped with rarity 3 against y unequipped with rarity 5 gives 0 - 1 =
			// -1 at the first key, so x sorts before y; equipped entries lead whatever their
			// rarity.
			int r;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			// Reached only when every key ties; the relative order of the two entries is then left
			// to the sorting algorithm.
			return 0;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareLevel(cWeaponSort x, cWeaponSort y)
		{
			// Same keys as CompareRare, with level moved ahead of rarity, directly after the
			// equipped key.
			int r;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return 0;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareElement(cWeaponSort x, cWeaponSort y)
		{
			// Element comes right after equipped; its getter is negated, so lower element values
			// sort first.
			int r;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return 0;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareWeaponType(cWeaponSort x, cWeaponSort y)
		{
			// After weapon type this chain uses the entry's SortNo, also negated, so within one
			// type entries follow ascending SortNo before rarity and level; it has no element
			// step.
			int r;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// ソート位置
			if (CompareSub(x, y, out r, GetValueSortNo))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;
				
			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return 0;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareHP(cWeaponSort x, cWeaponSort y)
		{
			// HP, descending, decides right after equipped; the chain then goes rarity, level,
			// element with no weapon-type step.
			int r;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// HP
			if (CompareSub(x, y, out r, GetValueHP))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return 0;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareAtk(cWeaponSort x, cWeaponSort y)
		{
			// Attack, descending, after equipped, followed by rarity, weapon type, level, element,
			// ID, serial and count.
			int r;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// 攻撃
			if (CompareSub(x, y, out r, GetValueAtk))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return 0;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareDef(cWeaponSort x, cWeaponSort y)
		{
			// Same key order as CompareAtk, with defense as the primary stat.
			int r;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// 防御
			if (CompareSub(x, y, out r, GetValueDef))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return 0;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareMAtk(cWeaponSort x, cWeaponSort y)
		{
			// Same key order as CompareAtk, with MAtk as the primary stat.
			int r;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// 魔力
			if (CompareSub(x, y, out r, GetValueMAtk))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return 0;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareMDef(cWeaponSort x, cWeaponSort y)
		{
			// Same key order as CompareAtk, with MDef as the primary stat.
			int r;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// 魔防
			if (CompareSub(x, y, out r, GetValueMDef))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return 0;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareAgi(cWeaponSort x, cWeaponSort y)
		{
			// Same key order as CompareAtk, with Agi as the primary stat.
			int r;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// 機敏
			if (CompareSub(x, y, out r, GetValueAgi))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return 0;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareLuck(cWeaponSort x, cWeaponSort y)
		{
			// Same key order as CompareAtk, with Luck as the primary stat.
			int r;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// 幸運
			if (CompareSub(x, y, out r, GetValueLuck))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return 0;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareFaith(cWeaponSort x, cWeaponSort y)
		{
			// Same key order as CompareAtk, with Faith as the primary stat.
			int r;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// 信仰
			if (CompareSub(x, y, out r, GetValueFaith))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return 0;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareCare(cWeaponSort x, cWeaponSort y)
		{
			// Same key order as CompareAtk, with Care as the primary stat.
			int r;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// 育成
			if (CompareSub(x, y, out r, GetValueCare))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return 0;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareAtkCrt(cWeaponSort x, cWeaponSort y)
		{
			// Primary key is the Sp_Atk_Disp value read by GetValueAtkCrt, larger first.
			int r;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// 剣撃
			if (CompareSub(x, y, out r, GetValueAtkCrt))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return 0;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareDefCrt(cWeaponSort x, cWeaponSort y)
		{
			// Uses Sp_Def_Disp after equipped, then goes from rarity straight to level with no
			// weapon-type step.
			int r;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// 防撃
			if (CompareSub(x, y, out r, GetValueDefCrt))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return 0;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareMAtkCrt(cWeaponSort x, cWeaponSort y)
		{
			// Primary key is Sp_MAtk_Disp, larger first, then the same tail as CompareAtk.
			int r;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// 魔撃
			if (CompareSub(x, y, out r, GetValueMAtkCrt))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return 0;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareMDefCrt(cWeaponSort x, cWeaponSort y)
		{
			// Primary key is Sp_MDef_Disp through GetValueMDefCrt, larger first, then the same
			// tail as CompareAtk.
			int r;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// 防撃
			if (CompareSub(x, y, out r, GetValueMDefCrt))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;
			
			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return 0;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareFavorite(cWeaponSort x, cWeaponSort y)
		{
			// Favorite maps to 1 or 0, so favorites come first among entries with the same
			// equipped state.
			int r;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// お気に入り
			if (CompareSub(x, y, out r, GetValueFavorite))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return 0;
		}



		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareMaterial(cWeaponSort x, cWeaponSort y)
		{
			// The material flag is checked before equipped, so every entry whose Data is a
			// material comes ahead of every other entry, equipped or not.
			int r = 0;

			// 素材可
			if (CompareSub(x, y, out r, GetValueMaterial))
				return r;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			// r holds the zero left by the last CompareSub that returned false, so this is the
			// same as returning 0.
			return r;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareSerial(cWeaponSort x, cWeaponSort y)
		{
			// Serial is the second key and is not negated, so within one equipped state higher
			// serials come first.
			int r = 0;

			// 装備している
			if (CompareSub(x, y, out r, GetValueIsEquip))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// レベル
			if (CompareSub(x, y, out r, GetValueLevel))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return r;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareTime(cWeaponSort x, cWeaponSort y)
		{
			// GetValueTime takes two entries, so CompareSub resolves to the dCompare overload and
			// uses x.EndAt.compare(y.EndAt) without swapping. This chain has no equipped, level or
			// serial step.
			int r = 0;

			// 制約期限
			if (CompareSub(x, y, out r, GetValueTime))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return r;
		}

		// ソートアルゴリズム
		// 指定オブジェクトで比較し、0(イコール)以外なら比較結果を返す
		private int CompareCanDrill(cWeaponSort x, cWeaponSort y)
		{
			// Entries whose CanDrill is true come first; like CompareTime there is no equipped,
			// level or serial step.
			int r = 0;

			// 装備可能
			if (CompareSub(x, y, out r, GetValueCanDrill))
				return r;

			// レアリティ
			if (CompareSub(x, y, out r, GetValueRare))
				return r;


			// 武器種類
			if (CompareSub(x, y, out r, GetValueWeaponType))
				return r;

			// 属性
			if (CompareSub(x, y, out r, GetValueElement))
				return r;

			// ID
			if (CompareSub(x, y, out r, GetValueID))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;


			return r;
		}

		/// <summary>
		/// Ascending SortNo through the negated getter, then descending serial, then descending
		/// count; returns 0 only when all three tie.
		/// </summary>
		private int CompareSortNo(cWeaponSort x, cWeaponSort y)
		{
			int r = 0;

			// ソート位置
			if (CompareSub(x, y, out r, GetValueSortNo))
				return r;

			// シリアル
			if (CompareSub(x, y, out r, GetValueSerial))
				return r;

			// 個数
			if (CompareSub(x, y, out r, GetValueCount))
				return r;

			return 0;
		}


		/// <summary>
		/// Key overload: result is func(y) - func(x), so the larger key sorts first. Example: level
		/// 10 for x and 25 for y gives 25 - 10 = 15, positive, so x goes after y. Returns true when
		/// this key decides the order and the caller should return result.
		/// </summary>
		private bool CompareSub(cWeaponSort x, cWeaponSort y, out int result, dGetValue func)
		{
			result = func(y) - func(x);
			return result != 0;
		}

		/// <summary>
		/// Chain overload: takes func(x, y) as is without swapping operands, and returns true on
		/// any nonzero result.
		/// </summary>
		private bool CompareSub(cWeaponSort x, cWeaponSort y, out int result, dCompare func)
		{
			result = func(x, y);
			return result != 0;
		}

		/// <summary>
		/// Rarity enum value as an int; larger values sort first.
		/// </summary>
		private int GetValueRare(cWeaponSort x) { return (int)x.Rare; }
		private int GetValueLevel(cWeaponSort x) { return x.Level; }
		/// <summary>
		/// Negated so that CompareSub's larger-first rule gives ascending element order. Example: x
		/// element 2, y element 1 gives -1 - (-2) = 1, so x goes after y.
		/// </summary>
		private int GetValueElement(cWeaponSort x) { return -(int)x.Element; }
		/// <summary>
		/// Negated like the element getter, giving ascending weapon-type order.
		/// </summary>
		private int GetValueWeaponType(cWeaponSort x) { return -(int)x.Type; }
		private int GetValueHP(cWeaponSort x) { return x.HP; }
		private int GetValueAtk(cWeaponSort x) { return x.Atk; }
		private int GetValueDef(cWeaponSort x) { return x.Def; }
		private int GetValueMAtk(cWeaponSort x) { return x.MAtk; }
		private int GetValueMDef(cWeaponSort x) { return x.MDef; }
		private int GetValueAgi(cWeaponSort x) { return x.Agi; }
		private int GetValueLuck(cWeaponSort x) { return x.Luck; }
		private int GetValueFaith(cWeaponSort x) { return x.Faith; }
		private int GetValueCare(cWeaponSort x) { return x.Care; }
		/// <summary>
		/// The four Crt getters read the Sp_*_Disp fields of the entry.
		/// </summary>
		private int GetValueAtkCrt(cWeaponSort x) { return x.Sp_Atk_Disp; }
		private int GetValueDefCrt(cWeaponSort x) { return x.Sp_Def_Disp; }
		private int GetValueMAtkCrt(cWeaponSort x) { return x.Sp_MAtk_Disp; }
		private int GetValueMDefCrt(cWeaponSort x) { return x.Sp_MDef_Disp; }
		/// <summary>
		/// Bool keys such as this, Material, IsEquip and CanDrill map true to 1, so true entries
		/// sort first.
		/// </summary>
		private int GetValueFavorite(cWeaponSort x) { return x.Favo ? 1 : 0; }
		private int GetValueCount(cWeaponSort x) { return x.Count; }
		/// <summary>
		/// Serial is cast to int before the subtraction; not negated, so higher serials come first.
		/// </summary>
		private int GetValueSerial(cWeaponSort x) { return (int)x.Serial; }
		private int GetValueMaterial(cWeaponSort x) { return x.Data.IsMaterial ? 1 : 0; }
		/// <summary>
		/// Read from the entry's Data object and negated, so lower SortNo values come first.
		/// </summary>
		private int GetValueSortNo(cWeaponSort x) { return -x.Data.SortNo; }
		private int GetValueIsEquip(cWeaponSort x) { return x.Equip ? 1 : 0; }
		/// <summary>
		/// Negated, so lower IDs come first.
		/// </summary>
		private int	GetValueID( cWeaponSort x )	{ return -( int )x.ID; }
		// 制約期限が短い順
		private int	GetValueTime( cWeaponSort x, cWeaponSort y )	{ return x.EndAt.compare( y.EndAt ); }
		/// <summary>
		/// Used only by CompareCanDrill; true maps to 1 and sorts first.
		/// </summary>
		private int	GetValueCanDrill( cWeaponSort x ) { return x.CanDrill ? 1 : 0; }
		
		
		/// <summary>
		/// Display label for the current sort type, looked up through ToSortText.
		/// </summary>
		public string SortText
		{
			get { return ToSortText(m_SortType); }
		}

		/// <summary>
		/// Maps any sort type to its label through Text.Get, not only the current one, so a caller
		/// can label every choice.
		/// </summary>
		public string ToSortText(eWeaponSort SortType)
		{
			switch (SortType)
			{
				case eWeaponSort.Rare: return Text.Get("CommonSamuraiSortRare");
				case eWeaponSort.Level: return Text.Get("CommonSamuraiSortLevel");
				case eWeaponSort.Element: return Text.Get("CommonSamuraiSortElement");
				case eWeaponSort.WeaponType: return Text.Get("CommonSamuraiSortWeaponType");
				case eWeaponSort.HP: return Text.Get("CommonSamuraiSortHP");
				case eWeaponSort.Atk: return Text.Get("CommonSamuraiSortAtk");
				case eWeaponSort.Def: return Text.Get("CommonSamuraiSortDef");
				case eWeaponSort.MAtk: return Text.Get("CommonSamuraiSortMAtk");
				case eWeaponSort.MDef: return Text.Get("CommonSamuraiSortMDef");
				case eWeaponSort.Agi: return Text.Get("CommonSamuraiSortAgi");
				case eWeaponSort.Luck: return Text.Get("CommonSamuraiSortLuck");
				case eWeaponSort.Faith: return Text.Get("CommonSamuraiSortFaith");
				case eWeaponSort.Care: return Text.Get("CommonSamuraiSortCare");
				case eWeaponSort.AtkCrt: return Text.Get("CommonSamuraiSortAtkCrt");
				case eWeaponSort.DefCrt: return Text.Get("CommonSamuraiSortDefCrt");
				case eWeaponSort.MAtkCrt: return Text.Get("CommonSamuraiSortMAtkCrt");
				case eWeaponSort.MDefCrt: return Text.Get("CommonSamuraiSortMDefCrt");
				case eWeaponSort.Favorite: return Text.Get("CommonSamuraiSortFavorite");
				case eWeaponSort.Serial: return Text.Get("CommonSamuraiSortSerial");
				case eWeaponSort.Material: return Text.Get("CommonSamuraiSortMaterial");
				case eWeaponSort.Time:	return Text.Get( "CommonWeaponSortTime" );		// 制約期限
				case eWeaponSort.CanDrill: return Text.Get("CommonWeaponSortCanDrill");	// 装備可能
				// None and any type without a label case return an empty string.
				default: return string.Empty;
			}
		}
	}
}
