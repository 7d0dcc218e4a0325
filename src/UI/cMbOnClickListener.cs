/*
 * When its object is clicked, and only if both are set, passes the URL found in m_Label at the
 * last touch's world position to the callback given to SetCallback.
 */
using UnityEngine;

namespace Samurai.UI {
	[AddComponentMenu("Samurai/UI/OnClickListener")]
	public class cMbOnClickListener : aMb
	{
		public delegate void Callback(string text);

		public UILabel m_Label;
		private Callback m_Callback;

		public void SetCallback(Callback func)
		{
			m_Callback = func;
		}

		public void Start()
		{
		}
		void OnClick()
		{
			if(m_Callback!=null && m_Label!=null)
				m_Callback.Invoke(m_Label.GetUrlAtPosition(UICamera.lastWorldPosition));
		}
	}
}
