/*
 * Queues notices and shows them through the generic UI. Execute first registers every mission
 * notice with the UI and starts their display once. It then shows the other notices one dialog at
 * a time, waiting for each to close, and finally empties the queue. SetUI must be called before
 * Execute.
 */
namespace Samurai.App.Common
{
	using System.Collections;

	using Samurai.App.Generic;

	public class cGameNotice
	{
		private cSceneControllerGenericMain m_GenericUI;

		private System.Collections.ArrayList m_List;

		public cGameNotice()
		{
			m_List = new System.Collections.ArrayList();
		}

		public void SetUI( cSceneControllerGenericMain GenericUI )
		{
			m_GenericUI = GenericUI;
		}

		public bool Check()
		{
			return (m_List.Count > 0);
		}

		public IEnumerator Execute()
		{
			int missions = 0;
			foreach (cGameNotice.sData it in m_List)
			{
				if (it.Mission == true)
				{
					m_GenericUI.EntryMissionClear(it.Text);
					missions++;
				}
			}

			if(missions > 0)
				m_GenericUI.KickMissionClear();

			// Iterates over a copy, so a notice added while a dialog is open does not break the
			// loop.
			foreach( cGameNotice.sData it in m_List.ToArray() )
			{
				if (it.Mission == false)
				{
					m_GenericUI.ShowCommonDialog(it.Title, it.Text, 3, false);

					while (m_GenericUI.IsShowDialog == true) yield return null;
				}
			}

			m_List.Clear();
		}

		//============================================================================
		//============================================================================
		public void Add( string title, string text, bool mission = false )
		{
			m_List.Add( new cGameNotice.sData( title, text, mission ) );
		}

		//============================================================================
		//============================================================================
		private struct sData
		{
			public string Title;
			public string Text;
			public bool Mission;
			public sData( string title, string text, bool mission )
			{
				Title = title;
				Text = text;
				Mission = mission;
			}
		} // struct sData

	}
}
