using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Samurai.App;

namespace Samurai.Tests
{
	/// <summary>Writes a record of master data with the field types the game's loaders read.</summary>
	sealed class Record
	{
		readonly MemoryStream m_Stream = new MemoryStream();
		readonly BinaryWriter m_Writer;
		public Record() { m_Writer = new BinaryWriter(m_Stream); }
		public Record U8(int v) { m_Writer.Write((byte)v); return this; }
		public Record U16(int v) { m_Writer.Write((ushort)v); return this; }
		public Record S16(int v) { m_Writer.Write((short)v); return this; }
		public Record S32(int v) { m_Writer.Write(v); return this; }
		public Record U32(uint v) { m_Writer.Write(v); return this; }
		public Record Str(string s) { m_Writer.Write(Encoding.Unicode.GetBytes(s + "\0")); return this; }
		public Record Zeros(int count) { m_Writer.Write(new byte[count]); return this; }
		public Record Repeat(int count, Func<int, int> value, Func<Record, int, Record> write)
		{
			for (int i = 0; i < count; i++) write(this, value(i));
			return this;
		}
		public byte[] Bytes { get { m_Writer.Flush(); return m_Stream.ToArray(); } }
	}

	/// <summary>
	/// The game's binary reader over files held in memory; a file that is not given reads as
	/// empty, so its table loads with no rows.
	/// </summary>
	sealed class FileReader : cBinaryReader
	{
		readonly Dictionary<string, byte[]> m_Files;
		public FileReader(Dictionary<string, byte[]> files) { m_Files = files; }
		public override bool open(string name)
		{
			close();
			byte[] bytes;
			m_Stream = new MemoryStream(m_Files.TryGetValue(name, out bytes) ? bytes : new byte[0]);
			m_BinaryReader = new BinaryReader(m_Stream);
			m_IsOpen = true;
			return true;
		}
	}
}
