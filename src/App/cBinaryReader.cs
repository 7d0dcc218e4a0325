/*
 * Reads binary data out of text assets held in an asset bundle. loadAndOpen and loadAll each start
 * a coroutine on the resource manager that loads the bundle and clears IsLoading when it finishes.
 * loadAndOpen then wraps the asset's bytes in a MemoryStream; after loadAll, a caller picks one
 * asset by name with open. The typed get methods read from that stream. They return 0, '\0' or an
 * empty string when nothing is open or the data runs out, and they record running out in an
 * end-of-file flag that only close and open reset.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using UnityEngine;


namespace Samurai.App
{
	/// <summary>
	/// ロード済みのbyte文字列またはファイルからバイナリアクセスをするクラス
	/// </summary>
	public class cBinaryReader
	{
	    /// <summary>
	    /// 文字列読み込み時に使われるバッファサイズです。
	    /// </summary>
		public const int ReadBufSize = 256; 

	    /// <summary>
	    /// 操作対象のアセットバンドル
	    /// </summary>
		protected cAssetBundle m_AssetBundle;

		/// <summary>
		/// The stream and the reader that wraps it are created together by open or LoadAndOpenAsync
		/// and released together by close.
		/// </summary>
		protected Stream	m_Stream; // ストリーム
		protected BinaryReader	m_BinaryReader;

		protected bool m_IsLoading; // ロード中？
		protected bool m_IsOpen;	// 開いている？
		/// <summary>
		/// Sticky: once a read or IsEndOfFile sets it, it stays true until close or open clears it.
		/// </summary>
		protected bool m_EndOfFile; // ファイルの終端に到達した場合に true に設定されます。

		
		public cBinaryReader()
		{
		}
		
		~cBinaryReader()
		{
			// Releases the reader and stream when the object is collected without an explicit
			// close; the bundle is not unloaded here.
			close();
		}

	    /// <summary>
	    /// ロード中ならtrue
	    /// </summary>
		public bool IsLoading
		{
			get { return m_IsLoading; }
		}
		
	    /// <summary>
	    /// オープン済みならtrue
	    /// </summary>
		public bool IsOpen
		{
			get { return m_IsOpen; }
		}
		
	    /// <summary>
	    /// ファイルの終端なら true に設定されます。
	    /// </summary>
		public virtual bool IsEndOfFile
        {
            get {
                if (m_EndOfFile)
                {
                    return true;
                }

                // Example: a 10-byte stream positioned at 10 reports end of file and latches the
                // flag, so later calls return true without looking at the stream again.
                if (m_BinaryReader != null && m_BinaryReader.BaseStream.Position >= m_BinaryReader.BaseStream.Length)
                {
                    m_EndOfFile = true;
                    
                    return true;
                }

                return false;
            }
        }

	    /// <summary>
	    /// ストリーム
	    /// </summary>
	    public Stream BaseStream
		{
			get { return m_Stream; }
		}
		
    	/// <summary>
    	/// この BinaryReader を使用してデータを読み取ります。
    	/// </summary>
		public BinaryReader	Reader
		{
			get { return m_BinaryReader; }
		}
		
	    //-------------------------------------
	    // public function
	    //-------------------------------------		

	    /// <summary>
	    /// アセットバンドルからファイルを一括ロードして開きます。(非同期処理）
	    /// </summary>
	    private IEnumerator LoadAndOpenAsync(string filename)
		{
			// アセットバンドルからファイルを一括ロード
		    m_AssetBundle = cResourceManager.GetInstance().LoadTextAsset(filename);
			m_AssetBundle.Permanently = true;	// 永続的に残しておく			
			
			// Polls once per frame; after each yield the coroutine resumes on the next frame.
			while (m_AssetBundle.IsLoading)
			{
				yield return null;		
			}
			
			// The stream is built from the whole TextAsset byte array, so the full file is held in
			// memory and reads start at position 0.
			if (m_AssetBundle != null && m_AssetBundle.TextAsset != null)
			{
			    m_Stream = new MemoryStream(m_AssetBundle.TextAsset.bytes); // ファイルをバイナリ化
				if (m_Stream != null)
				{
                    // バイナリリーダ生成
				    m_BinaryReader = new BinaryReader(m_Stream);
				
				 	// ファイルオープン
				    m_IsOpen = true;
				}
				else
				{
					Debug.Log("Binary data is stream error! name=" + filename);
				}
			}
			else
			{
				Debug.Log("Binary data is not found! name=" + filename);			
			}
			
			// Cleared on success and on failure alike, so a caller waiting on IsLoading must then
			// check IsOpen to learn whether the open worked.
			m_IsLoading = false;
		}
		
	    /// <summary>
	    /// アセットバンドルから一括ロードします。（データベースファイルなどをロードするのに使う）（非同期処理）
	    /// </summary>
        private IEnumerator LoadAllAsync(string filename)
		{
			// アセットバンドルから一括ロード
			m_AssetBundle = cResourceManager.GetInstance().LoadTextAssetAll(filename);
			
			while (m_AssetBundle.IsLoading)
			{
				yield return null;		
			}
			
			// Only loads the bundle; IsOpen stays false until open picks an asset by name.
			m_IsLoading = false;	
		}
		
		
	    /// <summary>
        /// ファイルを一括ロードして開きます。(非同期処理）
	    /// </summary>
		public void loadAndOpen(string filename)
		{
			// Drops any previous stream and bundle first, so a reused reader does not keep the old
			// data.
			unload();
		
			m_IsLoading	= true;
			m_IsOpen	= false;
			
			// Returns at once; the coroutine runs on the resource manager's MonoBehaviour, so
			// IsLoading stays true for at least one frame.
			cResourceManager.GetMb().StartCoroutine(LoadAndOpenAsync(filename));
		}

	    /// <summary>
        /// データベースファイルなどをアセットバンドルから一括ロードします。（非同期処理）
	    /// </summary>
	    public void loadAll(string filename)
		{
			unload();
			
			m_IsLoading	= true;
			m_IsOpen	= false;
            
            cResourceManager.GetMb().StartCoroutine(LoadAllAsync(filename));
		}
		

	    /// <summary>
        /// スレッドセーフな状態にします。
	    /// </summary>
		public void threadSafePreparation()
		{
			// Does nothing while loading, because the bundle may not yet be available.
			if (m_IsLoading)	return;
			
			m_AssetBundle.TextAssetsThreadSafePreparation();	
		}
		

	    /// <summary>
	    /// アンロードします。
	    /// </summary>
		public void unload()
		{
			// Closes the stream first, then unloads the bundle with Unload(false) and forgets it,
			// so a following open fails until the next load.
			close();
						
			if (m_AssetBundle != null)
			{
				m_AssetBundle.Unload(false);
				m_AssetBundle = null;
			}
		}		
	
	    /// <summary>
	    /// オープンします。
	    /// </summary>	
		public virtual bool open(string name)
		{
			// Any open stream is closed first, so one reader holds at most one named asset at a
			// time; the bundle stays loaded, and another name can be opened later.
			close();

			m_EndOfFile	= false;
			m_IsOpen	= false;

			if (m_AssetBundle == null)
			{
				Debug.Log("Binary data is not loaded!");
				return false;
			}
			
			// A null result means the bundle has no asset of that name; the log line then shows
			// the bundle name and the asset name joined by a slash.
			byte[] textAssetBytes = m_AssetBundle.GetTextAssetBytesFromName(name);
			if (textAssetBytes != null)
			{
			    m_Stream = new MemoryStream(textAssetBytes);
				if (m_Stream != null)
				{
				    m_BinaryReader = new BinaryReader(m_Stream);
				    m_IsOpen = true;
				}
				else
				{
                    Debug.Log("Binary data is stream error! name=" + m_AssetBundle.DetermineName + "/" + name);
				}
			}
			else
			{
				Debug.Log("Binary data is not found! name=" + m_AssetBundle.DetermineName + "/" + name);
			}

			// True only when a stream and a reader were both created.
			return m_IsOpen;
		}
		

	    /// <summary>
	    /// クローズします。
	    /// </summary>
		public virtual void close()
		{
			// Leaves the bundle loaded; only unload releases it.
			m_IsOpen	= false;
			m_EndOfFile	= false;

			if (m_BinaryReader != null)
			{
				m_BinaryReader.Close();
				m_BinaryReader = null;
			}
			
			if (m_Stream != null)
			{
				m_Stream.Close();
				m_Stream = null;
			}			
		}
		
	    /// <summary>
	    /// 文字列終端が無い文字列を任意の文字数分取得します
	    /// </summary>		
		public virtual string getString(int count)
		{
			try
			{
				if (m_BinaryReader == null) return string.Empty;
				
				// Characters are two bytes each in UTF-16, so count 5 reads 10 bytes.
				count *= 2;
				byte[] readbyte = m_BinaryReader.ReadBytes(count);
				// Example: with 6 bytes left and count 5, ReadBytes returns 6 bytes; the flag is
				// set, and the 3 characters read are still returned.
				if (readbyte.Length < count)
				{
					m_EndOfFile = true;		// 最後まで読み込んだ
					
					// 何も読み込めてないなら何も返さない
					if (readbyte.Length == 0)
					{
						return string.Empty;
					}
				}

                // "UNICODE" selects UTF-16 little-endian. TrimEnd then drops the trailing '\0'
                // characters that pad a fixed-length field, so "AB\0\0\0" comes back as "AB".
                string val = Encoding.GetEncoding("UNICODE").GetString(readbyte);
				val = val.TrimEnd('\0');

				return val;
			}
			catch
			{
				// Any exception, not only end of stream, is reported as end of file with an empty
				// string.
				m_EndOfFile = true;
				return string.Empty;
			}
		}
		
	    /// <summary>
	    /// NULL文字終端で文字列を取得します
	    /// </summary>		
		public virtual string getString()
		{
			try
			{
				if (m_BinaryReader == null) return string.Empty;

				string strResult = null;
				// 256 bytes hold 128 characters; a longer string is decoded one buffer at a time
				// and the pieces are joined.
				byte[] byReadBuffer = new byte[ReadBufSize];
				
				while (true)
				{
					// Bytes are paired from the start of the string, so a terminator counts only
					// when both bytes of one character are zero. Example: 41 00 42 00 00 00 stops
					// at i = 4 and decodes the first 4 bytes as "AB".
					for (int i = 0; i < ReadBufSize; i+= 2)
					{
						// 16ビットずつ読み込み
						byReadBuffer[i]     = m_BinaryReader.ReadByte();
						byReadBuffer[i + 1] = m_BinaryReader.ReadByte();
						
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
					// With no terminator among 128 characters, the full buffer is appended and the
					// for loop refills it from index 0.
					strResult = (strResult != null ? strResult + temp : temp);
					
					strResult = strResult.TrimEnd('\0');
				}
			}
			catch (EndOfStreamException ex)
			{
				// Only EndOfStreamException is caught here. Running out before a terminator
				// discards the characters already read and returns an empty string.
				if (ex != null)
				{
					m_EndOfFile = true;		// 最後まで読み込んだ
				}
				return string.Empty;
			}
		}
		
	    /// <summary>
	    /// char(2byte)を取得します
	    /// </summary>			
		public virtual char getChar()
		{
			try
			{
				if (m_BinaryReader == null) return '\0';
				
				byte[] readbyte = m_BinaryReader.ReadBytes(2);
				// With one byte left, the flag is set and that single byte still goes to the
				// decoder.
				if (readbyte.Length < 2)
				{
					m_EndOfFile = true;		// 最後まで読み込んだ
					
					// 何も読み込めてないならNULLを返す
					if (readbyte.Length == 0)
					{
						return '\0';
					}
				}
				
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
		public virtual sbyte getSByte()
		{
			try
			{
				// Without an open reader this returns 0 and leaves the end-of-file flag unset; the
				// numeric getters below behave the same way.
				return m_BinaryReader != null ? m_BinaryReader.ReadSByte() : (sbyte)0;
			}
			catch (EndOfStreamException ex)
			{
				if (ex != null)
				{
					m_EndOfFile	= true;			// 最後まで読み込んだ
				}
				
				return (sbyte)0;
			}
		}	

	    /// <summary>
	    /// signed short(2byte)を取得します
	    /// </summary>			
		public virtual short getShort()
		{
			try
			{
				// BinaryReader reads little-endian. A short read raises EndOfStreamException,
				// which sets the flag and yields 0; the same holds for every numeric getter here.
				return m_BinaryReader != null ? m_BinaryReader.ReadInt16() : (short)0;
			}
			catch (EndOfStreamException ex)
			{
				if (ex != null)
				{
					m_EndOfFile	= true;			// 最後まで読み込んだ
				}
				
				return (short)0;
			}
		}
		
	    /// <summary>
	    /// signed int(4byte)を取得します
	    /// </summary>			
		public virtual int getInt()
		{
			try
			{
				return m_BinaryReader != null ? m_BinaryReader.ReadInt32() : 0;
			}
			catch (EndOfStreamException ex)
			{
				if (ex != null)
				{
					m_EndOfFile	= true;			// 最後まで読み込んだ
				}
				
				return 0;
			}
		}

	    /// <summary>
	    /// byte(1byte)を取得します
	    /// </summary>			
		public virtual byte getByte()
		{
			try
			{
				return m_BinaryReader != null ? m_BinaryReader.ReadByte() : (byte)0;
			}
			catch (EndOfStreamException ex)
			{
				if (ex != null)
				{
					m_EndOfFile	= true;			// 最後まで読み込んだ
				}
				
				return (byte)0;
			}
		}

	    /// <summary>
	    /// ushort(2byte)を取得します
	    /// </summary>			
		public virtual ushort getUShort()
		{
			try
			{
				return m_BinaryReader != null ? m_BinaryReader.ReadUInt16() : (ushort)0;
			}
			catch (EndOfStreamException ex)
			{
				if (ex != null)
				{
					m_EndOfFile	= true;			// 最後まで読み込んだ
				}
				
				return (ushort)0;
			}
		}
		
	    /// <summary>
	    /// uint(4byte)を取得します
	    /// </summary>			
		public virtual uint getUInt()
		{
			try
			{
				return m_BinaryReader != null ? m_BinaryReader.ReadUInt32() : 0;
			}
			catch (EndOfStreamException ex)
			{
				if (ex != null)
				{
					m_EndOfFile	= true;			// 最後まで読み込んだ
				}
				
				return 0;
			}
		}
		
	    /// <summary>
	    /// float(4byte)を取得します
	    /// </summary>			
		public virtual float getFloat()
		{
			try
			{
				return m_BinaryReader != null ? m_BinaryReader.ReadSingle() : 0.0f;
			}
			catch (EndOfStreamException ex)
			{
				if (ex != null)
				{
					m_EndOfFile	= true;			// 最後まで読み込んだ
				}
				
				return 0.0f;
			}
		}
		
	}

}
