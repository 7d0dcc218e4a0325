// Stand-in for the game's servers: the master data tables that ship with the game (src/Resources/Param), read as the game's cBinaryReader reads them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameServer
{
	public partial class GameApi
	{
		/// <summary>
		/// One master data table, read from its start in the order of the game's load method
		/// (cGameParamManager and the c*Data classes): little-endian numbers and UTF-16 strings.
		/// A read past the end gives 0 or "", as in the game.
		/// </summary>
		public sealed class MasterTable : IDisposable
		{
			readonly BinaryReader m_reader;

			MasterTable(string file)
			{
				m_reader = new BinaryReader(System.IO.File.OpenRead(file));
			}

			/// <summary>
			/// The table of that name, from the tables the build puts beside this program (Param/,
			/// linked from src/Resources/Param), or null when it does not ship.
			/// </summary>
			public static MasterTable Open(string name)
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Param", name + ".bytes");
				return System.IO.File.Exists(file) ? new MasterTable(file) : null;
			}

			public bool End
			{
				get { return m_reader.BaseStream.Position >= m_reader.BaseStream.Length; }
			}

			public void Skip(int bytes)
			{
				m_reader.BaseStream.Seek(bytes, SeekOrigin.Current);
			}

			T Read<T>(Func<T> read)
			{
				try
				{
					return read();
				}
				catch (EndOfStreamException)
				{
					return default(T);
				}
			}

			public int Int() { return Read(m_reader.ReadInt32); }
			public uint UInt() { return Read(m_reader.ReadUInt32); }
			public short Short() { return Read(m_reader.ReadInt16); }
			public ushort UShort() { return Read(m_reader.ReadUInt16); }
			public byte Byte() { return Read(m_reader.ReadByte); }
			public sbyte SByte() { return Read(m_reader.ReadSByte); }
			public float Float() { return Read(m_reader.ReadSingle); }

			/// <summary>A string of count characters, its NUL padding cut (getString(count)).</summary>
			public string Text(int count)
			{
				return Encoding.Unicode.GetString(m_reader.ReadBytes(count * 2)).TrimEnd('\0');
			}

			/// <summary>Skips count int tables, each its count and then its ints (cGameParamManager.loadTable).</summary>
			public void SkipTables(int count)
			{
				for (int i = 0; i < count; i++)
					Skip(4 * Int());
			}

			/// <summary>An int table: its count, then its ints (cGameParamManager.loadTable).</summary>
			public int[] Ints()
			{
				int[] values = new int[Int()];
				for (int i = 0; i < values.Length; i++)
					values[i] = Int();
				return values;
			}

			/// <summary>A string ended by a NUL character (getString()).</summary>
			public string Text()
			{
				StringBuilder text = new StringBuilder();
				for (char c = (char)UShort(); c != '\0'; c = (char)UShort())
					text.Append(c);
				return text.ToString();
			}

			public void Dispose()
			{
				m_reader.Dispose();
			}
		}

		/// <summary>
		/// The Constants table past its fixed blocks, at the int tables of the samurai level-up data
		/// (cGameParamManager.loadConstantsData), or null when it does not ship.
		/// </summary>
		static MasterTable ConstantsAtLevelupTables()
		{
			MasterTable table = MasterTable.Open("Constants");
			if (table != null)
				table.Skip(4 * 4 + 2048 + 4 * 2048 + 5 * 8 + 5 * 8 + 8 * 4 + 15 * 4 + 6);
			return table;
		}

		/// <summary>
		/// The Constants table past the six level-up tables, the samurai skill coin block and the battle
		/// constants, at its int tables of counts and limits, or null when it does not ship.
		/// </summary>
		static MasterTable ConstantsAtCountTables()
		{
			MasterTable table = ConstantsAtLevelupTables();
			if (table != null)
			{
				table.SkipTables(6);
				table.Skip(17 * 4 + 2048 + 7 * 15 * 4 + 2048 + 270 * 4 + 4 * 13 * 3 * 4);
			}
			return table;
		}

		/// <summary>A row of the Enemy table (cEnemyData.load): its element and catalog number, HP, attack, defence, exp and the first action.</summary>
		public sealed class EnemyRow
		{
			public int element, sortNo, hp, atk, def, exp, action;
		}

		/// <summary>The enabled rows of the Enemy table by their ID (eEnemy); a disabled row holds only the common part.</summary>
		public static Dictionary<int, EnemyRow> EnemyRows()
		{
			Dictionary<int, EnemyRow> rows = new Dictionary<int, EnemyRow>();
			using (MasterTable table = MasterTable.Open("Enemy"))
			{
				int count = table == null ? 0 : table.Int();
				for (int i = 0; i < count; i++)
				{
					table.Skip(7);
					bool enabled = table.Byte() == 1;
					table.Skip(1);
					int element = table.Byte();
					table.Skip(4);
					int sortNo = table.UShort();
					if (!enabled)
						continue;
					EnemyRow row = new EnemyRow { element = element, sortNo = sortNo, hp = table.Int() };
					table.Skip(4);
					row.atk = table.Int();
					row.def = table.Int();
					table.Skip(40);
					row.exp = table.Int();
					row.action = table.UShort();
					table.Skip(159);
					rows[i] = row;
				}
			}
			return rows;
		}

		/// <summary>
		/// Whether a module of the Management table (cManagementData, cModuleRelease) is in service
		/// now: its open flag set and now within its start and end hours.
		/// </summary>
		static bool ModuleInService(int module)
		{
			using (MasterTable table = MasterTable.Open("Management"))
			{
				if (table == null)
					return false;
				for (int i = 0; i < 19; i++)
				{
					table.Skip(12);
					table.Text();
					table.Text();
				}
				table.Skip(17 * 16 + 17 * 14 + 8 * 2 + module * 18);
				DateTime start = Hour(table);
				DateTime end = Hour(table);
				return (table.UShort() & 1) != 0 && start <= DateTime.Now && DateTime.Now < end;
			}
		}

		static DateTime Hour(MasterTable table)
		{
			short year = table.Short(), month = table.Short(), day = table.Short(), hour = table.Short();
			try
			{
				return new DateTime(year, month, day, hour, 0, 0);
			}
			catch (ArgumentOutOfRangeException)
			{
				return DateTime.MinValue;
			}
		}
	}
}
