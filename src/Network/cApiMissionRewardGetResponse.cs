/*
 * Holds the server's reply to claiming mission rewards. Deserialize reads a decoded key/value
 * dictionary and fills the result code, four item arrays, the mission state list, the AP value
 * with its change time, and the notices list kept by the base response. Every array field starts
 * as an empty array, so reading one before Deserialize runs gives zero items instead of null.
 * After Deserialize, each array holds whatever aParam.Deserialize_ObjectArr returned for its key.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Samurai.Network {
	// アイテム受取(リスト内のIDで示される報酬を受け取る、既に受け取り済みだったら受け取られない)
	public class cApiMissionRewardGetResponse : aApiResponse {

		// レスポンスコード
		public enum eCode {
			OK = 0,
		}

		// ** インスタンスプロパティ ********************************

		// レスポンスコード
		private eCode m_code;
		public  eCode code{ get { return this.m_code; } set { this.m_code = value; } }
		
		// 達成不可ミッション報酬
		private cItemParam[] m_rewardItems = new cItemParam[0];
		public  cItemParam[] rewardItems{ get { return this.m_rewardItems; } set { this.m_rewardItems = value; } }

		// 達成ミッション報酬
		private cItemParam[] m_rewardCompleteItems = new cItemParam[0];
		public  cItemParam[] rewardCompleteItems{ get { return this.m_rewardCompleteItems; } set { this.m_rewardCompleteItems = value; } }
		
		// 達成不可ミッション報酬
		private cItemParam[] m_presentItems = new cItemParam[0];
		public  cItemParam[] presentItems { get { return this.m_presentItems; } set { this.m_presentItems = value; } }
		
		// 達成ミッション報酬
		private cItemParam[] m_presentCompleteItems = new cItemParam[0];
		public  cItemParam[] presentCompleteItems{ get { return this.m_presentCompleteItems; } set { this.m_presentCompleteItems = value; } }
		
		// ミッションの状態
		private cMissionParentParam[] m_MissionList = new cMissionParentParam[0];
		public  cMissionParentParam[] MissionList { get { return this.m_MissionList; } set { this.m_MissionList = value; } }

		// AP
		private uint m_Ap;
		public  uint Ap { get { return this.m_Ap; } set { this.m_Ap = value; } }

		// Apの状態が変更された時間
		private string m_ApAt;
		public  string ApAt { get { return this.m_ApAt; } set { this.m_ApAt = value; } }

		// ** インスタンスメソッド *******************************

		// ** 抽象メソッド ***************************************


		// デシリアライズ
		public override void Deserialize( Dictionary<string,object> familyList ) {
			// The code arrives as a string and is turned into eCode, which declares only OK (0).
			this.m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			// The four item lists and the mission list are each read with both flags set to false.
			this.m_rewardItems = aParam.Deserialize_ObjectArr<cItemParam>( aParam.GetList( familyList, "rewardItems", false ), false );
			this.m_rewardCompleteItems = aParam.Deserialize_ObjectArr<cItemParam>( aParam.GetList( familyList, "rewardCompleteItems", false ), false );
			this.m_presentItems = aParam.Deserialize_ObjectArr<cItemParam>( aParam.GetList( familyList, "presentItems", false ), false );
			this.m_presentCompleteItems = aParam.Deserialize_ObjectArr<cItemParam>( aParam.GetList( familyList, "presentCompleteItems", false ), false );
			this.m_MissionList = aParam.Deserialize_ObjectArr<cMissionParentParam>( aParam.GetList( familyList, "MissionList", false ), false );

			// Ap is read as an unsigned value, and ApAt keeps the raw string the server sent; it
			// is not parsed into a time.
			this.m_Ap = aParam.Cast<uint>( familyList, "Ap" );
			this.m_ApAt = aParam.GetString( familyList, "ApAt" );
			// m_Notices is assigned here but declared in the base response. It is the only list
			// read with both flags set to true.
			this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
