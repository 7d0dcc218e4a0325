/*
 * Plain data holder for one gift: title, text, time and the item it carries, all set and read
 * through properties with no checks.
 */
namespace Samurai.App.Common
{
	//######################################################################
	public class cGift
	{
		//==============================================================
		private string m_Title;
		private	string m_Text;
		private cTime m_Time;
		private	cItem m_Item;

		//==============================================================
		public cGift() {}

		public string	Title
		{
			get{ return m_Title; }
			set{ m_Title = value; }
		}

		public string	Text
		{
			get{ return m_Text; }
			set{ m_Text = value; }
		}

		public cTime	Time
		{
			get{ return m_Time; }
			set{ m_Time = value; }
		}

		/// <summary>
		/// May be null; nothing in this class requires an item.
		/// </summary>
		public cItem	Item
		{
			get{ return m_Item; }
			set{ m_Item = value; }
		}

	} // class cGift

	//######################################################################
}
