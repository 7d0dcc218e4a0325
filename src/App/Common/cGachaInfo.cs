/*
 * Reads gacha listings from the packed GachaOperation parameter file and joins them with live
 * gacha settings from the game server. sync asks the server first. If no listings are loaded, it
 * loads only the IDs the server returned plus ID 1. It then attaches type data, fills each
 * listing's Param and end time on a worker thread and passes the results to callbacks. Each
 * listing holds six commercial slots whose samurai, weapon and option texts feed banner display,
 * cycled by ChangeCM and UpdateAppealEnable. clear drops the loaded list outside high spec mode,
 * so the next sync loads it again.
 */
namespace Samurai.App.Common
{
	using System.Collections.Generic;
	using System.Linq;
	using Samurai.Network;
	
	public class cGachaTypeData
	{
		public string SceneName;
		public string CutName;
		public int Flag;


		private static readonly int NameLength = 32;

		/// <summary>
		/// The file stores a ushort flag first, then scene and cut names of 32 characters each.
		/// </summary>
		public cGachaTypeData(cBinaryReader reader)
		{
			Flag = reader.getUShort();
			SceneName = reader.getString(NameLength);
			CutName = reader.getString(NameLength);
		}

		/// <summary>
		/// Each Has property tests one bit of Flag from eGachaInfoFlag.
		/// </summary>
		public bool HasSamurai { get { return (Flag & (int)eGachaInfoFlag.Samurai) != 0; } }
		public bool HasWeapon { get { return (Flag & (int)eGachaInfoFlag.Weapon) != 0; } }
	}

	public class cGachaOperationData
	{
		public class cGachaSequence
		{
			public short W;
			public short[] Sequence = new short[5];
			public cGachaSequence(cBinaryReader reader)
			{
				load(reader);
			}

			/// <summary>
			/// Reads a short W followed by exactly five shorts into Sequence.
			/// </summary>
			public void load(cBinaryReader reader)
			{
				W = reader.getShort();
				for(int i = 0; i < 5; i ++)
				{
					Sequence[i] = reader.getShort();
				}
			}
		}

		private const int MaxGachaCM = 6;
		private const int NameLength = 32;
		private const int StringLength = 16;
		private const int LenSeq = 5;
		private const int SizSeqBlock = 4;
		private const int NumSeqBlock = 7;

		public class cGachaCM
		{
			public eItemCategory ItemCategory;
			public short ID;
			public eGachaCMOption1 Opt1;
			public eGachaCMOption2 Opt2;

			public cSamurai Samurai;
			public cWeaponData WeaponData;

			/// <summary>
			/// Reads four shorts in order: category, ID, option 1 and option 2. Only a samurai or
			/// weapon category resolves the ID into game data; for any other category, Samurai and
			/// WeaponData stay null.
			/// </summary>
			public cGachaCM( cBinaryReader reader )
			{
				cGameParamManager paramMgr = cGameManager.GetInstance().ParamManager;

				ItemCategory = (eItemCategory)reader.getShort();
				ID = reader.getShort();
				Opt1 = (eGachaCMOption1)reader.getShort();
				Opt2 = (eGachaCMOption2)reader.getShort();
				
				if(ItemCategory == eItemCategory.Samurai)
				{
					Samurai = new cSamurai( paramMgr.getSamuraiData((eSamurai)ID), 0 );
					Samurai.setMax( -1, false );
				}
				else if(ItemCategory == eItemCategory.Weapon)
				{
					WeaponData = paramMgr.getWeaponData((eWeapon)ID);
				}
			}

			/// <summary>
			/// Resolves option 1 to one of the samurai's commands. The command index is the option
			/// value minus one, and only CommandSkill1 to CommandSkill7 return a command; without a
			/// samurai the result is null.
			/// </summary>
			cSamuraiCommand Opt1Command
			{
				get
				{
					if( Samurai == null ) return null;

					int index = (int)(Opt1-1);
					switch(Opt1)
					{
						case eGachaCMOption1.CommandSkill1:
						case eGachaCMOption1.CommandSkill2:
						case eGachaCMOption1.CommandSkill3:
						case eGachaCMOption1.CommandSkill4:
						case eGachaCMOption1.CommandSkill5:
						case eGachaCMOption1.CommandSkill6:
						case eGachaCMOption1.CommandSkill7:
							cSamuraiCommand command = Samurai.Command[index];
							return command;
						default:
							break;
					}
					return null;
				}
			}
			public eCommandAction Opt1CommandAction
			{
				get
				{
					cSamuraiCommand command = Opt1Command;
					if( command != null )
					{
						return command.Action;
					}
					return eCommandAction.None;
				}
			}
			/// <summary>
			/// Null when option 1 names no command; otherwise the flavor text of that command's
			/// action. Opt1Name below works the same way but returns the action's name.
			/// </summary>
			public string Opt1Text
			{
				get
				{
					cGameParamManager paramMgr = cGameManager.GetInstance().ParamManager;
					cSamuraiCommand command = Opt1Command;
					if( command != null )
					{
						return paramMgr.getCommandActionData(command.Action).Flavor;
					}

					return null;
				}
			}

			/// <summary>
			/// The index is Opt2's offset from LeaderSkill1 and picks one of the samurai's leader
			/// skills. This reads Samurai.Data, so Opt2Text and Opt2Name check Samurai before
			/// calling it.
			/// </summary>
			cLeaderSkillData Opt2LeaderSkillData
			{
				get
				{
					cGameParamManager paramMgr = cGameManager.GetInstance().ParamManager;
					switch(this.Opt2)
					{
						case eGachaCMOption2.LeaderSkill1:
						case eGachaCMOption2.LeaderSkill2:
							int index = this.Opt2-eGachaCMOption2.LeaderSkill1;
							eLeaderSkill leaderSkill = this.Samurai.Data.getLeaderSkill(index);
							return paramMgr.getLeaderSkillData(leaderSkill);
						default:
							break;
					}
					return null;
				}
			}
			/// <summary>
			/// Uses the same scheme as the leader skill lookup, with the offset taken from
			/// SamuraiSkill1.
			/// </summary>
			cSamuraiSkillData Opt2SamuraiSkillData
			{
				get
				{
					cGameParamManager paramMgr = cGameManager.GetInstance().ParamManager;
					switch(this.Opt2)
					{
						case eGachaCMOption2.SamuraiSkill1:
						case eGachaCMOption2.SamuraiSkill2:
							int index = this.Opt2-eGachaCMOption2.SamuraiSkill1;
							eSamuraiSkill samuraiSkill = this.Samurai.Data.getSamuraiSkill(index);
							return paramMgr.getSamuraiSkillData(samuraiSkill);
						default:
							break;
					}
					return null;
				}
			}

			public string Opt1Name
			{
				get
				{
					cGameParamManager paramMgr = cGameManager.GetInstance().ParamManager;
					cSamuraiCommand command = Opt1Command;
					if( command != null )
					{
						return paramMgr.getCommandActionData(command.Action).Name;
					}

					return null;
				}
			}
			/// <summary>
			/// A leader skill option is checked before a samurai skill option; when Opt2 names
			/// neither, the result is null.
			/// </summary>
			public string Opt2Text
			{
				get
				{
					if( Samurai == null ) return null;

					cLeaderSkillData leaderSkill = Opt2LeaderSkillData;
					if( leaderSkill != null )
					{
						return leaderSkill.Flavor;
					}

					cSamuraiSkillData samuraiSkill = Opt2SamuraiSkillData;
					if( samuraiSkill != null )
					{
						return samuraiSkill.Flavor;
					}

					return null;
				}
			}
			public string Opt2Name
			{
				get
				{
					if( Samurai == null ) return null;

					cLeaderSkillData leaderSkill = Opt2LeaderSkillData;
					if( leaderSkill != null )
					{
						return leaderSkill.Name;
					}

					cSamuraiSkillData samuraiSkill = Opt2SamuraiSkillData;
					if( samuraiSkill != null )
					{
						return samuraiSkill.Name;
					}

					return null;
				}
			}
		}

		public class cGachaListData
		{
			public enum eDetailType
			{
				None = 0,
				Image,
				Text,
			}

			public uint ID;
			public eGachaType Type;

			public cGachaTypeData TypeData;

			public cTime End;
			public cGachaParam Param;
			public string Banner;
			public string Appeal;
			public cGachaCM[] CM = new cGachaCM[MaxGachaCM];
			/// <summary>
			/// Current commercial slot; ChangeCM only increments it, and CmInfo wraps it back into
			/// range.
			/// </summary>
			private int m_idxCM;

			private bool	m_appealEnable = true;
			/// <summary>
			/// Reads the gacha type as a short, then banner and appeal names of 16 characters each,
			/// then all six commercial records. End, Param and TypeData stay unset until sync fills
			/// them.
			/// </summary>
			public cGachaListData(cBinaryReader reader, uint id)
			{
				ID = id;
				Type = (eGachaType)reader.getShort();
				Banner = reader.getString(StringLength);
				Appeal = reader.getString(StringLength);
				for(int i = 0; i < MaxGachaCM; i ++)
				{
					CM[i] = new cGachaCM(reader);
				}
			}

			/// <summary>
			/// End is set only by sync, so this needs sync to have run for the listing.
			/// </summary>
			public bool InService
			{
				get
				{
					cTime dt;
					dt = cGameManager.GetInstance().ParamManager.GameServer.Time;

					if(dt.compare(End) > 0)
					{
						return true;
					}

					return false;
				}
			}

			public bool HasDetailContents
			{
				get
				{
					return Param != null && Param.DetailList != null && Param.DetailList.Length > 0;
				}
			}

			/// <summary>
			/// Wraps the index by subtracting the slot count until it fits, and stores the result.
			/// For example, with six slots an index of 13 becomes 7 and then 1.
			/// </summary>
			public cGachaCM CmInfo
			{
				get
				{
					if(CM == null) return null;
					int length = CM.Length;
					if(length == 0) return null;
					while(length <= m_idxCM)
					{
						m_idxCM -= length;
					}
					return CM[m_idxCM];
				}
			}

			public bool AppealEnable { get { return m_appealEnable; } }

			/// <summary>
			/// When the first slot is empty, the appeal always shows. Otherwise a shown appeal is
			/// hidden on the next call, and a hidden one comes back only when the current slot is
			/// empty or the index lies outside the array.
			/// </summary>
			public void UpdateAppealEnable()
			{
				if( CM[0].ItemCategory == eItemCategory.None )
				{
					m_appealEnable = true;
				}
				else
				{
					if( m_appealEnable )
					{
						m_appealEnable = false;
					}
					else if( m_idxCM >= 0 && m_idxCM < CM.Length )
					{
						m_appealEnable = CM[m_idxCM].ItemCategory == eItemCategory.None;
					}
					else
					{
						m_appealEnable = true;
					}
				}
			}

			public cSamurai CmSamurai
			{
				get
				{
					if(CmInfo == null)return null;
					return CmInfo.Samurai;
				}
			}

			public void ChangeCM()
			{
				m_idxCM ++;
			}

			/// <summary>
			/// Returns to the first slot and shows the appeal again.
			/// </summary>
			public void ResetCM()
			{
				m_idxCM = 0;
				m_appealEnable = true;
			}

			/// <summary>
			/// Without type data, the scene depends on the gacha type and the cut is Main; the
			/// single argument affects neither result.
			/// </summary>
			public string GetDemoSceneName(bool single)
			{
				if (TypeData != null)
				{
					return TypeData.SceneName;
				}

				return ( Type == eGachaType.Weapon ? "WeaponGacha" : "SamuraiAndFreeGacha" );
			}

			public string GetDemoCutName(bool single)
			{
				if (TypeData != null)
				{
					return TypeData.CutName;
				}

				return "Main";
			}

			/// <summary>
			/// Without type data, a listing counts as having both samurai and weapons.
			/// </summary>
			public bool HasSamurai { get { return TypeData == null || TypeData.HasSamurai; } }
			public bool HasWeapon { get { return TypeData == null || TypeData.HasWeapon; } }

			public bool IsNew { get; set; }

			/// <summary>
			/// Builds a local Param with ID 1 and one button that bets zero gems and gives one
			/// pull; sync always loads listing ID 1 as well.
			/// </summary>
			public void CreateTutorialData()
			{
				Param = new cGachaParam();
				Param.Id = 1;
				Param.Buttons = new cGachaButtonParam[1];
				Param.Buttons[0] = new cGachaButtonParam();

				cGachaButtonParam button = Param.Buttons[0];
				button.ID = 1;
				button.Bet = eGachaBet.Gem;
				button.BetNum = 0;
				button.GetNum = 1;
				button.Count = 1;
				button.ButtonID = 0;
			}

		}
		
		private enum eDataType
		{
			None = 0,
			GachaList,
			GachaType,
		}
		/// <summary>
		/// True from the start of load until the file has been parsed and closed.
		/// </summary>
		public bool isLoading{get; private set;}

		List<cGachaListData> m_GachaList;

		public cGachaOperationData()
		{
		}

		/// <summary>
		/// Acts only outside high spec mode: it drops the list and calls InitGachaInfo(null) on
		/// each callback, so the next sync reloads the file.
		/// </summary>
		public void clear(params iGachaInfoCallback[] callbacks)
		{
			if(!cGameManager.GetInstance().HighSpecMode)
			{
				m_GachaList.Clear();
				m_GachaList = null;
				if(callbacks != null && callbacks.Length > 0)
				{
					foreach(iGachaInfoCallback callback in callbacks)
					{
						callback.InitGachaInfo(null);
					}
				}
			}
		}

		/// <summary>
		/// The file holds a uint count, then for each entry a uint ID, a ushort byte size and the
		/// listing record. With a table, entries whose ID is not in it are skipped by seeking past
		/// size bytes, so size must equal the record's length. Parsing runs on a worker thread
		/// under a lock on the list.
		/// </summary>
		public System.Collections.IEnumerator load( HashSet<uint> table = null )
		{
			isLoading = true;
			
			var reader = new cBinaryReader();

			reader.loadAndOpen("Param/GachaOperation");
			while(reader.IsLoading)yield return null;

			m_GachaList = new List<cGachaListData>();
			
			yield return cThread.Start(
				()=>
				{
					lock(m_GachaList)
					{
						uint count = reader.getUInt();

						if( table == null )
						{
							for( int index = 0 ; index < count ; index++ )
							{
								uint id = reader.getUInt();
								ushort size = reader.getUShort();

								m_GachaList.Add( new cGachaListData(reader, id) );
							}
						}
						else
						{
							for( int index = 0 ; index < count ; index++ )
							{
								uint id = reader.getUInt();
								ushort size = reader.getUShort();

								if( table.Contains(id) == true )
								{
									m_GachaList.Add( new cGachaListData(reader, id) );
								}
								else
								{
									reader.BaseStream.Seek( size, System.IO.SeekOrigin.Current );
								}
							}
						}
					}
				}
			);
			// The reader is released only after the worker-thread parse has finished.
			reader.unload();
			reader.close();
			
			isLoading = false;
		}

		public System.Collections.IEnumerator sync( params iGachaInfoCallback[] callbacks )
		{
			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine( server.getGachaParam() );

			// Stops without changing anything when the server does not answer OK.
			if( server.ResponseCode != cGameServer.eResponseCode.OK ) yield break;

			cGachaParam[] paramlist = server.GachaParam;
			// The file is loaded only on the first sync or after clear; later syncs reuse the
			// listings already loaded.
			if( m_GachaList == null )
			{
				HashSet<uint> table = new HashSet<uint>( paramlist.Select(x=>x.Id) );
				// ID 1 is kept even when the server does not return it; CreateTutorialData uses
				// the same ID.
				table.Add(1);
				
				yield return load(table);
			}

			if( callbacks != null && callbacks.Length > 0 )
			{
				foreach( iGachaInfoCallback callback in callbacks )
				{
					callback.InitGachaInfo(m_GachaList);
				}
			}

			{
				var gachaType = cGameManager.GetInstance().ParamManager.GachaTypeData;
				foreach(var data in m_GachaList)
				{
					// Type data is looked up using the listing's type value as an index.
					data.TypeData = gachaType[(int)data.Type];
				}
			}

			yield return cThread.Start(
				()=>
				{
					lock(m_GachaList)
					{
						foreach( cGachaParam param in paramlist )
						{
							// Server parameters without a matching listing are ignored, and
							// listings the server did not mention keep their previous Param and
							// End.
							int index = m_GachaList.FindIndex( x => x.ID == param.Id );
							if( index < 0 ) continue;

							cGachaListData info = m_GachaList[index];
							info.Param = param;
							info.End = new cTime( param.EndAt );

							if( callbacks != null && callbacks.Length > 0 )
							{
								// GetGachaInfo is called only for listings that now have a Param
								// and a type other than None.
								if( info.Param == null ) continue;
								if( info.Type == eGachaType.None ) continue;

								foreach( iGachaInfoCallback callback in callbacks )
								{
									callback.GetGachaInfo(info);
								}
							}
						}
					}
				}
			);
		}
	}
}
