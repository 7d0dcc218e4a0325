/*
 * Tracks which rune sort order is active and lets the player step through the orders. The
 * constructor builds a cRuneSortComparer for the given scene and finds that comparer's starting
 * type in m_Sort. Both ChangeSort overloads move the index and pass the chosen type to the
 * comparer. Compare, SortText and SortType simply forward to that same comparer.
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
		public class cRuneSortManager
		{
			private cRuneSortComparer.eSortScene m_SortScene;
			private cRuneSortComparer	m_SortComparer;
			/// <summary>
			/// None and Max act as end markers: stepping cycles only through indices 1 to Length-2,
			/// Serial to Favorite.
			/// </summary>
			private eRuneSort[]			m_Sort = new eRuneSort[]{	eRuneSort.None,
																	eRuneSort.Serial,
																	eRuneSort.EffectType,
																	eRuneSort.Rare,
																	eRuneSort.Favorite,
																	eRuneSort.Max
																	};
			/// <summary>
			/// The index stays -1 when the comparer's starting type is not in m_Sort.
			/// </summary>
			private int					m_SortIndex	= -1;	// 現在のソートのインデックス.			
			
			public cRuneSortManager( cRuneSortComparer.eSortScene sort_scene = cRuneSortComparer.eSortScene.Default )
			{
				this.m_SortScene = sort_scene;
				this.m_SortComparer = new cRuneSortComparer(sort_scene);

				// 現在のソートを決める.
				eRuneSort type = this.m_SortComparer.SortType;
				
				for( int i = 0; i < m_Sort.Length; ++i )
				{
					if( type == this.m_Sort[ i ] )
					{
						this.m_SortIndex = i;
						break;
					}
				}
			}

			/// <summary>
			/// ソートシーン.
			/// </summary>
			public cRuneSortComparer.eSortScene		SortScene
			{
				get{ return this.m_SortScene; }
			}

			/// <summary>
			/// ソートの順番(配列).
			/// </summary>
			public eRuneSort[]		SortTypeList
			{
				get{ return this.m_Sort; }
			}

			/// <summary>
			/// ソートのテキスト取得.
			/// </summary>
			public string GetSortName( eRuneSort sortType )
			{
				return this.m_SortComparer.ToSortText( sortType );
			}
			
			/// <summary>
			/// ソートのテキスト取得.
			/// </summary>
			private List<string> GetSortText()
			{
				List<string>	list = new List<string>();
				for( int i = 0; i < m_Sort.Length; ++i )
				{
					eRuneSort sortType = m_Sort[ i ];
					string	text = this.m_SortComparer.ToSortText( sortType );
					
					list.Add( text );
					
					UnityEngine.Debug.Log( text );
				}

				return list;
			}

			/// <summary>
			/// Sort用の比較関数.
			/// </summary>
			public int Compare( cRune x, cRune y )
			{
				return this.m_SortComparer.Compare( x, y );
			}
			
			/// <summary>
			/// ソートの切り替えで使用.
			/// </summary>
			public void ChangeSort( int dir = 1 )
			{
				// The index wraps within 1 to 4 for this six-entry list. Favorite (4) plus 1 gives
				// 5, which becomes 1 (Serial). Serial minus 1 gives 0, which becomes 4. From -1
				// with dir 1 the index reaches 0 and also wraps to 4.
				this.m_SortIndex += dir;
				if( this.m_SortIndex <= 0 )
				{
					this.m_SortIndex = this.m_Sort.Length-2;
				}
				if( this.m_SortIndex >= this.m_Sort.Length-1 )
				{
					this.m_SortIndex = 1;
				}
				this.m_SortComparer.SortType = this.m_Sort[ this.m_SortIndex ];
			}

			/// <summary>
			/// 指定のソートに切り替える.
			/// </summary>
			public void ChangeSort( eRuneSort sortType )
			{
				this.m_SortComparer.SortType = sortType;
				// A type that is not in the list sets the index to -1, so the next ChangeSort(1)
				// wraps to Favorite.
				this.m_SortIndex = System.Array.IndexOf( this.m_Sort, sortType );
			}

			/// <summary>
			/// ソートテキスト取得.
			/// </summary>
			public string			SortText
			{
				get{ return this.m_SortComparer.SortText; }
			}

			/// <summary>
			/// ソートタイプ.
			/// </summary>
			public eRuneSort		SortType
			{
				get{ return this.m_SortComparer.SortType; }
			}
		}	
	}
}
