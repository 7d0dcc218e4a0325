/*
 * Reads the equip reply. It takes the string code as an eCode, then rebuilds the samurai from the
 * "param" hash into a new cSamuraiParam, then the notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 侍への装備API
	/// </summary>
	public class cApiSamuraiEquipResponse : aApiResponse
	{
		// データコード
		public enum eCode
		{
			OK				= 0,	// エラーなし
		}


		// 結果コード
		private eCode m_code;
		// 更新後の侍データ
		private cSamuraiParam m_param;

		// 結果コード
		public eCode code
		{
			get{ return m_code; }
			set{ m_code = value; }
		}
		// 更新後の侍データ
		public cSamuraiParam param
		{
			get{ return m_param; }
			set{ m_param = value; }
		}


		// JSONデータからの読み込み
		public override void Deserialize( Dictionary<string,object> familyList )
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList,"code"));
			// Replacing the object instead of refilling it means data from an earlier reply is not
			// modified by this one.
			m_param = new cSamuraiParam();
			m_param.Deserialize(aParam.GetHash(familyList,"param"));
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList,"Notices",true),true);
		}
	}
}
