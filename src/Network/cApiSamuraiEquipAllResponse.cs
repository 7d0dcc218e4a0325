/*
 * Reads the bulk-equip reply. The code is converted from its string form, then the "result_items"
 * list becomes cItemParam objects, then the notices are filled.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// アイテム一括装備API
	/// </summary>
	public class cApiSamuraiEquipAllResponse : aApiResponse
	{
		// データコード
		public enum eCode
		{
			OK				= 0,	// エラーなし
		}


		// 結果コード
		private eCode m_code;
		// 着脱されたアイテム報酬
		private cItemParam[] m_result_items = new cItemParam[0];

		// 結果コード
		public eCode code
		{
			get{ return m_code; }
			set{ m_code = value; }
		}
		// 装備されたアイテム報酬
		public cItemParam[] result_items
		{
			// Starts as an empty array, so it is not null before Deserialize runs.
			get{ return m_result_items; }
			set{ m_result_items = value; }
		}


		// JSONデータからの読み込み
		public override void Deserialize( Dictionary<string,object> familyList )
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList,"code"));
			// Reads with both flags false, as the other non-notice item lists do.
			m_result_items = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList,"result_items",false),false);
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList,"Notices",true),true);
		}
	}
}
