/*
 * Runs the sign-up name entry panel. execute shows the panel, resets it through SetUp, and polls
 * each frame until Sign Up is tapped with a non-empty name, while Update samples the Random and
 * Sign Up buttons. UpdateShow is the one validation step: it trims the text to NAME_MAX, applies
 * Utility.ExclusionString, checks for illegal or blank names, and sets the Sign Up button state,
 * error text and check mark. m_InputRecord holds the last validated text and is what Name returns.
 * Random names are built from numbered text keys whose counts are read from text entries in the
 * constructor.
 */
using UnityEngine;
using System.Collections;
using Samurai.App.Common;
using Samurai.Sound;
using Samurai.UI;

namespace Samurai.App.Title
{
	/// <summary>
	/// タイトルの名前設定UIの制御クラス.
	/// </summary>
	public class cPrefabControllerTitleUINameInput : aPrefabController 
	{
		// 最大文字数
		const int NAME_MAX = 8;
		
		/// <summary>
		/// コースト：起動時.
		/// </summary>
		public cPrefabControllerTitleUINameInput( aSceneController parentScene ) : base( parentScene ) 
		{
			// int.Parse throws if these text entries are not plain integers.
			FamilyNameCount = int.Parse( Text.Get( "FamilyNameCount" ) );
			
			FirstNameCount = int.Parse( Text.Get( "FirstNameCount" ) );
		}
		
		/// <summary>
		/// プロパティゲッター：名前
		/// </summary>
		/// <returns>名前</returns>
		public string Name 
		{
			get 
			{
				return m_InputRecord;
			}
		}
		
		/// <summary>
		/// 名前設定の起動.
		/// </summary>
		/// <returns>コルーチン</returns>
		public IEnumerator execute() 
		{
			while( !IsInitialize ) 
			{
				yield return null;
			}
			
			this.Show();
			
			yield return null;
			
			SetUp();
			
			cSoundManager.GetInstance().PlaySE( ePermanentlySE.se009_DialogOpen ) ;
			
			while( true ) 
			{
				yield return null;
				
				// Edits are validated only when the field loses focus; m_isEditText remembers that
				// it had been selected.
				if (m_UIInput.isSelected )
				{
					m_isEditText = true;
				}
				if (m_isEditText && !m_UIInput.isSelected ) 
				{
					UpdateShow();
					m_isEditText = false;
				}
					
				if( m_SignUpTap ) 
				{
					// The name is checked again here, so a tap with an empty record keeps the
					// panel open.
					if( Name != string.Empty ) 
					{
						break;
					}
				}
				else if( m_RandomTap ) 
				{
					// ランダム名作成
					string name = nameRandom();
					// Sets both value and savedAs, so UpdateShow treats the random name as
					// committed text.
					m_UIInput.value = name;
					m_UIInput.savedAs = name;
					
					UpdateShow();
				}
			}
			
			this.Hide();
			
			// Waits for the hide animation before returning to the caller.
			while( IsPlaying ) 
			{
				yield return null;
			}
		}
		
		/// <summary>
		/// 設定.
		/// </summary>
		public void SetUp() 
		{
			// Clears the input and the record, then validates, so the panel opens with Sign Up
			// disabled and no check mark.
			m_UIInput.savedAs = string.Empty;
			m_UIInput.value = string.Empty;
			
			m_InputRecord	= string.Empty;
			
			UpdateShow();
		}
		
		/// <summary>
		/// 表示(更新).
		/// </summary>
		public void UpdateShow() 
		{
			// If the committed text matches the last validated record but the displayed value
			// differs, the display is simply restored and validation is skipped.
			if( m_InputRecord == m_UIInput.savedAs && 
					m_UIInput.value != m_UIInput.savedAs ) 
			{
				m_UIInput.value = m_UIInput.savedAs;
				return;						
			}
			
			// Keeps only the first NAME_MAX characters; for example, 10 characters gives Remove(8,
			// 2), leaving the first 8.
			if( m_UIInput.savedAs.Length > NAME_MAX ) 
			{
				m_UIInput.savedAs = m_UIInput.savedAs.Remove(NAME_MAX, m_UIInput.savedAs.Length - NAME_MAX);
				m_UIInput.value = m_UIInput.savedAs;
			}
			
			m_InputRecord = m_UIInput.savedAs;
			// The filtered string becomes both the record and the displayed value.
			m_InputRecord = Utility.ExclusionString( m_InputRecord );

			m_UIInput.value = m_InputRecord;
			
			bool			  result = false;
			
			result = Utility.isContainIllegalString( m_InputRecord );

			// Removes both ASCII and full-width spaces, so a name made only of spaces counts as
			// blank.
			string	checkSpace = m_InputRecord;
			checkSpace = checkSpace.Replace( " " , string.Empty );
			checkSpace = checkSpace.Replace( "　" , string.Empty );
			
			// Sign Up is disabled when the name is illegal, empty or blank.
			if( result || m_InputRecord == string.Empty || checkSpace == string.Empty ) 
			{
				m_SignUpButton.Mode = eBtnInputMode.Disable;
			}
			else 
			{
				m_SignUpButton.Mode = eBtnInputMode.Enable;
			}
			
			m_ErrorTextObj.SetSafeActive(result);

			// ✓表示
			if( ( m_InputRecord == string.Empty ) || ( checkSpace == string.Empty ) )
			{
				// The mark is hidden for empty or blank names; otherwise it shows a pink-tinted
				// cross for an illegal name and a white tick for an accepted one.
				m_CheckMark.gameObject.SetSafeActive(false);
			}
			else 
			{
				m_CheckMark.gameObject.SetSafeActive(true);
				
				if( result ) 
				{
					m_CheckMark.spriteName = "st_icon_cross";
					m_CheckMark.color = new Color(1.0f,32.0f/255.0f,155.0f/255.0f);
				}
				else 
				{
					m_CheckMark.spriteName = "st_icon_tick";
					m_CheckMark.color = Color.white;
				}
			}
			
			m_UIInput.UpdateLabel();
		}
		
		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Awake()
		{
			var uiIndexer 	= Object.GetComponent<cMbUIControlIndexer>();
			
			m_RandomButton 	= uiIndexer.getGameObject( "Random"   	).GetComponent<cMbUIControlButton>();
			m_SignUpButton 	= uiIndexer.getGameObject( "SignUp"   	).GetComponent<cMbUIControlButton>();
			
			m_UIInput 		= uiIndexer.getGameObject( "Input"   	).GetComponent<UIInput>();

			m_ErrorTextObj	= uiIndexer.getGameObject( "ErrorText" );

			m_CheckMark		= uiIndexer.getComponent<UISprite>( "CheckMark" );
			this.ShowInit();
		}
		
		/// <summary>
		/// 開始.
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}
		
		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update()
		{
			if( !IsInitialize ) 
			{
				return;
			}
			
			if( IsPlaying ) 
			{
				return;
			}
			
			// Each flag is true only while its button reports Release.
			m_RandomTap 	= m_RandomButton.State 		== eBtnState.Release;
			m_SignUpTap 	= m_SignUpButton.State 		== eBtnState.Release;
		}
		
		/// <summary>
		/// 名前ランダム.
		/// </summary>
		/// <returns>名前</returns>
		private string nameRandom() 
		{
			// Random.Range with integers excludes its maximum, so key runs from 1 to the count;
			// for example, key 7 becomes "FamilyName007".
			int key = Random.Range( 0, FamilyNameCount ) + 1;
			string name = string.Format( "FamilyName{0:000}", key );
			key = Random.Range( 0, FirstNameCount ) + 1;
			string first = string.Format( "FirstName{0:000}", key );

			// The family name text comes first, then the first name text.
			return Text.Get( name ) + Text.Get( first );
		}
		
		private cMbUIControlButton m_RandomButton;
		
		private cMbUIControlButton m_SignUpButton;
		
		private bool m_RandomTap;
		
		private bool m_SignUpTap;
		
		private string m_InputRecord = string.Empty;
		
		//全体の名前姓名パターン数
		int FamilyNameCount;
		int FirstNameCount;
		
		// 文字入力
		private UIInput m_UIInput; 
		
		// 姓名組み合わせのダミーオブジェクト
		private GameObject m_DummyNameObj;
		
		// エラー表示object
		private GameObject m_ErrorTextObj;
		
		// ✓表示SPRITE
		private UISprite m_CheckMark;
		
		// 文字入力を行ったか
		private bool m_isEditText;
	}
}
