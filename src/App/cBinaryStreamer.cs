/*
 * Reads the same typed values as cBinaryReader, but straight from a byte array handed to open,
 * tracking the position in its own index instead of a stream. Each getter moves the index forward
 * by the bytes it consumes. Reading past the array raises an exception; it is caught, sets the
 * end-of-file flag and yields 0, '\0' or an empty string. The string getters decode UTF-16 in the
 * same way as the base class.
 */
using System;
using System.Text;


namespace Samurai.App
{
	/// <summary>
	/// バイト配列データからバイナリアクセスをするクラス
	/// </summary>
	public class cBinaryStreamer : cBinaryReader
	{
    	/// <summary>
    	/// バイト配列データ
    	/// </summary>
		private byte[] m_Data;

    	/// <summary>        
    	/// バイト配列データの現在の読み込み位置
    	/// </summary>
    	private int m_DataIndex;
		
		
		public cBinaryStreamer()
			: base()
		{
		}		
		
		
	    //-------------------------------------
	    // public function
	    //-------------------------------------		

	    /// <summary>
		/// バイト配列データを開きます。
	    /// </summary>
		public bool open(byte[] data)
		{
			// The array reference is stored as given, without a copy and without a null check, and
			// reading restarts at index 0.
			m_IsOpen	= true;
			m_EndOfFile	= false;

			m_Data		= data;
			m_DataIndex	= 0;
			
			return m_IsOpen;
		}
		
	    /// <summary>
	    /// クローズします。
	    /// </summary>
		public override void close()
		{
			// Only the array is dropped; the index is reset by the next open, not here.
			m_IsOpen	= false;
			m_EndOfFile	= false;
			m_Data		= null;
		}

	    /// <summary>
	    /// ファイルの終端なら true に設定されます。
	    /// </summary>
		public override bool IsEndOfFile
        {
            get {
                if (m_EndOfFile)
                {
                    return true;
                }

                // Compares the index with the array length; e.g. after reading 4 bytes of a 4-byte
                // array the index is 4, so this returns true.
                if (m_DataIndex >= m_Data.Length)
                {
                    m_EndOfFile = true;
                    
                    return true;
                }

                return false;
            }
        }

	    /// <summary>
	    /// 文字列終端が無い文字列を任意の文字数分取得します
	    /// </summary>
		public override string getString(int count)
		{
			try
			{
				if (m_Data == null) return string.Empty;
				
				// Count 3 needs 6 bytes. If fewer remain, indexing past the end throws: the bytes
				// already taken are lost, and the post-increment leaves the index one past the
				// array length.
				count *= 2;
				byte[] readbyte = new byte[count];

				for (int i = 0; i < count; i++)
				{
					// 1byteづつ読み込み
					readbyte[i] = m_Data[m_DataIndex++];
				}

                string val = Encoding.GetEncoding("UNICODE").GetString(readbyte);
				val = val.TrimEnd('\0');

				return val;
			}
			catch
			{
				m_EndOfFile = true;
				return string.Empty;
			}
		}
		
	    /// <summary>
	    /// NULL文字終端で文字列を取得します
	    /// </summary>
		public override string getString()
		{
			try
			{
				if (m_Data == null) return string.Empty;

				string strResult = null;
				byte[] byReadBuffer = new byte[ReadBufSize];
				
				while (true)
				{
					// Same terminator search as the base class, in 2-byte steps over a
					// 128-character buffer. An array that ends before any terminator throws an
					// index exception and gives an empty result.
					for (int i = 0; i < ReadBufSize; i+= 2)
					{
						// 16ビットずつ読み込み
						byReadBuffer[i]     = m_Data[m_DataIndex++];
						byReadBuffer[i + 1] = m_Data[m_DataIndex++];

						// 終端検索
						if (byReadBuffer[i] == '\0' && byReadBuffer[i + 1] == '\0')
						{
							string val = Encoding.GetEncoding("UNICODE").GetString(byReadBuffer, 0, i);
							strResult = (strResult != null ? strResult + val : val);
							
							strResult = strResult.TrimEnd('\0');
							return strResult;
						}
					}
					
					// ReadBufSize文字づつつなげる
					string temp = Encoding.GetEncoding("UNICODE").GetString(byReadBuffer);
					strResult = (strResult != null ? strResult + temp : temp);
					
					strResult = strResult.TrimEnd('\0');
				}
			}
			catch
			{
				m_EndOfFile = true;
				return string.Empty;
			}
		}

	    /// <summary>
	    /// char(2byte)を取得します
	    /// </summary>
		public override char getChar()
		{
			try
			{
				if (m_Data == null) return '\0';
				
				byte[] readbyte = new byte[2];
				// Both bytes are taken by post-increment, so the index has already moved when an
				// out-of-range read throws.
				readbyte[0] = m_Data[m_DataIndex++];
				readbyte[1] = m_Data[m_DataIndex++];
				
				string val = Encoding.GetEncoding("UNICODE").GetString(readbyte);
				return val[0];
			}
			catch
			{
				m_EndOfFile = true;
				return '\0';
			}
		}

	    /// <summary>
	    /// signed byte(1byte)を取得します
	    /// </summary>
        public override sbyte getSByte()
		{
			try
			{
                // The cast keeps the bit pattern, so byte 0xFF becomes -1; the post-increment runs
                // even when the read fails.
                sbyte value = (sbyte)m_Data[m_DataIndex++];

				return value;
			}
			catch
			{
				m_EndOfFile = true;
                return (sbyte)0;
			}
		}
		
	    /// <summary>
	    /// signed short(2byte)を取得します
	    /// </summary>		
        public override short getShort()
		{
			try
			{
                // BitConverter reads in the platform's byte order and throws before the index
                // moves, so a failed read leaves the position unchanged. The other BitConverter
                // getters below work the same way.
                short value = BitConverter.ToInt16(m_Data, m_DataIndex);
                m_DataIndex += 2;

				return value;
			}
			catch
			{
				m_EndOfFile = true;
                return (short)0;
			}
		}
		
	    /// <summary>
	    /// signed int(4byte)を取得します
	    /// </summary>
        public override int getInt()
		{
			try
			{
                int value = BitConverter.ToInt32(m_Data, m_DataIndex);
                m_DataIndex += 4;

				return value;
			}
			catch
			{
				m_EndOfFile = true;
				return 0;
			}
		}
		
	    /// <summary>
	    /// byte(1byte)を取得します
	    /// </summary>
        public override byte getByte()
		{
			try
			{
                // The index moves only after a successful read, so a failing read leaves it in
                // place, unlike getSByte.
                byte value = m_Data[m_DataIndex];
                m_DataIndex++;

				return value;
			}
			catch
			{
				m_EndOfFile = true;
                return (byte)0;
			}
		}
		
	    /// <summary>
	    /// ushort(2byte)を取得します
	    /// </summary>		
        public override ushort getUShort()
		{
			try
			{
                ushort value = BitConverter.ToUInt16(m_Data, m_DataIndex);
                m_DataIndex += 2;

				return value;
			}
			catch
			{
				m_EndOfFile = true;
                return (ushort)0;
			}
		}
		
	    /// <summary>
	    /// uint(4byte)を取得します
	    /// </summary>		
        public override uint getUInt()
		{
			try
			{
                uint value = BitConverter.ToUInt32(m_Data, m_DataIndex);
                m_DataIndex += 4;

				return value;
			}
			catch
			{
				m_EndOfFile = true;
				return 0;
			}
		}
		
        /// <summary>
        /// float(4byte)を取得します
        /// </summary>
        public override float getFloat()
		{
			try
			{
                float value = BitConverter.ToSingle(m_Data, m_DataIndex);
                m_DataIndex += 4;

				return value;
			}
			catch
			{
				m_EndOfFile = true;
				return 0;
			}
		}
	}

}
