using UnityEngine;

namespace Samurai.UI
{
	/// <summary>
	/// [機能]
	/// 入力フォーム(InputView)の内容を保存するコンポーネント
	/// 次回の対象入力フォームの中身を設定する事を想定しています
	/// </summary>
	// Token: 0x020021F9 RID: 8697
	[AddComponentMenu("Samurai/UI/SaveInputText")]
	public class cMbUISaveInputText : aMb
	{
		// Token: 0x0600D3A2 RID: 54178 RVA: 0x00028515 File Offset: 0x00026715
		public void Start()
		{
			// Requires a UIInput on the same object; SaveText throws if it is missing.
			this.m_Input = base.gameObject.GetComponent<UIInput>();
		}

		// Token: 0x0600D3A3 RID: 54179 RVA: 0x00028528 File Offset: 0x00026728
		public void SaveText()
		{
			// savedAs stores the text under a key for the next time this input is shown; the field
			// is then cleared.
			this.m_Input.savedAs = this.m_Input.value;
			this.m_Input.value = string.Empty;
		}

		// Token: 0x0600D3A4 RID: 54180 RVA: 0x00028554 File Offset: 0x00026754
		public void SaveText_KeepValue()
		{
			this.m_Input.savedAs = this.m_Input.value;
		}

		// Token: 0x0400E189 RID: 57737
		private UIInput m_Input;
	}
}
