/*
 * Connects a UIGrid's custom sort hook to a samurai or weapon sort manager, so that grid children
 * are ordered by the manager's current mode. Each comparison maps a child Transform to its data in
 * one of two ways. With a thumbnail array, it indexes the array by the child's sibling index;
 * without one, it parses the child's name as a serial and looks it up on the player. Changing the
 * mode updates only the manager, and the new order applies the next time the grid sorts.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Home
{	
	// Grid並び替え(侍)クラス
	public class cGridItemSort {
		// グリッド
		private UIGrid m_grid;
		// プレイヤー情報
		private cPlayer m_Player;
		// サムライサムネリスト
		private cPrefabControllerCommonSamuraiThumb[] m_SamuraiThumb;
		// soter manager
		private cSamuraiSortManager	m_SamuraiSortManager;

		// コンストラクタ
		public cGridItemSort (UIGrid grid, cPrefabControllerCommonSamuraiThumb[] thumb_list = null){
			m_Player = cGameManager.GetInstance().ParamManager.Player;

			SetGrid(grid);
			m_SamuraiThumb = thumb_list;

			this.m_SamuraiSortManager = new cSamuraiSortManager(cSamuraiSortComparer.eSortScene.SamuraiList);
		}
		
		// サムネリストセット
		public void SetThumbList(cPrefabControllerCommonSamuraiThumb[] thumb_list)
		{
			m_SamuraiThumb = thumb_list;
		}
		
		// グリッドのセット
		public void SetGrid(UIGrid grid)
		{
			// Setting the grid to Custom sorting is what makes it call SortByCustom; a null grid
			// is stored without any hook.
			m_grid = grid;
			if(m_grid!=null)
			{
				m_grid.sorting = UIGrid.Sorting.Custom;
				m_grid.onCustomSort = SortByCustom;
			}
		}

		public cSamuraiSortManager SortManager{
			get{return m_SamuraiSortManager;}
		}

		// カスタム順序ソート
		public int SortByCustom(Transform a, Transform b) {

			cSamurai a_samurai, b_samurai;

			if(m_SamuraiThumb != null)
			{
				// The thumbnail array must be in the same order as the grid's children, because a
				// child's sibling index is used directly as the array index.
				a_samurai = m_SamuraiThumb[a.GetSiblingIndex()].Samurai;
				b_samurai = m_SamuraiThumb[b.GetSiblingIndex()].Samurai;
			}
			else
			{
				int a_id;
				// A child whose name is not a number compares as 0 against any other child.
				if(!int.TryParse(a.name, out a_id))
				{
					return 0;
				}
				int b_id;
				if(!int.TryParse(b.name, out b_id))
				{
					return 0;
				}
				
				// The parsed name is used as the samurai's serial for the player lookup.
				a_samurai = m_Player.findSamurai((uint)a_id);
				b_samurai = m_Player.findSamurai((uint)b_id);
			}

			return m_SamuraiSortManager.Compare(a_samurai, b_samurai);
		}
	
	
		// ソートモードを変更する
		public void ChangeSortMode(eSamuraiSort sortType) {
			this.m_SamuraiSortManager.ChangeSort(sortType);
		}
		
		public string text{
			get{
				return this.m_SamuraiSortManager.SortText;
			}
		}
		
		public eSamuraiSort SortType{
			get{
				return this.m_SamuraiSortManager.SortType;
			}
		}
	}
	
	// Grid並び替え設定(武器)クラス
	public class cGridWeaponItemSort {
		// グリッド
		private UIGrid m_grid;
		// プレイヤー情報
		private cPlayer m_Player;
		// ThumbPrefabControllerList
		private cPrefabControllerCommonItemThumb[] m_WeaponThumb;
		// ソートマネージャー
		private cWeaponSortManager m_WeaponSortManager;

		// コンストラクタ
		public cGridWeaponItemSort (UIGrid grid, cPrefabControllerCommonItemThumb[] thumb_list = null){
			m_Player = cGameManager.GetInstance().ParamManager.Player;
			m_grid = grid;
			if(m_grid!=null)
			{
				m_grid.sorting = UIGrid.Sorting.Custom;
				m_grid.onCustomSort = SortByCustom;
			}

			// This class has no method to swap the grid later, so the grid passed here stays
			// hooked for the object's lifetime.
			m_WeaponThumb = thumb_list;

			this.m_WeaponSortManager = new cWeaponSortManager(cWeaponSortComparer.eSortScene.WeaponList);
		}
		
		// サムネリストセット
		public void SetThumbList(cPrefabControllerCommonItemThumb[] thumb_list)
		{
			m_WeaponThumb = thumb_list;
		}

		public cWeaponSortManager SortManager{
			get{return this.m_WeaponSortManager;}
		}
		
		// カスタム順序ソート
		public int SortByCustom(Transform a, Transform b) {

			cWeapon a_weapon, b_weapon;

			if(m_WeaponThumb != null)
			{
				// As with samurai, thumbnails are indexed by each child's sibling index.
				a_weapon = m_WeaponThumb[a.GetSiblingIndex()].Weapon;
				b_weapon = m_WeaponThumb[b.GetSiblingIndex()].Weapon;
			}
			else
			{
				int a_id;
				if(!int.TryParse(a.name, out a_id))
				{
					return 0;
				}
				int b_id;
				if(!int.TryParse(b.name, out b_id))
				{
					return 0;
				}
				
				a_weapon = m_Player.findWeapon((uint)a_id);
				b_weapon = m_Player.findWeapon((uint)b_id);
			}

			return m_WeaponSortManager.Compare(a_weapon, b_weapon);
		}
	
		// 現在のソートモードを変更する(nSortに従って順送り)
		public void changeSortMode(int dir = 1)
		{
			// Moves to another sort mode by passing dir to the manager, 1 by default.
			this.m_WeaponSortManager.ChangeSort(dir);
		}

		// ソートモードを変更する
		public void ChangeSortMode(eWeaponSort sortMode)
		{
			this.m_WeaponSortManager.ChangeSort(sortMode);
		}

		public string text{
			get{
				return this.m_WeaponSortManager.SortText;
			}
		}
		
		public eWeaponSort SortType{
			get{
				return this.m_WeaponSortManager.SortType;
			}
		}
	}
}
