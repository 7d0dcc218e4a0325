/*
 * Wraps one campaign information entry copied from a cCampaignParam and checks it against the game
 * server clock for service state and remaining time. A scene string that begins with "Info" is
 * treated as a link to an information page. For such a scene, Scene reports empty and InfomationID
 * parses the number after "id=".
 */
using System;
using Samurai.Network;

namespace Samurai.App.Common
{
	//------------------------------------------
	// インフォメーションデータ
	//  <Family>CampaignInfomation</Family>
	//  
	//------------------------------------------
	public class cCampaignInfomation
	{
		int m_ID;
		cTime m_Start;
		cTime m_End;
		string m_Scene;
		string m_Banner;
		int m_Priority;

		public cCampaignInfomation(cCampaignParam param)
		{
			// The constructor reuses Update, so both paths copy the same fields.
			Update(param);
		}

		public void Update(cCampaignParam param)
		{
			m_ID = param.ID;
			m_Start = new cTime(param.StartTime);
			m_End = new cTime(param.EndTime);
			m_Scene = param.Scene;
			m_Banner = param.Banner;
			m_Priority = param.Priority;
		}

		public int ID { get { return m_ID; } }
		public cTime StartTime { get { return m_Start; } }
		public cTime EndTime { get { return m_End; } }
		public string Scene { get { return m_Scene.IndexOf("Info") == 0 ? String.Empty : m_Scene; } }
		
		public int Priority { get { return m_Priority; } }

		public bool InService
		{
			get
			{
                cTime now = cGameManager.GetInstance().ParamManager.GameServer.Time;
                if (now.compare(StartTime) <= 0 && now.compare(EndTime) > 0) return true;
				return false;
			}
		}

        public TimeSpan RemainingTime
        {
            get
            {
                cTime now = cGameManager.GetInstance().ParamManager.GameServer.Time;
                return EndTime.diff(now);
            }
        }

		public String Banner { get { return m_Banner; } }

		/// <summary>
		/// For "Info?id=42", "id=" is found at 5, start becomes 8 and length 2, so "42" parses to
		/// 42. Returns -1 if the prefix is absent, if "id=" is missing or sits at position 0, or if
		/// nothing follows it. A non-numeric tail makes Int32.Parse throw.
		/// </summary>
		public int InfomationID
		{
			get
			{
				if (m_Scene.StartsWith("Info"))
				{
					int start = m_Scene.IndexOf("id=");
					if (start > 0)
					{
						start += 3;
						int length = m_Scene.Length - start;
						if (length > 0)
						{
							String idStr = m_Scene.Substring(start, length);
							return Int32.Parse(idStr);
						}
					}
				}
				return -1;
			}
		}
    }
}
