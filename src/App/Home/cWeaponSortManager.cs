/*
 * Holds a cWeaponSortComparer for one scene and moves its sort type through a fixed table. The
 * constructor finds the comparer's starting type in the table. ChangeSort(int) steps through the
 * table and wraps past the None and Max ends, while ChangeSort(eWeaponSort) sets a type directly.
 * The Compare overloads pass to the comparer, wrapping plain weapons in cWeaponSort first.
 */
using Samurai.App.Common;
using System.Linq;
using UnityEngine;

namespace Samurai.App.Home
{
	public class cWeaponSortManager
	{
		/// <summary>並び替え対象シーン</summary>
		private cWeaponSortComparer.eSortScene m_SortScene;

		/// <summary>並び替え用比較クラス</summary>
		private cWeaponSortComparer m_WeaponSortComparer;

		// 武器ソート
		private eWeaponSort[] m_WeaponSort =
		{
			eWeaponSort.None,
			eWeaponSort.Rare,
			eWeaponSort.Level,
			eWeaponSort.WeaponType,
			eWeaponSort.HP,
			eWeaponSort.Atk,
			eWeaponSort.Def,
			eWeaponSort.MAtk,
			eWeaponSort.MDef,
			eWeaponSort.Agi,
			eWeaponSort.Luck,
			eWeaponSort.Care,
			eWeaponSort.Favorite,
			eWeaponSort.Serial,
			eWeaponSort.Material,	// ドリルに使用切り替え
			eWeaponSort.CanDrill,
			eWeaponSort.Time,
			eWeaponSort.Max,
		};
		/// <summary>
		/// Stays −1 when the comparer's sort type is not in the table.
		/// </summary>
		private int m_WeaponSortIndex = -1;

		public cWeaponSortManager( cWeaponSortComparer.eSortScene sort_scene )
		{
			// ソートシーンの設定
			m_SortScene = sort_scene;
			// ソート用比較クラスの作成
			m_WeaponSortComparer = new cWeaponSortComparer( sort_scene );

			// ソートタイプのインデックス取得
			eWeaponSort sortType = m_WeaponSortComparer.SortType;
			// Linear search; the first match wins.
			for ( int i = 0; i < m_WeaponSort.Length; i++ )
			{
				if ( sortType == m_WeaponSort[i] )
				{
					m_WeaponSortIndex = i;
					break;
				}
			}
		}

		/// <summary>並び替え対象シーンの取得</summary>
		public cWeaponSortComparer.eSortScene SortScene { get { return m_SortScene; } }

		/// <summary>並び替えテーブルの取得</summary>
		public eWeaponSort[] SortTypeList { get { return m_WeaponSort; } }

		/// <summary>武器ソートのテキスト取得 Comparer内テキスト参照競合回避用</summary>
		public string GetSortName( eWeaponSort sortType )
		{
			return m_WeaponSortComparer.ToSortText( sortType );
		}

		/// <summary>ソート比較</summary>
		public int Compare( cWeapon x, cWeapon y )
		{
			// Each call wraps both weapons in new cWeaponSort objects.
			return m_WeaponSortComparer.Compare( new cWeaponSort( x ), new cWeaponSort( y ) );
		}

		/// <summary>ソート比較</summary>
		public int Compare( cWeaponSort x, cWeaponSort y )
		{
			return m_WeaponSortComparer.Compare( x, y );
		}

		/// <summary>武器ソートタイプ変更</summary>
		public void ChangeSort( int dir = 1 )
		{
			m_WeaponSortIndex += dir;
			// Forward trace over 18 entries: from Time at 16, +1 gives 17 (Max), which the second
			// check turns into 1 (Rare). From −1, +1 gives 0, the first check gives 17, and the
			// second gives 1.
			if ( m_WeaponSortIndex <= 0 )
			{
				m_WeaponSortIndex = m_WeaponSort.Length - 1;
			}
			if ( m_WeaponSortIndex >= m_WeaponSort.Length - 1 )
			{
				m_WeaponSortIndex = 1;
			}
			m_WeaponSortComparer.SortType = m_WeaponSort[m_WeaponSortIndex];
		}

		/// <summary>武器ソートタイプ変更</summary>
		public void ChangeSort( eWeaponSort sortType )
		{
			m_WeaponSortComparer.SortType = sortType;
			// A type that is not in the table sets the index to −1, and the next ChangeSort(1)
			// then lands on Rare.
			m_WeaponSortIndex = System.Array.IndexOf( m_WeaponSort, sortType );
		}

		/// <summary>ソートの表示テキストを取得</summary>
		public string SortText { get { return m_WeaponSortComparer.SortText; } }

		/// <summary>ソートタイプの取得</summary>
		public eWeaponSort SortType { get { return m_WeaponSortComparer.SortType; } }
	}
}
