using UnityEngine;

namespace Samurai.App.Test
{
	/// <summary>
	/// 入力UIに登録する為の専用リスナークラス.(PopupList版)
	/// </summary>
	[AddComponentMenu("Samurai/Test/PopupListListener")]
	public class cMbPopupListListenerTest : aMb
	{	
		/// <summary>
		/// 入力値.
		/// </summary>
		[SerializeField]
		private int m_value;
		
		/// <summary>
		/// 前回入力値.
		/// </summary>
		private int m_prev;
		
		/// <summary>
		/// 外部用ゲッター.
		/// </summary>
		public int value
		{
			get { return m_value; }
		}
		
		/// <summary>
		/// 入力変更時のコールバック(OnValueChangeで登録してください).
		/// </summary>
		public void PopupListOnChange()
		{
			// UIPopupList.current is only set by NGUI during its change callback, so this must be
			// called from there.
			m_value = UIPopupList.current.valueInt;
		}
		
		/// <summary>
		/// 入力値が変更されたか.
		/// </summary>
		public bool isChanged()
		{
			// Reports a change until resetChangedFlag copies the value. Picking the same value
			// again is not seen.
			return m_value != m_prev;
		}
		
		/// <summary>
		/// 変更フラグをリセット(変更されていないという状態にする).
		/// </summary>
		public void resetChangedFlag()
		{
			m_prev = m_value;
		}
	}
}
