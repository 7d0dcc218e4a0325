/*
 * Tracks which samurai sort order is active and lets the player step through the orders. The
 * constructor builds a cSamuraiSortComparer for the given scene and finds the comparer's starting
 * type in m_SamuraiSort. ChangeSort either steps through that array with wrap-around or jumps
 * straight to a given type, and it writes the result into the comparer. Compare, SortText and
 * SortType forward to that comparer, so a list sorted through Compare follows whatever order was
 * chosen last.
 */
using System.Collections.Generic;
using Samurai.App.Common;

namespace Samurai
{
	namespace App.Home
	{
		/// <summary>
		/// ソートの管理クラス.
		/// </summary>
		public class cSamuraiSortManager{
			private cSamuraiSortComparer.eSortScene m_SortScene;
			private cSamuraiSortComparer	m_SamuraiSortComparer;
			/// <summary>
			/// The array has 25 entries. None at index 0 and Max at index 24 are markers, so
			/// stepping cycles over indices 1 to 23, Rare through SamuraiType.
			/// </summary>
			private eSamuraiSort[]			m_SamuraiSort = new eSamuraiSort[]{
																eSamuraiSort.None,
																eSamuraiSort.Rare,
																eSamuraiSort.Level,
																eSamuraiSort.Rank,
																eSamuraiSort.Grade,
																eSamuraiSort.Element,
																eSamuraiSort.SLuck,
																eSamuraiSort.Cost,
																eSamuraiSort.WeaponType,
																eSamuraiSort.HP,
																eSamuraiSort.Power,
																eSamuraiSort.Atk,
																eSamuraiSort.Def,
																eSamuraiSort.MAtk,
																eSamuraiSort.MDef,
																eSamuraiSort.Agi,
																eSamuraiSort.Luck,
																eSamuraiSort.Care,
																eSamuraiSort.Favorite,
																eSamuraiSort.Serial,
																eSamuraiSort.Material,
																eSamuraiSort.Type,
																eSamuraiSort.Count,
																eSamuraiSort.SamuraiType,
																eSamuraiSort.Max
																};
			/// <summary>
			/// The index stays -1 when the comparer's starting type is not found in the array.
			/// </summary>
			private int						m_SamuraiSortIndex	= -1;	// 現在のソートのインデックス.			
			
			public cSamuraiSortManager( cSamuraiSortComparer.eSortScene sort_scene = cSamuraiSortComparer.eSortScene.SamuraiList )
			{
				this.m_SortScene = sort_scene;
				this.m_SamuraiSortComparer = new cSamuraiSortComparer( true, m_SortScene );
				
				// 現在のソートを決める.
				eSamuraiSort	type = this.m_SamuraiSortComparer.SortType;
				
				// The search stops at the first match, so a duplicated entry would always resolve
				// to its earlier position.
				for( int i = 0; i < m_SamuraiSort.Length; ++i )
				{
					if( type == this.m_SamuraiSort[ i ] )
					{
						this.m_SamuraiSortIndex = i;
						break;
					}
				}
			}

			/// <summary>
			/// ソートシーン.
			/// </summary>
			public cSamuraiSortComparer.eSortScene		SortScene
			{
				get{ return this.m_SortScene; }
			}

			/// <summary>
			/// ソートの順番(配列).
			/// </summary>
			public eSamuraiSort[]		SortTypeList
			{
				get{ return this.m_SamuraiSort; }
			}

			/// <summary>
			/// ソートのテキスト取得.
			/// </summary>
			public string GetSortName( eSamuraiSort sortType )
			{
				return this.m_SamuraiSortComparer.ToSortText( sortType );
			}
			
			/// <summary>
			/// ソートのテキスト取得.
			/// </summary>
			private List<string> GetSortText()
			{
				List<string>	list = new List<string>();
				for( int i = 0; i < m_SamuraiSort.Length; ++i )
				{
					eSamuraiSort sortType = m_SamuraiSort[ i ];
					string	text = this.m_SamuraiSortComparer.ToSortText( sortType );
					
					list.Add( text );
					
					UnityEngine.Debug.Log( text );
				}

				return list;
			}

			/// <summary>
			/// Sort用の比較関数.
			/// </summary>
			public int Compare( cSamurai x, cSamurai y )
			{
				return this.m_SamuraiSortComparer.Compare( x, y );
			}
			
			/// <summary>
			/// ソートの切り替えで使用.
			/// </summary>
			public void ChangeSort( int dir = 1 )
			{
				// The index wraps within 1 to 23. SamuraiType (23) plus 1 gives 24, which becomes
				// 1 (Rare). Rare minus 1 gives 0, which becomes 23. A larger step such as 2 from
				// index 22 also reaches 24 and lands on 1, not 2.
				this.m_SamuraiSortIndex += dir;
				if( this.m_SamuraiSortIndex <= 0 )
				{
					this.m_SamuraiSortIndex = this.m_SamuraiSort.Length-2;
				}
				if( this.m_SamuraiSortIndex >= this.m_SamuraiSort.Length-1 )
				{
					this.m_SamuraiSortIndex = 1;
				}
				// The comparer takes the new type only after the index has been wrapped, so it
				// never receives None or Max from this overload.
				this.m_SamuraiSortComparer.SortType = this.m_SamuraiSort[ this.m_SamuraiSortIndex ];
			}

			/// <summary>
			/// 指定のソートに切り替える.
			/// </summary>
			public void ChangeSort( eSamuraiSort sortType )
			{
				// The comparer takes the given type even when it is not in the array.
				this.m_SamuraiSortComparer.SortType = sortType;
				// In that case IndexOf returns -1, and the next ChangeSort(1) moves to 0 and wraps
				// to SamuraiType.
				this.m_SamuraiSortIndex = System.Array.IndexOf( this.m_SamuraiSort, sortType );
			}

			/// <summary>
			/// ソートテキスト取得.
			/// </summary>
			public string			SortText
			{
				get{ return this.m_SamuraiSortComparer.SortText; }
			}

			/// <summary>
			/// ソートタイプ.
			/// </summary>
			public eSamuraiSort		SortType
			{
				get{ return this.m_SamuraiSortComparer.SortType; }
			}
		}	
	}
}
