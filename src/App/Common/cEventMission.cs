/*
 * Tracks event mission progress for a variable number of missions read by load, each with its own
 * ID, type, parameters, time window, scene and title key. The hooks clearUniqueQuest,
 * getUniqueItem and killUniqueEnemy call check, which compares parameters for each in-window,
 * uncleared mission of the given type, adds to its count and marks it pending. send batches every
 * pending mission into a single server request. update takes server values for missions with
 * nothing pending and records that a sync happened. Lookups by ID go through find, a linear scan
 * that returns null for an unknown ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Common
{
	public class cEventMission
	{
		/// <summary>
		/// A reference type, so the object returned by find can be changed directly and the change
		/// shows up in m_Data.
		/// </summary>
		class cEventMissionData
		{
			public uint					ID;				// ID
			public eEventMissionType	Type;			// 種別
			public int					Param1;			// クリア条件
			public int					Param2;			// 拡張パラメータ1
			public int					Param3;			// 拡張パラメータ2
			public int					Param4;			// 拡張パラメータ3
			public eItemCategory		ItemCategory;	// 報酬カテゴリー
			public uint					ItemID;			// 報酬ID
			public int					Count;			// クリア数
			public bool					Clear;			// クリアしているかどうか
			public bool					Update;			// サーバーから取得した値を更新したかどうか
			public cTime				StartTime;		// 開始日
			public cTime				EndTime;		// 終了日
			public string				Scene;			// シーン名
			public string				Title;			// タイトル
		}

		cEventMissionData[]	m_Data;
		/// <summary>
		/// Number of loaded missions; until load runs it is zero, m_Data is null and every loop is
		/// skipped.
		/// </summary>
		int					m_Count;

		/// <summary>
		/// Set by update; checkSync reports it only when some mission is inside its window.
		/// </summary>
		bool				m_Sync;

		public cEventMission()
		{
		}

		// 開催中のミッションのID一覧を返す
		public int[] IDList
		{
			get{
				// Returns null rather than an empty array, both when nothing is loaded and when no
				// mission is inside its window.
				if( m_Count == 0 ){
					return null;
				}
				var list = new ArrayList();
				for( int i=0; i<m_Count; ++i ){
					if( checkOpened(m_Data[i]) ){
						list.Add((int)m_Data[i].ID);
					}
				}
				if( list.Count == 0 ){
					list = null;
					return null;
				}

				return (int[])list.ToArray( typeof(int) );
			}
		}
		// ミッションの進行状況
		private cMissionParam[]	MissionParam
		{
			get{
				if( m_Count == 0 ){
					return null;
				}
				var list = new ArrayList();
				for( int i=0; i<m_Count; ++i ){
					// Snapshot of the pending missions; send uses it both as the request body and
					// to match which entries were acknowledged.
					if( m_Data[i].Update ){
						var param = new cMissionParam();
						param.ID = m_Data[i].ID;
						param.Count = m_Data[i].Count;
						param.Clear = m_Data[i].Clear;
						list.Add(param);
					}
				}
				if( list.Count == 0 ){
					list = null;
					return null;
				}
				return (cMissionParam[])list.ToArray( typeof(cMissionParam) );
			}
		}

		private cEventMissionData find(uint id)
		{
			for( int i=0; i<m_Count; ++i ){
				if( m_Data[i].ID == id ){
					return m_Data[i];
				}
			}
			return null;
		}

		public void update(cMissionParam[] Param)
		{
			m_Sync = true;

			// Unknown IDs are ignored, and missions with a pending local change keep their own
			// count and Clear.
			foreach( var param in Param ){
				var data = find(param.ID);
				if( data != null && !data.Update ){
					data.Count = param.Count;
					data.Clear = param.Clear;
				}
			}
		}

		public void load(cBinaryReader reader)
		{
			// Record layout: ushort ID and type, four shorts, start and end each as a ushort year
			// and byte month, day, hour and minute, then ushort reward category and ID, then scene
			// and title strings; seconds are set to zero.
			m_Count = reader.getInt();
			m_Data = new cEventMissionData[m_Count];
			for( int i=0; i<m_Count; ++i ){
				m_Data[i] = new cEventMissionData();
				m_Data[i].ID			= (uint)reader.getUShort();
				m_Data[i].Type			= (eEventMissionType)reader.getUShort();
				m_Data[i].Param1		= (int)reader.getShort();
				m_Data[i].Param2		= (int)reader.getShort();
				m_Data[i].Param3		= (int)reader.getShort();
				m_Data[i].Param4		= (int)reader.getShort();
				uint bgY = (uint)reader.getUShort();
				uint bgM = (uint)reader.getByte();
				uint bgD = (uint)reader.getByte();
				uint bgH = (uint)reader.getByte();
				uint bgMi = (uint)reader.getByte();
				uint edY = (uint)reader.getUShort();
				uint edM = (uint)reader.getByte();
				uint edD = (uint)reader.getByte();
				uint edH = (uint)reader.getByte();
				uint edMi = (uint)reader.getByte();
				m_Data[i].StartTime		= new cTime((int)bgY, (int)bgM, (int)bgD, (int)bgH, (int)bgMi, 0);
				m_Data[i].EndTime		= new cTime((int)edY, (int)edM, (int)edD, (int)edH, (int)edMi, 0);
				m_Data[i].ItemCategory	= (eItemCategory)reader.getUShort();
				m_Data[i].ItemID		= (uint)reader.getUShort();
				m_Data[i].Count			= 0;

				m_Data[i].Scene			= reader.getString();
				m_Data[i].Title			= reader.getString();
			}
		}

		public bool getComplete(uint id)
		{
			cEventMissionData data = find(id);

			// The ID must belong to a loaded mission, because find returns null otherwise.
			return data.Clear && !data.Update;
		}

		public IEnumerator send()
		{
			if( m_Count == 0 ){
				yield break;
			}

			var Param = MissionParam;
			if( Param == null ){
				yield break;
			}

			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;

			// All pending missions go in one request, so a success clears the Update flag of each
			// mission still at the count it was sent with, and a failure keeps them all for a retry.
			yield return cGameManager.StartCoroutine(server.sendEventMission(Param));

			if( server.ResponseCode == eApiResponseCode.OK ){
				for( int i=0; i<m_Count; ++i ){
					if( m_Data[i].Update && System.Array.Exists(Param, p => p.ID == m_Data[i].ID && p.Count == m_Data[i].Count) ){
						m_Data[i].Update = false;
						if( m_Data[i].Clear ){
							notice(m_Data[i].ID);
						}
					}
				}
			}
		}

		private void notice(uint id)
		{
			string title		= Text.Get("EventMissionCompleteTitle");
			string description	= string.Format(Text.Get("EventMissionComplete"), getTitle(id));

			cGameManager.GetInstance().Notice.Add(title, description);
		}

		private void check(eEventMissionType type, int param2, int param3, int param4)
		{
			for( int i=0; i<m_Count; ++i ){
				// d is the stored object itself, so the changes below update m_Data directly.
				var d = m_Data[i];
				if( d.Type != type ){
					continue;
				}
				if( d.Clear ){
					continue;
				}
				if( !checkOpened(d) ){
					continue;
				}
				bool matched = false;
				switch( d.Type ){
				// クエストクリア
				case eEventMissionType.No001:
					// No001 adds one for each clear of the quest whose ID equals Param2.
					matched = (d.Param2 == param2);
					if( matched ){
						d.Count += 1;
					}
					break;
				// ユニークアイテム取得
				case eEventMissionType.No002:
					matched = (d.Param2 == param2 && d.Param3 == param3);
					if( matched ){
						d.Count += 1;
					}
					break;
				// ユニーク敵討伐
				case eEventMissionType.No003:
					matched = (d.Param2 == param2);
					if( matched ){
						// No003 adds the kill count passed in, e.g. 3 kills of the enemy in Param2
						// add 3; Clear is then checked against Param1.
						d.Count += param3;
					}
					break;
				}
				// Types other than the three handled never match, so their count never moves.
				if( matched ){
					d.Clear = (d.Count >= d.Param1);
					d.Update = true;
				}
			}
		}

		public cItem Reward( uint id )
		{
			cEventMissionData data = find(id);

			return new cItem(data.ItemCategory, data.ItemID);
		}

		public bool checkOpened(uint id)
		{
			return checkOpened(find(id));
		}
		private bool checkOpened(cEventMissionData data)
		{
			if( data != null ){
				var time = cGameManager.GetInstance().ParamManager.GameServer.Time;
				// A mission counts as opened when the server time compares at or below zero
				// against StartTime and above zero against EndTime, under cTime.compare's sign
				// convention; a null record is never opened.
				if( time.compare(data.StartTime) <= 0
				&&	time.compare(data.EndTime) > 0 ){
					return true;
				}
			}
			return false;
		}

		public void clearUniqueQuest(int qid)
		{
			//クエストをクリアした
			check(eEventMissionType.No001, qid, 0, 0);	// param2 : クエストID
		}

		public void getUniqueItem(cItem item)
		{
			//ユニークなアイテムを手に入れた
			check(eEventMissionType.No002, (int)item.Category, (int)item.ID, 0); // param2 : アイテムタイプ param3 : アイテムID
		}

		public void killUniqueEnemy(eEnemy eid, int count)
		{
			//ユニークな敵を倒した
			check(eEventMissionType.No003, (int)eid, count, 0);	// param2 : 敵ID param3 : 倒した数
		}

		public string getScene(uint id)
		{
			cEventMissionData data = find(id);
			// Returns an empty string rather than null when the mission has no scene.
			return (data.Scene != null) ? data.Scene : string.Empty;
		}

		public float getProgress(uint id, out int count, out int max)
		{
			cEventMissionData data = find(id);
			count	= data.Count;
			max		= data.Param1;

			// Clamped the same way as daily missions: 12 of 10 becomes 10 of 10 and 1.0.
			if( count > max ){
				count = max;
			}

			if( count <= 0 || max <= 0 ){
				return 0.0f;
			}

			return (float)count / (float)max;	// 達成済みならば1.0fになる
		}

		public string getTitle(uint id)
		{
			cEventMissionData data = find(id);
			// An empty title key adds nothing, so only the type text is shown; unknown types
			// return an empty string even when a title is set.
			string title = (!string.IsNullOrEmpty(data.Title)) ? Text.Get(data.Title) : string.Empty;

			switch( data.Type ){
			case eEventMissionType.No001:
				cQuestTable questTable = cGameManager.GetInstance().ParamManager.QuestTable;
				cQuestInfomation quest = questTable.get(data.Param2);
				string storyTitle = quest.StoryTitle + quest.Title;
				title += string.Format(Text.Get("EventMissionType001"), data.Param1, storyTitle);
				break;
			case eEventMissionType.No002:
				cItem item = new cItem((eItemCategory)data.Param2, (uint)data.Param3);
				// No002 names the item built from the category in Param2 and the ID in Param3.
				title += string.Format(Text.Get("EventMissionType002"), data.Param1, item.Name);
				break;
			case eEventMissionType.No003:
				cEnemyData enemy = cGameManager.GetInstance().ParamManager.getEnemyData((eEnemy)data.Param2);
				title += string.Format(Text.Get("EventMissionType003"), data.Param1, enemy.Name);
				break;
			default:
				return string.Empty;
			}
			return title;
		}

		public int getCount()
		{
			int count = 0;
			for( int i=0; i<m_Count; ++i ){
				if( checkOpened(m_Data[i]) ){
					count++;
				}
			}
			return count;
		}

		public bool checkReserved()
		{
			for( int i=0; i<m_Count; ++i ){
				if( m_Data[i].Update ){
					return true;
				}
			}
			return false;
		}

		public int getNotClearedCount()
		{
			int count = 0;
			for( int i=0; i<m_Count; ++i ){
				if( checkOpened(m_Data[i]) && !m_Data[i].Clear ){
					count++;
				}
			}
			return count;
		}

		public bool checkSync()
		{
			// With no mission inside its window there is nothing to wait for, so this counts as
			// synced.
			if( getCount() == 0 ){
				return true;
			}
			return m_Sync;
		}
	}
}
