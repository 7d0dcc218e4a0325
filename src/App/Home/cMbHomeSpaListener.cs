/*
 * Records which home spa screen button was pressed most recently. The OnPush handlers are invoked
 * by UI button events; each stores a value in m_Button, and spa selection also stores the chosen
 * spa. The screen polls the isPress methods and calls resetButtonInfo once it has acted on a
 * press. A new press overwrites the previous one, so only the latest unhandled press is kept.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.Sound;
using Samurai.App;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 本陣ボタン
	/// </summary>
	[AddComponentMenu("Samurai/UI/HomeSpaListener")]
	public class cMbHomeSpaListener : aMb
	{
		public enum eButton
		{
			None = 0,
			Bathing,
			SelectSpa,
			Cancel,
			Return,
			DialogOK,
			DialogNG,
			Menu
		}

		/// <summary>
		/// None means no press is pending; it is both the starting state and the value
		/// resetButtonInfo restores.
		/// </summary>
		private eButton		m_Button = eButton.None;
		/// <summary>
		/// Assigned only by OnPushSelectSpa; until then it holds eSpa's default value.
		/// </summary>
		private eSpa		m_PlaceNum;

		public eSpa	PlaceNum	{ get { return m_PlaceNum; } }
		
		public bool isPressReturn ()	{ return (m_Button == eButton.Return     ? true : false ); } 
		public bool isPressBathing ()	{ return (m_Button == eButton.Bathing    ? true : false ); }
		public bool isPressSelectSpa ()	{ return (m_Button == eButton.SelectSpa  ? true : false ); }
		public bool isPressCancel ()	{ return (m_Button == eButton.Cancel     ? true : false ); }
		public bool isPressDialogOK ()	{ return (m_Button == eButton.DialogOK   ? true : false ); }
		public bool isPressDialogNG ()	{ return (m_Button == eButton.DialogNG   ? true : false ); }
		public bool isPressMenu ()		{ return (m_Button == eButton.Menu       ? true : false ); }
		public bool isPressNone ()		{ return (m_Button == eButton.None       ? true : false ); }

		public void resetButtonInfo()	{ m_Button = eButton.None; }
		
		public void OnPushReturn ()				{ m_Button = eButton.Return;     }
		public void OnPushBathing ()			{ m_Button = eButton.Bathing;    }
		public void OnPushSelectSpa ()			{ m_Button = eButton.SelectSpa;  
			// The pressed button's GameObject name must be an integer: "1" selects No2, "2"
			// selects No3, and "0" or any other number selects No1. A non-numeric name makes
			// int.Parse throw, after m_Button has already been set to SelectSpa.
			switch( int.Parse( UIButton.current.name ) )
			{
			default:
			case 0:	m_PlaceNum = eSpa.No1;	break;
			case 1:	m_PlaceNum = eSpa.No2;	break;
			case 2:	m_PlaceNum = eSpa.No3;	break;
			}
		}
		public void OnPushCancel ()				{ m_Button = eButton.Cancel;     }
		public void OnPushDialogOK ()			{ m_Button = eButton.DialogOK;   }
		public void OnPushDialogNG ()			{ m_Button = eButton.DialogNG;   }
		public void OnPushMenu ()				{ m_Button = eButton.Menu;       }
	}
}
