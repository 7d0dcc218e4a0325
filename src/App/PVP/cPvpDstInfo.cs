/*
 * Stores a battle replay: a list of log strings, a queue of actions, the win flag and four
 * survival flags per side. AddQueue also writes a numbered log line for each action. Dequeue takes
 * actions first in, first out from index 0. GetLog and GetQueue return null for an empty list or
 * an index at or past the end.
 */
namespace Samurai.App.Pvp
{
    using System;
    using System.Collections;

	/// <summary>
	///	・戦闘リプレイ用の戦闘ログとアクション情報を格納するクラス。
	/// </summary>

	public class cPvpDstInfo
    {
		private bool				m_Victory;		//勝敗
		private ArrayList			m_Log		= new ArrayList();	//SrcとなるLogを格納する配列
		private ArrayList			m_QueueList	= new ArrayList();	//Srcをもとになにをするかを格納する

		/// <summary>
		/// Fixed at four entries per side, and Clear does not reset them.
		/// </summary>
		private bool[]				m_PlayerSurvival = new bool[ 4 ];
		private bool[]				m_RivalSurvival = new bool[ 4 ];

		public bool Victory
        {
            set { m_Victory = value; }
            get { return m_Victory; }
        }



        public ArrayList Log
        {
			get { return m_Log; }
		}

        public ArrayList QueueList
        {
			get { return m_QueueList; }
		}

		public bool[] PlayerSurvival { get { return m_PlayerSurvival; } }
		public bool[] RivalSurvival { get { return m_RivalSurvival; } }

		public void Clear()
        {
            ClearLog();
			ClearQueue();
		}

		/// <summary>
		/// 戦闘Logの格納
		/// </summary>
		public void AddLog(string log)
        {
            if(m_Log == null)
            {
				m_Log = new ArrayList();
            }

			Log.Add(log);
            Debug.Log(eTTY.Battle,log);
        }

        public string GetLog(int index)
        {
            if (m_Log == null)
            {
                return null;
            }

            if (m_Log.Count == 0)
            {
				return null;
            }

            // An index equal to or greater than the count returns null.
            if (m_Log.Count <= index)
            {
				return null;
            }

			return (string)m_Log[index];
        }

		/// <summary>
		/// Separates entries with a blank line and ends with "Result:WIN" or "Result:LOSE" from
		/// m_Victory. It returns null when there are no log entries.
		/// </summary>
		public string GetLog_All()
		{
			if (m_Log.Count == 0)
			{
				return null;
			}

			string ret = string.Empty;
			foreach(var i in m_Log)
			{
				ret += i + "\n\n";
			}
			ret += string.Format("Result:{0}", m_Victory ? "WIN" : "LOSE");
			return ret;
		}

		/// <summary>
		/// Logクリア
		/// </summary>
		public void ClearLog()
        {
			m_Log.Clear();
        }

		/// <summary>
		/// 実行するアクション情報の格納
		/// </summary>
		public void AddQueue(Battle.cPvpActionQueue queue)
		{
			if(m_QueueList == null)
			{
				m_QueueList = new ArrayList();
			}
			m_QueueList.Add(queue);
			// The number in the log line is the queue length after this add, so the first queued
			// action is logged as 1.
			var log = string.Format("PVP:Queue:{0}:{1}", m_QueueList.Count, queue.ToString());
			AddLog(log);
		}

		/// <summary>
		/// アクション情報の取得
		/// </summary>
		public Battle.cPvpActionQueue GetQueue(int index)
		{
			if(m_QueueList == null)
			{
				return null;
			}

			if(m_QueueList.Count == 0)
			{
				return null;
			}

			if(m_QueueList.Count <= index)
			{
				return null;
			}

			var ret = (Battle.cPvpActionQueue)m_QueueList[index];
			if(ret == null)
			{
				return null;
			}
			return ret;
		}

		/// <summary>
		/// Queueから一件取り出す
		/// </summary>
		public Battle.cPvpActionQueue Dequeue()
		{
			if(m_QueueList == null)
			{
				return null;
			}

			if(m_QueueList.Count == 0)
			{
				return null;
			}

			var ret = GetQueue(0);
			// RemoveAt(0) shifts every remaining element forward one place.
			m_QueueList.RemoveAt(0);

			return ret;
		}

		/// <summary>
		/// Queueをクリアする
		/// </summary>
		public void ClearQueue()
		{
			m_QueueList.Clear();
		}

	}
}
