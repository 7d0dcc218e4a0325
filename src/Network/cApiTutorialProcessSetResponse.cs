/*
 * Reads the reply to setting tutorial progress: a status code, of which only OK is named, and the
 * notice list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// チュートリアル途中経過設定レスポンス.
	/// </summary>
	public class cApiTutorialProcessSetResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0
		}

		//--------------------------------------
		// メンバ.
		//--------------------------------------
		private eCode m_code;
		//--------------------------------------
		// プロパティ.
		//--------------------------------------
		public	eCode	code	{ get { return m_code; } set { m_code = value; } }

		//--------------------------------------
		// メソッド.
		//--------------------------------------
		public override void	Deserialize( Dictionary<string, object> familyList )
		{
			// The code is read first, then the notices fill the list held by the base response.
			m_code			= aParam.Deserialize_Enum< eCode >( aParam.GetString( familyList, "code" ) );
			m_Notices		= aParam.Deserialize_ObjectArr< cNoticeParam >( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
