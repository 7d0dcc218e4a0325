/*
 * Places GameObjects into a fixed, inspector-set array of slot objects in fill order, parenting
 * each added object to the next free slot. m_Count and m_Child track occupancy together, and
 * removing an object shifts every later child one slot forward. Subclasses override OnChange and
 * Reposition to react to changes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Samurai.UI
{
	[AddComponentMenu("Samurai/UI/cMbUIFreeSlot")]
	public class cMbUIFreeSlot : aMb
	{
		[SerializeField]
		// スロットの数だけオブジェクトを設定
		private GameObject[] m_Slot;
		private int m_Count = 0;
		private List<GameObject> m_Child = new List<GameObject>();

		/// <summary>
		/// 開いているスロットにオブジェクトをセットします
		/// </summary>
		/// <param name="gb"></param>
		public void AddToSlot(GameObject gb, bool resetTransform = true)
		{
			// When every slot is taken, the object is dropped without being recorded in m_Child or
			// reparented.
			if(m_Count >= m_Slot.Length)
			{
				// スロットがいっぱい
				return;
			}

			m_Child.Add(gb);

			if(resetTransform == true)
			{
				CSTransform.SetParentAndResetTransform(gb, m_Slot[m_Count], true);
			}
			else
			{
				CSTransform.SetParent(gb, m_Slot[m_Count], true);
			}
			m_Count++;

			OnChange();
		}

		/// <summary>
		/// オブジェクトを削除します
		/// </summary>
		/// <param name="gb"></param>
		public void RemoveFromSlot(GameObject gb)
		{
			// Matches by reference, and an object that was never added leaves everything
			// unchanged. Unlike AddToSlot, removal does not call OnChange.
			int index = m_Child.FindIndex(gb2 => gb == gb2);
			if(index < 0)
			{
				return;
			}

			m_Child.RemoveAt(index);
			if(m_Count > 0)
			{
				m_Count--;
			}
			// With children A, B and C in slots 0, 1 and 2, removing B reparents C into slot 1 and
			// keeps C's local transform.
			for(int no=index;no<m_Child.Count && no<m_Slot.Length ;no++)
			{
				// 前の要素がなくなったぶん、前にずらす
				CSTransform.SetParentNoChangeLocalTransform(m_Child[no], m_Slot[no], true);
			}
		}

		/// <summary>
		/// 指定のスロットオブジェクトを取得
		/// </summary>
		public GameObject GetSlot(int index)
		{
			// Any index outside the slot array returns null instead of throwing.
			if(0<=index && index <m_Slot.Length)
			{
				return m_Slot[index];
			}
			return null;
		}

		/// <summary>
		/// 子オブジェクトに変更があったときに呼ばれる
		/// リポジションを自分でコールするといくつか付随的な処理を省略できる
		/// </summary>
		protected virtual void OnChange()
		{}

		/// <summary>
		/// 適度にリポジションを行う
		/// </summary>
		[ContextMenu("Execute")]
		protected virtual void Reposition()
		{}
	}
}
