/*
 * Parses a PvP record reply. Deserialize reads the result code, turns the Record list into
 * cPvPRecodeParam objects, casts MaxRanking to uint and reads the inherited notices.
 */
using System.Collections.Generic;

//----------------------------------------------------------------------
//!< ランキング取得
//----------------------------------------------------------------------
namespace Samurai.Network
{
	// Setter
	public class cApiPvpRecordResponse : aApiResponse {

		public enum eCode{
			OK,	//!< 成功
		}

		private eCode m_code;//!< レスポンス結果
		/// <summary>
		/// Record starts empty and Deserialize replaces it; its list passes false to both helpers,
		/// while Notices passes true.
		/// </summary>
		private cPvPRecodeParam[] m_Record=new cPvPRecodeParam[0];//!< リスト
		private uint m_MaxRanking;//!< 今期の最大順位

		//!< コンストラクタ
		public cApiPvpRecordResponse(){}		

		//!< レスポンス結果
		public eCode code{
			get{ return m_code; }
			set{ m_code=value; }
		}

		//!< リスト
		public cPvPRecodeParam[] Record{
			get{ return m_Record; }
			set{ m_Record=value; }
		}

		//!< 今期の最大順位
		public uint MaxRanking{
			get{ return m_MaxRanking; }
			set{ m_MaxRanking=value; }
		}

		public override void Deserialize( Dictionary<string,object> familyList ){
			m_code=aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			m_Record=aParam.Deserialize_ObjectArr<cPvPRecodeParam>( aParam.GetList( familyList, "Record", false ), false );
			// MaxRanking is cast to uint, like the other counters in these responses.
			m_MaxRanking=aParam.Cast<uint>( familyList, "MaxRanking" );
			
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	}
}
