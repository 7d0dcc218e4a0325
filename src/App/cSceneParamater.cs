using System;
using UnityEngine;
using System.Collections.Generic;

namespace Samurai.App {
	/// <summary>
	/// シーンパラメータークラス
	/// </summary>	
	/// 
	//シーン処理。
	//------------------------------------------------------------------
	public class cSceneParamater{
		//パラメータクラス
		///////////////////////////////////

		protected Dictionary<string,string>		m_Paramater = new Dictionary<string, string>();
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Samurai.App.cSceneParamater"/> class.
		/// </summary>
		public cSceneParamater(){}
		
		public cSceneParamater( string sceneName ){
			SetValue( "SceneName", sceneName );
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Samurai.App.cSceneParamater"/> class.
		/// </summary>
		/// <param name="sceneParamater">Scene paramater.</param>
		public cSceneParamater( cSceneParamater sceneParamater ){
			// Copies the keys and values, so later changes to the source do not reach this copy.
			foreach( string key in sceneParamater.Keys ){
				//加える
				m_Paramater.Add( key, sceneParamater.GetValue ( key ) );
			}
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <returns>指定したキーの値</returns>
		/// <param name="warningCheck">レフター警告チェック</param>
		public string GetValue( string key, bool warningCheck = false ){
			string result;
			// A missing key gives an empty string, never null. Callers cannot distinguish it from
			// a stored empty value.
			if( m_Paramater.TryGetValue( key, out result ) == false ){
				if( warningCheck ){
					Debug.LogWarning( "cSceneManager.GetValue() : key is not found: key = " + key );
				}
				result = string.Empty;
			}
			return result;
		}

		/// <summary>
		/// Gets the value int.
		/// </summary>
		/// <returns>指定したキーの値</returns>
		/// <param name="warningCheck">レフター警告チェック</param>
		public int GetValueInt( string key, bool warningCheck = false ){
			string str = GetValue( key, warningCheck );

			int result;
			// Missing, empty or unparsable values and overflow all give 0. A stored "0" gives the
			// same result.
			if( Int32.TryParse(str, out result) == true ){
				return result;
			}
			return 0;
		}

		/// <summary>
		/// Gets the value short.
		/// </summary>
		/// <returns>指定したキーの値</returns>
		/// <param name="warningCheck">レフター警告チェック</param>
		public short GetValueShort( string key, bool warningCheck = false ){
			string str = GetValue( key, warningCheck );
			
			short result;
			// Values outside the short range, such as "40000", give 0.
			if( Int16.TryParse(str, out result) == true ){
				return result;
			}
			return 0;
		}

		/// <summary>
		/// Gets the value uint.
		/// </summary>
		/// <returns>指定したキーの値</returns>
		/// <param name="warningCheck">レフター警告チェック</param>
		public uint GetValueUint( string key, bool warningCheck = false ){
			string str = GetValue( key, warningCheck );
			
			uint result;
			// Negative text such as "-1" fails the parse and gives 0.
			if( UInt32.TryParse(str, out result) == true ){
				return result;
			}
			return 0;
		}

		/// <summary>
		/// Gets the value ushort.
		/// </summary>
		/// <returns>指定したキーの値</returns>
		/// <param name="warningCheck">レフター警告チェック</param>
		public ushort GetValueUshort( string key, bool warningCheck = false ){
			string str = GetValue( key, warningCheck );
			
			ushort result;
			// Anything outside 0 to 65535 gives 0.
			if( UInt16.TryParse(str, out result) == true ){
				return result;
			}
			return 0;
		}

		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <result>キー</result>
		/// <value>値</value>
		public void SetValue( string key, string val ){
			// The only member that locks, because SceneChange calls it from a worker thread. The
			// reads and Clear in other members are not locked.
			lock( m_Paramater ){
				string result = string.Empty;
				if( m_Paramater.TryGetValue( key, out result ) == true ) {
					m_Paramater[key] = val;
				}
				else{
					m_Paramater.Add( key, val );
				}
			}
		}
		
		
		/// <summary>
		/// Deletes the key.
		/// </summary>
		/// <result><c>true</c>, if key was deleted, <c>false</c> otherwise.</result>
		/// <value>The key.</value>
		public bool DeleteKey( string key ){
			// Only removes a key that is present. A missing key returns false without touching the
			// dictionary.
			if( HasKey( key ) ){
				m_Paramater.Remove( key );
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Haves the key.
		/// </summary>
		/// <returns><c>true</c>, if key was haved, <c>false</c> otherwise.</returns>
		/// <param name="key">Key.</param>
		public bool HasKey( string key  ){
			string result = string.Empty;
			return m_Paramater.TryGetValue( key, out result );
		}
		
		/// <summary>
		/// Gets the keys.
		/// </summary>
		/// <value>The keys.</value>
		public Dictionary<string, string>.KeyCollection Keys{
			get{
				// This is a live view of the dictionary. Changing parameters while it is being
				// enumerated throws.
				return m_Paramater.Keys;
			}
		}


		public void ClearSceneParamater(){
			// Keeps only SceneName. When it was missing, it is re-added as an empty string.
			string scenename;
			scenename = GetValue("SceneName");
			m_Paramater.Clear();
			m_Paramater.Add("SceneName",scenename);
		}
	}
	
	
	
	/// <summary>
	/// Keys that are shared between scenes. Each value is sent as "key=value" and read back by
	/// splitting on '='.
	/// </summary>
	public static class cSceneParamaterKey {
		public const string SceneName = "SceneName";
		public const string Argument = "Argument";
		public const string ReturnSceneName = "ReturnSceneName";
		public const string DemoName = "DemoName";
		public const string NextSceneName = "NextSceneName";
		public const string NextSceneArgument = "NextSceneArgument";
		public const string NextSceneLoadMode = "NextSceneLoadMode";
		
		//  依頼一覧
		public const string questID	= "questID";	// questIDの受け渡しは任務一覧のみで記述
		public const string stageQuestID	= "stageQuestID";	// stageQuestIDの受け渡しはHomePartyOrganizationMainと、HomeQuestTopMainで記述
		public const string stageDifficulty	= "stageDifficulty";	// stageDifficultyの受け渡しはHomePartyOrganizationMainと、HomeQuestTopMainで記述
		public const string backFromHomePartyOrganization = "backFromHomePartyOrganization"; // HomePartyOrganizationMainから戻ったかのflag。CSStageInfoDialog生成時に使用する。
		public const string FromGlobalMenu = "FromGlobalMenu";		// グローバルメニューからなのか
		// 容量制限ダイアログからの ボタン遷移由来のジャンプかの識別子
		public const string FromCapacityLimitDialog = "FromQapacityLimitDialog";
		/// <summary>
		/// No escaping is done. An '&amp;', '?' or '=' inside value will break parsing when the
		/// pair goes through the string overload of NextScene.
		/// </summary>
		public static string MakeParamater( string key, string value = "true" ){
			return key + "=" + value;
		}
    }
}
