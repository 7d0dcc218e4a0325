using UnityEngine;

namespace Samurai.App.Test
{
	/// <summary>
	/// 入力UIに登録する為の専用リスナークラス.
	/// </summary>
	[AddComponentMenu("Samurai/Test/TextAreaListener")]
	public class cMbTextAreaListenerTest : aMb
	{
		/// <summary>
		/// 入力値プール用.
		/// </summary>
		[SerializeField]
		private string m_value_pool;
		
		/// <summary>
		/// 入力値.
		/// </summary>
		[SerializeField]
		private int m_value;
		
		/// <summary>
		/// 文字列格納フラグ.
		/// </summary>
		private bool m_valueStringEnabled;
		
		/// <summary>
		/// 入力が変更されたか.
		/// </summary>
		private bool m_isChange;
		
		/// <summary>
		/// 外部用ゲッター.
		/// </summary>
		public int value
		{
			get { return m_value; }
		}
		
		/// <summary>
		/// 文字列格納フラグを取得or設定する.
		/// </summary>
		public bool valueStringEnabled
		{
			get { return m_valueStringEnabled; }
			set{ m_valueStringEnabled = value; }
		}
		
		/// <summary>
		/// 入力された文字列を取得する.
		/// </summary>
		public string valueString
		{
			get { return m_value_pool; }
		}
		
		/// <summary>
		/// 入力変更時のコールバック(OnValueChangeで登録してください).
		/// </summary>
		public void TextAreaOnChange()
		{
			m_value_pool = UIInput.current.value;
		}
		
		/// <summary>
		/// 入力値決定時のコールバック(OnSubmitで登録してください).
		/// </summary>
		public void TextAreaOnSubmit()
		{
			// In string mode any submit counts as a change. Otherwise only text that parses as an
			// int does, and failed parses leave m_isChange unchanged.
			if( m_valueStringEnabled )
			{
				m_isChange = true;
			}
			else
			{
				// TryParse writes 0 to m_value on failure.
				if( int.TryParse( m_value_pool ,out m_value ) )
				{
					m_isChange = true;
				}
			}
		}
		
		/// <summary>
		/// 入力値が変更されたか.
		/// </summary>
		public bool isChanged()
		{
			return m_isChange;
		}
		
		/// <summary>
		/// 変更フラグをリセット(変更されていないという状態にする).
		/// </summary>
		public void resetChangedFlag()
		{
			m_isChange = false;
		}
	}
}
