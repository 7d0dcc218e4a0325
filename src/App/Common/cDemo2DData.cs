/*
 * Loads a 2D demo script as a flat list of commands and walks it by index. load reads the file
 * named from the id over several frames as a coroutine, while setBinary parses a byte array at
 * once. Both reset the index and list, call loadCommand until the input ends, and then call
 * checkFade. A player reads Command, advances with gotoNext, or jumps with gotoLabel, which finds
 * the matching Label command through searchLabel. ID is 0 after a load whose file could not be
 * opened.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// Demo2Dで使用するデータ
	/// </summary>
	public class cDemo2DData
	{
		private		int		m_ID;
		/// <summary>
		/// Holds cDemo2DCommand objects in file order; positions in it are the indices that Index,
		/// searchLabel and getCommand use.
		/// </summary>
		private		ArrayList	m_CommandList = new ArrayList();
		
		/// <summary>
		/// Position of the current command; it may reach Count or go past it, and Command then
		/// returns null.
		/// </summary>
		private		int		m_Index;
		
		/// <summary>
		/// Set only by checkFade, after each load or setBinary.
		/// </summary>
		private		bool	m_FadeUsing;
		
		public      cDemo2DData()
		{
		}

        /// <summary>
        /// フェード中か調べる
        /// </summary>
	    public      bool    FadeUsing{   get{ return m_FadeUsing; }}

		//
		//		デバッグ用
		//
		public		ArrayList	CommandList{	get{ return m_CommandList; }}
		
		//
		//		プロパティ
		//
		public	int ID{			get{ return m_ID; }}
		public  int Index{      get{ return m_Index; }}
		public	int Count{		get{ return m_CommandList.Count; } }
		
		public	cDemo2DCommand	Command
		{ 
			// Past the end gives null rather than an exception: with 5 commands, Index 5 yields
			// null.
			get{ return (m_Index < Count) ? (cDemo2DCommand)m_CommandList[m_Index] : null; }
		}
		
		/// <summary>
		/// データの読み込み
		/// </summary>
		public	IEnumerator	load( int id )
		{
			// The reset happens before the wait, so the old script is already gone while the file
			// is still loading.
			m_Index = 0;
			m_CommandList.Clear();
			
			string		filename = "Demo2D/dm";
			// The id is zero-padded to four digits: id 12 gives "Demo2D/dm0012", and ids with more
			// digits are not cut.
			filename += string.Format( "{0:0000}", id );
			
			cBinaryReader	Reader = new cBinaryReader();
			Reader.loadAndOpen( filename );
			
			// Yields one frame at a time until the reader finishes loading, so load must be run as
			// a coroutine.
			while( Reader.IsLoading ){ yield return null; }

			if( Reader.IsOpen )
			{
				m_ID = id;
				// Each loadCommand call consumes one command and its arguments, so the loop ends
				// only when the reader reaches the end.
				while( !Reader.IsEndOfFile )
				{
					loadCommand( Reader );
				}
			}
			else
			{
				// A failed open leaves the list empty and ID at 0.
				m_ID = 0;
			}

			Reader.unload();
			Reader = null;

            // Runs after parsing because it scans the finished list.
            checkFade();

			yield return null;
		}

        public void loadCommand( cBinaryReader reader )
        {
			// Each record starts with an unsigned 16-bit command id. The case chosen decides how
			// many slots the command gets and which values follow, in slot order: numbers are read
			// as signed 16-bit values and text through getString.
			eDemo2DCommand		command_id = (eDemo2DCommand)reader.getUShort();

			cDemo2DCommand		command = null;
			
			switch( command_id )
			{
			//引数 なし
			case eDemo2DCommand.Exit:
				command = new cDemo2DCommand( command_id, 0 );
				break;
				
			//引数 なし
			case eDemo2DCommand.BgmStop:
			case eDemo2DCommand.WaitCommandAll:
			case eDemo2DCommand.TextColorReset:
			case eDemo2DCommand.WaitApp:
				command = new cDemo2DCommand( command_id, 0 );
				break;
				
			//引数 1
			case eDemo2DCommand.FadeIn:
			case eDemo2DCommand.FadeOut:
			case eDemo2DCommand.WhiteIn:
			case eDemo2DCommand.WhiteOut:
			case eDemo2DCommand.Wait:
			case eDemo2DCommand.BgSet:
			case eDemo2DCommand.Goto:
			case eDemo2DCommand.PictureOff:
			case eDemo2DCommand.TextColorSet:
			case eDemo2DCommand.TextPrintSpeed:
			case eDemo2DCommand.WaitTap:
			case eDemo2DCommand.CallApp:
			case eDemo2DCommand.Label:
				command = new cDemo2DCommand( command_id, 1 ); 
				command.setNumber( 0, reader.getShort() );
				break;
				
			//引数 2
			case eDemo2DCommand.PictureOn:
			case eDemo2DCommand.BgChange:
			case eDemo2DCommand.CharaRemove:
				command = new cDemo2DCommand( command_id, 2 ); 
				command.setNumber( 0, reader.getShort() );
				command.setNumber( 1, reader.getShort() );
				break;
				
			//引数 1 文字列
			case eDemo2DCommand.Print:
			case eDemo2DCommand.SePlay:
			case eDemo2DCommand.BgmPlay:
			case eDemo2DCommand.JinglePlay:
			case eDemo2DCommand.SoundDataLoad:
			case eDemo2DCommand.SoundDataRelease:
			case eDemo2DCommand.VoicePlay:
			case eDemo2DCommand.SoundStop:
			case eDemo2DCommand.SoundDataReleaseDirect:
				command = new cDemo2DCommand( command_id, 1 ); 
				command.setString( 0, reader.getString() );
				break;
				
			//引数 2 文字列
			case eDemo2DCommand.Select2:
				// Four slots alternate text and number: slots 0 and 2 are strings, and slots 1 and
				// 3 are numbers.
				command = new cDemo2DCommand( command_id, 4 ); 
				command.setString( 0, reader.getString() );
				command.setNumber( 1, reader.getShort() );
				command.setString( 2, reader.getString() );
				command.setNumber( 3, reader.getShort() );
				break;
				
			//引数 3
			case eDemo2DCommand.BgWipe:
			case eDemo2DCommand.BgFadeColor:
			case eDemo2DCommand.FgFadeColor:
			case eDemo2DCommand.CharaEntry:
			case eDemo2DCommand.CharaJump:
			case eDemo2DCommand.CharaFace:
				command = new cDemo2DCommand( command_id, 3 ); 
				command.setNumber( 0, reader.getShort() );
				command.setNumber( 1, reader.getShort() );
				command.setNumber( 2, reader.getShort() );
				break;
			
			//引数 4
			case eDemo2DCommand.CharaMove:
			case eDemo2DCommand.CharaShade:
			case eDemo2DCommand.CharaScale:
			case eDemo2DCommand.CharaEntryEx:
				command = new cDemo2DCommand( command_id, 4 ); 
				command.setNumber( 0, reader.getShort() );
				command.setNumber( 1, reader.getShort() );
				command.setNumber( 2, reader.getShort() );
				command.setNumber( 3, reader.getShort() );
				break;
				
			//引数 4, 文字列付き
			case eDemo2DCommand.CharaTalk:
				// Numbers fill slots 0 and 1, and strings fill slots 2 and 3.
				command = new cDemo2DCommand( command_id, 4 ); 
				
				command.setNumber( 0, reader.getShort() );
				command.setNumber( 1, reader.getShort() );
				command.setString( 2, reader.getString() );
				command.setString( 3, reader.getString() );
				break;

			//引数 5
			case eDemo2DCommand.CharaShake:
			case eDemo2DCommand.CharaEmotion:
			case eDemo2DCommand.CharaAdjust:
				command = new cDemo2DCommand( command_id, 5 ); 
				
				command.setNumber( 0, reader.getShort() );
				command.setNumber( 1, reader.getShort() );
				command.setNumber( 2, reader.getShort() );
				command.setNumber( 3, reader.getShort() );
				command.setNumber( 4, reader.getShort() );
				break;
				
			//引数 2, 文字列付き
			case eDemo2DCommand.SePlayDirect:
			case eDemo2DCommand.BgmPlayDirect:
			case eDemo2DCommand.JinglePlayDirect:
			case eDemo2DCommand.VoicePlayDirect:
			case eDemo2DCommand.SoundStopDirect:
				command = new cDemo2DCommand( command_id, 2 ); 
				
				command.setString( 0, reader.getString() );
				command.setString( 1, reader.getString() );
				break;
				
			// -エフェクト
			case eDemo2DCommand.EffectPlay:
				// A string in slot 0, then two numbers.
				command = new cDemo2DCommand( command_id, 3 ); 
				command.setString( 0, reader.getString() );
				command.setNumber( 1, reader.getShort() );
				command.setNumber( 2, reader.getShort() );
				break;
				

			// An unknown id adds nothing and reads no arguments, so the next read starts right
			// after the id; the data must follow these cases for later commands to parse.
			default:
				Debug.LogError( "Bad Command." );
				break;
			}
			
			//追加
			if( command != null ){ m_CommandList.Add( command ); }
        }
		
		/// <summary>
		/// バイナリオブジェクトをセットする
		/// </summary>
		public	void	setBinary( int id, byte[] data )
		{
	 		// Same reset and parse as load, but from bytes in memory and without yielding; ID
	 		// takes the given id whatever the data holds.
	 		m_Index = 0;
			m_CommandList.Clear();
			
			m_ID = id;
			
			cBinaryStreamer		Streamer = new cBinaryStreamer();
			Streamer.open( data );
			
			while( !Streamer.IsEndOfFile )
			{
				loadCommand( Streamer );
			}
			
			Streamer.close();
			Streamer = null;

            checkFade();
		}
		
		//
		//		ラベル検索
		//
		public		int		searchLabel( int label )
		{
			// A negative label skips the search and keeps the current position.
			if( label >= 0 )
			{
				for( int i=0; i<Count; i ++ )
				{
					cDemo2DCommand	Command = (cDemo2DCommand)m_CommandList[i];
					
					// The first Label with a matching number wins, so any later duplicate is never
					// reached.
					if( Command.ID == eDemo2DCommand.Label && Command.getNumber(0) == label ){ return i; }
				}
				
				Debug.LogWarning( "Bad Label." );
			}
			// A missing label, after the warning, also returns the current index, so gotoLabel
			// leaves the position unchanged.
			return m_Index;
		}
		
		/// <summary>
		/// 必定に移動
		/// </summary>
		public	void	gotoLabel( int label )
		{
			m_Index = searchLabel( label );
		}
		
		/// <summary>
		/// 次の行に進む
		/// </summary>
		public  void    gotoNext()
		{
			// No bound check here; reading past the end is handled by Command and getCommand
			// returning null.
			m_Index ++;
		}
		
		/// <summary>
		/// コマンドを取得する
		/// </summary>
		public	cDemo2DCommand	getCommand( int index )
		{
			return (index < Count) ? (cDemo2DCommand)m_CommandList[index] : null;
		}

        /// <summary>
        /// フェード確認
        /// </summary>
        private     void    checkFade()
        {
            //
            //  フェードアウト以降には、フェードを使う命令がない
            //
            m_FadeUsing = false;
            // Scans in order and stops at the first FadeIn or FadeOut: [Wait, FadeIn, FadeOut]
            // sets true, [FadeOut, FadeIn] stays false, and a script with neither stays false.
            foreach( cDemo2DCommand command in m_CommandList )
            {
                //フェードアウト設定したら終了
                if( command.ID == eDemo2DCommand.FadeOut ){ break; }

                //フェードアウトしていない時、フェードコマンドがある
                if( command.ID == eDemo2DCommand.FadeIn ){ m_FadeUsing = true; break; }
            }
        }
	}
}
