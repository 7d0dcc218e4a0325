/*
 * Reads the composite result. It holds the code, the updated samurai, the kunoichi serials gained,
 * the gold spent, a soul item, a campaign flag and the notices. Deserialize reads them in that
 * order and builds fresh param and soul objects on every call.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 侍合成API
	/// </summary>
	public class cApiSamuraiCompositeResponse : aApiResponse
	{
		// データコード
		public enum eCode
		{
			/// <summary>
			/// Besides OK, only 12 and 13 have names; 1 to 11 are not named in this enum.
			/// </summary>
			OK				= 0,	// エラーなし
			CampaignSuccessIsGone = 12, // キャンペーンを受け取っていない
			CampaignDiscountIsGone = 13, // キャンペーンをまだ使っていない
		}


		// 結果コード
		private eCode m_code;
		// 合成後の侍パラメータ
		private cSamuraiParam m_param;
		// 獲得くノ一のシリアルID配列
		private uint[] m_kunoichi = new uint[0];
		// 消費された金貨量
		private uint m_money;
		// 獲得した侍の魂アイテム
		private cItemParam m_soul;
		// キャンペーンによって 5/10 倍に成功した = true つまり +4/+9
		private bool m_great_success;

		// 結果コード
		public eCode code
		{
			get{ return m_code; }
			set{ m_code = value; }
		}
		// 合成後の侍パラメータ
		public cSamuraiParam param
		{
			get{ return m_param; }
			set{ m_param = value; }
		}
		// 獲得くノ一のシリアルID配列
		public uint[] kunoichi
		{
			get{ return m_kunoichi; }
			set{ m_kunoichi = value; }
		}
		// 消費された金貨量
		public uint money
		{
			get{ return m_money; }
			set{ m_money = value; }
		}
		// 獲得した侍の魂アイテム
		public cItemParam soul
		{
			get{ return m_soul; }
			set{ m_soul = value; }
		}
		// キャンペーンによって 5/10 倍に成功した = true つまり +4/+9
		public bool great_success
		{
			get{ return m_great_success; }
			set{ m_great_success = value; }
		}


		// JSONデータからの読み込み
		public override void Deserialize( Dictionary<string,object> familyList )
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList,"code"));
			// A new cSamuraiParam is created before each read, so an object taken from an earlier
			// reply is never overwritten, and param is non-null once this line runs.
			m_param = new cSamuraiParam();
			m_param.Deserialize(aParam.GetHash(familyList,"param"));
			// kunoichi uses Deserialize_Arr<uint>, which gives plain serial numbers, not the
			// object reader used for notices.
			m_kunoichi = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList,"kunoichi",false));
			m_money = aParam.Cast<uint>(familyList,"money");
			// soul is also rebuilt on each call and filled from the "soul" hash the same way as
			// param.
			m_soul = new cItemParam();
			m_soul.Deserialize(aParam.GetHash(familyList,"soul"));
			// great_success is cast directly from its key as a bool, with no string step in
			// between.
			m_great_success = aParam.Cast<bool>(familyList,"great_success");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList,"Notices",true),true);
		}
	}
}
