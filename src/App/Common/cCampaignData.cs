/*
 * Describes one campaign read from a binary record: its time window, five short parameters, a link
 * target, a type and a flag word. Display text is looked up by the zero-padded ID. The bits of
 * m_Flag decide whether the campaign is open and whether advance or service notices exist.
 * InService, RemainingTime and AdvanceNoticeEnable compare the stored times with the game server
 * clock each time they are read, so their results change as server time moves on.
 */
using System;
using UnityEngine;
using Samurai.Network;

using Time = System.DateTime;

namespace Samurai.App.Common
{
	//------------------------------------------
	// キャンペーンデータ
	//  <Family>Campaign</Family>
	//------------------------------------------
	public class cCampaignData
	{
		/// <summary>
		/// Advance notice is enabled only while the start is fewer than this many whole days away.
		/// </summary>
		const int AdvanceNoticeDays = 3;

		public const int ParamMax = 5;

		/// <summary>
		/// Bits of m_Flag: bit 0 marks an advance notice, bit 1 marks a service notice and bit 2
		/// marks the campaign as open.
		/// </summary>
		public const int AdvanceNoticeFlag = 1;
		public const int ServiceNoticeFlag = 1 << 1;
		public const int OpenFlag = 1 << 2;

		int m_ID;
		eCampaignType m_Type;
		cTime m_StartTime;
		cTime m_EndTime;

		ushort   m_StartYear;
		byte   m_StartMonth;
		byte   m_StartDay;
		byte   m_StartHour;
		byte   m_StartMinute;
		ushort   m_EndYear;
		byte   m_EndMonth;
		byte   m_EndDay;
		byte   m_EndHour;
		byte   m_EndMinute;

		short[] m_Param;
		eLink m_Link;
		int m_Flag;
		int m_InfomationID;

		string m_Banner;

		public cCampaignData() { m_Param = new short[ParamMax]; }
		/// <summary>
		/// Returns null for ID 0; otherwise ID 12 reads key "HomeCampaignName012". Text below
		/// follows the same rule.
		/// </summary>
		public string Name { get { if (m_ID != 0) return Samurai.App.Text.Get("HomeCampaignName" + string.Format("{0:000}", m_ID)); return null; } }
		public string Text { get { if (m_ID != 0) return Samurai.App.Text.Get("HomeCampaignText" + string.Format("{0:000}", m_ID)); return null; } }
		public int ID { get { return m_ID; } }
		public eCampaignType Type { get { return m_Type; } }
		public cTime StartTime { get { return m_StartTime; } set { m_StartTime = value; } }
		public cTime EndTime { get { return m_EndTime; } set { m_EndTime = value; } }
		/// <summary>
		/// Valid indexes run from 0 to ParamMax - 1; any other index throws.
		/// </summary>
		public int getParam(int index) { return m_Param[index]; }
		/// <summary>
		/// Copies up to the shorter of the two lengths and truncates each int to short. Extra input
		/// values are ignored, and slots with no input keep their old values.
		/// </summary>
		public void updateParam(int[] param) { for (int i = 0; i < m_Param.Length && i < param.Length; ++i) m_Param[i] = (short)param[i]; }
		public eLink Link { get { return m_Link; } }
		/// <summary>
		/// Maps the link to a scene jump string. Information and unknown links give an empty
		/// string, and facility links go through getFacilityName.
		/// </summary>
		public string LinkName
		{
			get
			{
				switch (Link)
				{
					case eLink.Information: return string.Empty;
					case eLink.Gift: return "HomeGiftBox";
					case eLink.Gacha: return "HomeGacha";
					case eLink.Shop: return "HomeMyPageStore";
					case eLink.StoryQuest: return "HomeQuestSelect?Argument=0";
					case eLink.CharaQuest: return "HomeQuestSelect?Argument=1";
					case eLink.EventQuest: return "HomeQuestSelect?Argument=2";
					case eLink.MultiPlay: return "HomeMultiPlay";
					case eLink.Pharmacy: return getFacilityName(eFacility.Pharmacy, "HomePharmacy");
					case eLink.Market: return getFacilityName(eFacility.Market, "HomeMarket");
					case eLink.Store: return getFacilityName(eFacility.Store, "HomeStore");
					case eLink.Training: return getFacilityName(eFacility.Training, "HomeTraining");
					case eLink.Spa: return "HomeSpa";
					case eLink.Smith: return getFacilityName(eFacility.Smith, "HomeSmith");
					case eLink.Casino: return getFacilityName(eFacility.Casino, "HomeCasino");
					case eLink.Samurai: return "HomeUnitGrowthDetail";
					case eLink.InfinityQuest: return "TowerMain";
					case eLink.PVP: return "PVPMain";
					default: return string.Empty;
				}
			}
		}
		public int InfomationID { get { return m_InfomationID; } }
		string getFacilityName(eFacility id, string jump)
		{
			cGameParamManager p = cGameManager.GetInstance().ParamManager;
			Samurai.App.Home.cFacilityBase facility = p.getFacility(id);
			// Falls back to "HomeMain" when the player's level is below the facility's open level,
			// so a link never jumps to a locked facility.
			return p.Player.Level >= facility.OpenLevel ? jump : "HomeMain";
		}
		public bool InService
		{
			get
			{
				// A campaign without the open bit is never in service, whatever its times.
				if (IsOpen)
				{
					// These three types count as in service while open, without any time window
					// check.
					if (Type == eCampaignType.No007 || Type == eCampaignType.No015 || Type == eCampaignType.No016)
						return true;

					cTime now = cGameManager.GetInstance().ParamManager.GameServer.Time;
					if (now.compare(StartTime) <= 0 && now.compare(EndTime) > 0)
						return m_Type != eCampaignType.No006 || cGameManager.GetInstance().ParamManager.TutorialTable.checkNovice(now, m_Param[1]);
				}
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

		public string Banner { get { return m_Banner; } }

		/// <summary>
		/// The setter changes only the open bit and leaves both notice bits untouched.
		/// </summary>
		public bool IsOpen { get { return (m_Flag & OpenFlag) != 0; } set { if (value) m_Flag |= OpenFlag; else m_Flag &= ~OpenFlag; } }
		public bool HasAdvanceNotice { get { return (m_Flag & AdvanceNoticeFlag) != 0; } }
		public bool HasServiceNotice { get { return (m_Flag & ServiceNoticeFlag) != 0; } }
		public string AdvanceNotice { get { if (HasAdvanceNotice) return Samurai.App.Text.Get("HomeCampaignNoticeA" + string.Format("{0:000}", m_ID)); return null; } }
		public string ServiceNotice { get { if (HasServiceNotice) return Samurai.App.Text.Get("HomeCampaignNoticeB" + string.Format("{0:000}", m_ID)); return null; } }
		public bool AdvanceNoticeEnable
		{
			get
			{
				if (HasAdvanceNotice)
				{
                    cTime now = cGameManager.GetInstance().ParamManager.GameServer.Time;
					// TimeSpan.Days truncates, so a gap of 2 days 23 hours yields 2 and still
					// enables the notice.
					if (StartTime.compare(now) < 0) return StartTime.diff(now).Days < AdvanceNoticeDays;
				}
				return false;
			}
		}
		/// <summary>
		/// A service notice shows only while the campaign itself is in service.
		/// </summary>
		public bool ServiceNoticeEnable { get { return HasServiceNotice && InService; } }

		/// <summary>
		/// Reads the record in a fixed layout: the start date, then the end date, each as a ushort
		/// year followed by byte month, day, hour and minute. Then come five shorts, link and type
		/// as shorts, the flag as a ushort, the information ID as an int, and the banner string.
		/// </summary>
		public void load(int id, cBinaryReader reader)
		{
			m_ID = id;
			int start_year = reader.getUShort();
			int start_month = reader.getByte();
			int start_day = reader.getByte();
			int start_hour = reader.getByte();
			int start_minute = reader.getByte();
			int end_year = (ushort)reader.getUShort();
			int end_month = reader.getByte();
			int end_day = reader.getByte();
			int end_hour = reader.getByte();
			int end_minute = reader.getByte();
			// Seconds are not stored, so both times are built with 0 seconds.
			m_StartTime = new cTime(start_year, start_month, start_day, start_hour, start_minute, 0);
			m_EndTime   = new cTime(end_year, end_month, end_day, end_hour, end_minute, 0);
			for (int i = 0; i < ParamMax; ++i)
			{
				m_Param[i] = reader.getShort();
			}
			m_Link = (eLink)reader.getShort();
			m_Type = (eCampaignType)reader.getShort();
			m_Flag = reader.getUShort();
			m_InfomationID = reader.getInt();
			m_Banner = reader.getString();
		}
    }
}
