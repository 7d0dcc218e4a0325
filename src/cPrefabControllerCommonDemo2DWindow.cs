/*
 * A message window that types text out one character at a time and then waits for a tap.
 * printMessage is a coroutine. Its progress is tracked by three flags: m_PrintWait (still typing),
 * m_KeyWait (waiting for a tap) and m_Skip. A tap, seen either in Update through the back button
 * or through Tap, clears whichever wait is active, so the first tap finishes the typing and a
 * later tap ends the wait. The player name is inserted into names and messages through {0} format
 * placeholders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;

namespace Samurai
{
	namespace App.Common
	{
		/// <summary>
		/// DemoMov2Dで使うウィンドウのプレハブです.
		/// </summary>
		public class cPrefabControllerCommonDemo2DWindow : aPrefabController
		{
			/// <summary>
			/// Default number of frames waited after each character; Clear restores WaitCount to
			/// this value.
			/// </summary>
			private const int	PrintWaitCount	= 2;
			private const string CueName = "se012";
			private cPlayer		m_Player;
			
			private cMbUIControlButton m_TapButton;
			private UILabel m_Name;
			private UILabel m_Message;
			private GameObject m_KeyWaitObject;
			
			private bool m_KeyWait;
			private bool m_PrintWait;
			private bool m_Skip;
			
			private	int	m_PrintWaitCount;
			
			/// <summary>
			/// This field is not read anywhere in the class.
			/// </summary>
			private int m_ActorDepth;

			public cPrefabControllerCommonDemo2DWindow(aSceneController parentScene):base(parentScene){
			
				m_Player = GameManager.ParamManager.Player;
			}

			public string Name{
				get{return m_Name.text;}
				// The value is used as a format string with the player name as {0}, so any literal
				// braces must be written doubled.
				set{m_Name.text = string.Format(value,m_Player.Name);}
			}

			public int WaitCount{
				get{return m_PrintWaitCount;}
				set{m_PrintWaitCount = value;}
			}

			public void setColor(Color col){
				
				this.m_Message.color = col;
			}

			/// <summary>
			/// A caller should run Clear first to reset the flags, wait count and color from an
			/// earlier message.
			/// </summary>
			public IEnumerator printMessage(string msg){
				
				m_Skip		= false;
				
				m_Message.text = string.Empty;
				m_PrintWait = true;

				// 文中の変数置き換え
				string work = string.Format(msg,m_Player.Name);
				
				// Here work is the message with {0} replaced by the player name; count is measured
				// after that replacement.
				int count = work.Length;
				int no;
				
				for(int i = 0;i < count;){
					
					// 特殊タグの記述か？
					int len = this.getColorTagSize(work,i);
					// A recognized color tag is copied whole with no wait between its characters,
					// so tags are never shown half-typed.
					if(len > 0){
						for(int j = 0;j < len;j++){
							m_Message.text += work[no = i++];
						}
					}else{
						m_Message.text += work[no = i++];
						
						// 1文字ごとにWaitを入れてワイプする
						for(int j = 0;j < m_PrintWaitCount;j++){
							yield return null;
						}
						
						// スキップする?
						if(m_PrintWait == false || m_Skip == true){
							// A cleared m_PrintWait (from a tap) or a set m_Skip puts the whole
							// text in at once and stops typing.
							m_Message.text = work;
							break;
						}
					}
				}
				
				m_PrintWait = false;
				// One frame passes between the end of typing and showing the key-wait marker.
				yield return null;
				
				this.ShowKeyWait(true);
				
				// The coroutine ends when a tap clears m_KeyWait or when Skip is set.
				while(m_KeyWait == true && m_Skip == false){
					yield return null;
				}
			}

			/// <summary>
			/// Returns the length of a color tag that starts at index, counting both brackets, or 0
			/// if no tag starts there.
			/// </summary>
			private int getColorTagSize(string text,int index){
				
				if (text[index] != '['){
					return 0;
				}
				
				int length = 1;
				// length counts from '[' to the first ']' inclusive; if the text ends before a ']'
				// is found, there is no tag.
				for (int i2 = index; i2 >= text.Length || text[i2] != ']'; ++i2){
					if (i2 >= text.Length)
						return 0;
					++length;
				}
				
				// カラーリセットコマンドか？
				if (length == 3 && text[index + 1] == '-'){
					// "[-]" gives length 3 with '-' inside and is accepted.
					return length;
				}
				
				switch (length){
				case 4:
				case 8:
				case 10:
					// For lengths 4, 8 and 10 every character between the brackets must be a hex
					// digit; for example "[ff0000]" has length 8 and six hex digits, so it returns
					// 8.
					for (int i2 = index + 1; i2 < (index + length - 1); ++i2){
						char hexChar = text[i2];
						if (hexChar < '0' || hexChar > '9'){
							if (hexChar < 'a' || hexChar > 'f'){
								if (hexChar < 'A' || hexChar > 'F')
									return 0;
							}
						}
					}
					return length;
				}
				
				return 0;
			}
			
			//============================
			// メッセージ初期化
			//============================
			public void Clear(){
				
				m_PrintWaitCount = PrintWaitCount;
				
				this.m_Skip = false;
				this.m_KeyWait = false;
				this.m_PrintWait = false;
				
				m_Message.text = string.Empty;
				m_Message.color = Color.white;
			}

			//===============================
			// ライフサイクル
			//===============================
			public override void Awake(){

				cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
				
				// 名前とメッセージ
				this.m_Name = indexer.getGameObject("Name").GetComponent<UILabel>();
				this.m_Message = indexer.getGameObject("Message").GetComponent<UILabel>();
				this.m_KeyWaitObject = indexer.getGameObject("KeyWait");
				
				// The key-wait marker starts hidden, and ShowKeyWait is the only method that
				// changes it.
				CSTransform.SetSafeActive(m_KeyWaitObject,false);
				
				this.m_TapButton = indexer.getGameObject("Back").GetComponent<cMbUIControlButton>();
				
				this.ShowInit();
			}
			
			public override void Start(){
				
				this.InitializeEnd();
			}
			
			public override void Update(){
				
				if(this.IsInitialize == false){
					return;
				}
				
				if(this.IsPlaying == true){
					return;
				}
				
				if(m_KeyWait == true){
					// The same button serves both waits; a tap here ends the key wait and plays
					// the cue sound.
					if(m_TapButton.State == eBtnState.Release){
						this.ShowKeyWait(false);
						ParentScene.SoundManager.PlaySE(CueName);
					}
				}
				
				if(m_PrintWait == true){
					if(m_TapButton.State == eBtnState.Release){
						m_PrintWait = false;
					}
				}
			}

			private void ShowKeyWait(bool flag){
				m_KeyWait = flag;
				CSTransform.SetSafeActive(m_KeyWaitObject,flag);
			}
			
			/// <summary>
			/// Skip(false) clears the flag again; printMessage also resets it each time it starts.
			/// </summary>
			public void Skip(bool flag = true){
				m_Skip = flag;
			}

			/// <summary>
			/// Does the same as the button handling in Update, so other code can advance the
			/// window.
			/// </summary>
			public void Tap(){
				
				if(m_KeyWait == true){
					this.ShowKeyWait(false);
					ParentScene.SoundManager.PlaySE(CueName);
				}
				if(m_PrintWait == true){
					m_PrintWait = false;
				}
			}
		}
	}
}
