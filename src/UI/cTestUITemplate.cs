using UnityEngine;
using Samurai.UI;

namespace Samurai.UI
{
	public class cTestUITemplate : MonoBehaviour 
	{
		[SerializeField]
		private cMbUIControlButton m_Button = null;
		
		public void onClick_None()
		{
			setMode(eBtnInputMode.None);
		}
		public void onClick_Enable()
		{
			setMode(eBtnInputMode.Enable);
		}
		public void onClick_Disable()
		{
			setMode(eBtnInputMode.Disable);
		}
		public void onClick_TapDisable()
		{
			setMode(eBtnInputMode.TapDisable);
		}
		public void onClick_HoldOnly()
		{
			setMode(eBtnInputMode.HoldOnly);
		}
		public void onClick_Grayout()
		{
			setMode(eBtnInputMode.Grayout);
		}
		
		private void setMode(eBtnInputMode mode)
		{
			if( m_Button != null )
			{
				m_Button.Mode = mode;
			}
		}
	
	}
}
