//----------------------------------------------------------------------
//!< クエストクリアー 2
//----------------------------------------------------------------------
namespace Samurai.Network
{
	// Request
	public class cApiQuestEnd2Request : aApiRequest {

		/// <summary>
		/// These constants drive the overridden properties: an authenticated POST to the endmap
		/// path on the game server, with REQUEST_COUNT reported as the retry count.
		/// </summary>
		const int REQUEST_COUNT=1;
		const string API_NAME="QuestEnd2";
		const string API_PATH="api/v1/quest/endmap";
		const eServerType SERVER_TYPE=eServerType.Game;
		const bool AUTH_CHECK=true;
		const eHttpMethod HTTP_METHOD=eHttpMethod.Post;

		//!< 可変リクエスト
		uint m_uid;//!< 誰が
		/// <summary>
		/// Written as an unquoted number; Serialize does not check it against the listed codes, so
		/// any uint reaches the server.
		/// </summary>
		uint m_result;//!< 結果（0:負け／1:勝ち／2:リタイア/3：チェックポイント）
		/// <summary>
		/// The five bool arrays each start empty, not null, and are each serialized by
		/// Serialize_Arr with true then false. The setters replace the reference, so whatever array
		/// is set is the one passed to that helper.
		/// </summary>
		bool[] m_mission=new bool[0];//!< ミッションの結果
		bool[] m_itembox=new bool[0];//!< 宝箱の結果
		bool[] m_itembox2=new bool[0];//!< 宝箱2の結果
		bool[] m_itembox3=new bool[0];//!< 宝箱3の結果
		bool[] m_moneybox=new bool[0];//!< 金箱の結果
		/// <summary>
		/// The map ID list goes through Serialize_Arr with false as its first flag, unlike the bool
		/// arrays, which pass true.
		/// </summary>
		uint[] m_map=new uint[0];//!< マップIDリスト

		/// <summary>
		/// Serialize calls ToString on both strings with no null check, so each must be assigned
		/// first or a NullReferenceException is thrown; they are written between double quotes.
		/// </summary>
		string m_nonce;//!< ノンス
		string m_signature;//!< シグネチャ

		uint m_friend;//!< フレンド作り
		/// <summary>
		/// gateflag is a signed int while friend and luck are uint; all three are sent as unquoted
		/// decimals.
		/// </summary>
		int m_gateflag;//!< チェックポイントを通過したかどうか
		uint m_luck;//!< 運

		/// <summary>
		/// The battle statistics default to 0 and are always sent, so leaving one unset reports
		/// zero rather than dropping the key.
		/// </summary>
		int m_MaxDamages;//最大ダメージ
		int m_WeakAttackCount;//弱点
		int m_AllAttackCount;//全体
		int m_AllAttackFinishCount;	//全滅
		int m_TotalLostHPAmount;	//ボスに与えたダメージ
		int m_WithdrawalUnitCount;	//撤退
		int m_TotalTurn;	//ターン数

		/// <summary>
		/// Serialized through Serialize_ObjectArr; the default is an empty array.
		/// </summary>
		cItemParam[] m_UsedItems=new cItemParam[0];	//!< 使用済みアイテムリスト

		//!< コンストラクタ
		public cApiQuestEnd2Request(){}

		/// <summary>
		/// retryCount returns REQUEST_COUNT, so changing the constant above changes the value the
		/// shared request code sees.
		/// </summary>
		public override int retryCount{ get{ return REQUEST_COUNT; } }
		public override string apiName{ get{ return API_NAME; } }
		public override string apiPath{ get{ return API_PATH; } }
		public override eServerType serverType{ get{ return SERVER_TYPE; } }
		public override bool authCheck{ get{ return AUTH_CHECK; } }
		public override eHttpMethod httpMethod{ get{ return HTTP_METHOD; } }

		//!< レスポンス用オブジェクトの生成
		public override aApiResponse createResponseData(){ return new cApiQuestEnd2Response(); }

		//!< 誰が
		public uint uid{
			get{ return m_uid; }
			set{ m_uid=value; }
		}
		//!< 結果（0:負け／1:勝ち／2:リタイア／3：チェックポイント）
		public uint result{
			get{ return m_result; }
			set{ m_result=value; }
		}
		//!< ミッションの結果
		public bool[] mission{
			get{ return m_mission; }
			set{ m_mission=value; }
		}
		//!< 宝箱の結果
		public bool[] itembox{
			get{ return m_itembox; }
			set{ m_itembox=value; }
		}
		//!< 宝箱2の結果
		public bool[] itembox2{
			get{ return m_itembox2; }
			set{ m_itembox2=value; }
		}
		//!< 宝箱3の結果
		public bool[] itembox3{
			get{ return m_itembox3; }
			set{ m_itembox3=value; }
		}
		//!< 金箱の結果
		public bool[] moneybox{
			get{ return m_moneybox; }
			set{ m_moneybox=value; }
		}

		//!< ノンス
		public string nonce{
			get{ return m_nonce; }
			set{ m_nonce=value; }
		}

		//!< シグネチャ
		public string signature{
			get{ return m_signature; }
			set{ m_signature=value; }
		}

		//!< フレンド作り
		public uint friend{
			get{ return m_friend; }
			set{ m_friend=value; }
		}
		//!< マップリスト
		public uint[] map{
			get{ return m_map; }
			set{ m_map=value; }
		}

		//!< チェックポイントを通過したかどうか
		public int gateflag{
			get{ return m_gateflag; }
			set{ m_gateflag=value; }
		}

		//!< 運
		public uint luck{
			get{ return m_luck; }
			set{ m_luck=value; }
		}

		//!< 最大ダメージ
		public int MaxDamages{
			get{return m_MaxDamages;}
			set{m_MaxDamages=value;}
		}

		//!< 弱点攻撃スキルを実行したターン数
		public int WeakAttackCount{
			get{return m_WeakAttackCount;}
			set{m_WeakAttackCount=value;}
		}

		//!< 全体攻撃スキルを実行したターン数
		public int AllAttackCount{
			get{return m_AllAttackCount;}
			set{m_AllAttackCount=value;}
		}

		//!< 全体攻撃スキルで味方全滅直前だったターン数
		public int AllAttackFinishCount{
			get{return m_AllAttackFinishCount;}
			set{m_AllAttackFinishCount=value;}
		}

		//!< ボスに与えたダメージ
		public int TotalLostHPAmount{
			get{return m_TotalLostHPAmount;}
			set{m_TotalLostHPAmount=value;}
		}

		//!< 撤退設定
		public int WithdrawalUnitCount{
			get{return m_WithdrawalUnitCount;}
			set{m_WithdrawalUnitCount=value;}
		}

		//!< クリアまでのターン数
		public int TotalTurn{
			get{return m_TotalTurn;}
			set{m_TotalTurn=value;}
		}

		//!< 使用済みアイテムリスト
		public cItemParam[] UsedItems{
			get{ return m_UsedItems; }
			set{ m_UsedItems=value; }
		}

		//!< リクエストのJSON文字列を返却
		public override string Serialize(){
			// Serialize emits 21 keys in a fixed order: the 17 of the plain quest end request plus
			// itembox2, itembox3, map and gateflag. Each key is a literal string, so renaming a
			// property does not rename the key sent, and a new field needs its own line here. A
			// request left at its defaults sends 0 for uid, result, friend, gateflag, luck and
			// every statistic.
			return
				"{" +
					"\"uid\":"+m_uid.ToString()+"," +
					"\"result\":"+m_result.ToString()+"," +
					"\"mission\":"+aParam.Serialize_Arr(m_mission, true, false) +"," +
					"\"itembox\":" +aParam.Serialize_Arr(m_itembox, true, false) +"," +
					"\"itembox2\":" + aParam.Serialize_Arr(m_itembox2, true, false) + "," +
					"\"itembox3\":" + aParam.Serialize_Arr(m_itembox3, true, false) + "," +
					"\"moneybox\":"+aParam.Serialize_Arr(m_moneybox, true, false) +"," +
					"\"nonce\":\"" + m_nonce.ToString() + "\"," +
					"\"signature\":\"" + m_signature.ToString() + "\"," +
					"\"friend\":"+m_friend.ToString()+"," +
					"\"map\":" + aParam.Serialize_Arr(m_map, false, false) + "," +
					"\"gateflag\":"+m_gateflag.ToString()+"," +
					"\"luck\":"+m_luck.ToString()+"," +
					"\"MaxDamages\":"+m_MaxDamages.ToString()+"," +
					"\"WeakAttackCount\":"+m_WeakAttackCount.ToString()+"," +
					"\"AllAttackCount\":"+m_AllAttackCount.ToString()+"," +
					"\"AllAttackFinishCount\":"+m_AllAttackFinishCount.ToString()+"," +
					"\"TotalLostHPAmount\":"+m_TotalLostHPAmount.ToString()+"," +
					"\"WithdrawalUnitCount\":"+m_WithdrawalUnitCount.ToString()+"," +
					"\"TotalTurn\":"+m_TotalTurn.ToString()+"," +
					"\"UsedItems\":"+aParam.Serialize_ObjectArr(m_UsedItems)+"," +
				"}";
		}
		//!< クエリストリングの生成
		public override string GetQueryString(){ return null; }
	}


	// Setter
	public class cApiQuestEnd2Response : aApiResponse {

		/// <summary>
		/// OK is the only member the code string can be mapped to here.
		/// </summary>
		public enum eCode{
			OK,
		}

		private eCode m_code;//!< レスポンス結果
		/// <summary>
		/// Null until Deserialize assigns a new cQuestResultParam built from the nested result
		/// object.
		/// </summary>
		private cQuestResultParam m_result;//!< 獲得物結果
		/// <summary>
		/// No description accompanies flag, money, dlc_update and friends; Deserialize reads them
		/// from the keys of the same names.
		/// </summary>
		private uint m_flag;
		private uint m_money;
		private bool m_dlc_update;
		private uint m_friends;

		/// <summary>
		/// Both point totals are signed and are filled from the TotalPoint and SubtotalPoint keys.
		/// </summary>
		private int m_TotalPoint;//!< ポイントの合計
		private int m_SubtotalPoint;//!< ポイントの加算値

		/// <summary>
		/// All eight point and reward arrays start empty, so reading one before Deserialize yields
		/// zero entries instead of null.
		/// </summary>
		private cPointQuestBonusEntityParam[] m_PointBase=new cPointQuestBonusEntityParam[0];//!< ポイント関連った内訳詳細のリスト
		private cPointQuestBonusEntityParam[] m_PointBonus=new cPointQuestBonusEntityParam[0];//!< ポイント関連った内訳詳細のリスト
		private cPointQuestBonusEntityParam[] m_PointLimitedBonus=new cPointQuestBonusEntityParam[0];//!< ポイント関連った内訳詳細のリスト
		private cPointQuestBonusEntityParam[] m_PointPenalty=new cPointQuestBonusEntityParam[0];//!< ポイント関連った内訳詳細のリスト
		private cPointQuestBonusEntityParam[] m_PointContinue=new cPointQuestBonusEntityParam[0];//!< ポイント関連った内訳詳細のリスト

		private cPointQuestRewardParam[] m_PointQuestRewards=new cPointQuestRewardParam[0];//!< ポイント関連った内訳詳細のリスト
		private cPointQuestRewardParam[] m_PointQuestPresentRewards=new cPointQuestRewardParam[0];//!< ポイント関連った内訳詳細のリスト
		private cPointQuestRewardParam[] m_PointQuestNextRewards=new cPointQuestRewardParam[0];//!< ポイント関連った内訳詳細のリスト

		//!< コンストラクタ
		public cApiQuestEnd2Response(){}

		//!< レスポンス結果
		public eCode code{
			get{ return m_code; }
			set{ m_code=value; }
		}

		//!< 獲得物結果
		public cQuestResultParam result{
			get{ return m_result; }
			set{ m_result=value; }
		}

		public uint flag{
			get{ return m_flag; }
			set{ m_flag=value; }
		}

		public uint money{
			get{ return m_money; }
			set{ m_money=value; }
		}

		public bool dlc_update{
			get{ return m_dlc_update; }
			set{ m_dlc_update=value; }
		}

		public uint friends{
			get{ return m_friends; }
			set{ m_friends=value; }
		}


		//!< 基本点
		public cPointQuestBonusEntityParam[] PointBase{
			get{ return m_PointBase; }
			set{ m_PointBase=value; }
		}

		//!< 撃破ボーナス
		public cPointQuestBonusEntityParam[] PointBonus{
			get{ return m_PointBonus; }
			set{ m_PointBonus=value; }
		}

		//!< ターンボーナス
		public cPointQuestBonusEntityParam[] PointLimitedBonus{
			get{ return m_PointLimitedBonus; }
			set{ m_PointLimitedBonus=value; }
		}

		//!< 減点
		public cPointQuestBonusEntityParam[] PointPenalty{
			get{ return m_PointPenalty; }
			set{ m_PointPenalty=value; }
		}

		//!< 倍率
		public cPointQuestBonusEntityParam[] PointContinue{
			get{ return m_PointContinue; }
			set{ m_PointContinue=value; }
		}


		//!< クエスト自体の報酬リスト
		public cPointQuestRewardParam[] PointQuestRewards{
			get{ return m_PointQuestRewards; }
			set{ m_PointQuestRewards=value; }
		}

		/// <summary>
		/// Filled from the PointQuestPresentRewards and PointQuestNextRewards keys; no other
		/// description is given.
		/// </summary>
		public cPointQuestRewardParam[] PointQuestPresentRewards{
			get{ return m_PointQuestPresentRewards; }
			set{ m_PointQuestPresentRewards=value; }
		}

		public cPointQuestRewardParam[] PointQuestNextRewards{
			get{ return m_PointQuestNextRewards; }
			set{ m_PointQuestNextRewards=value; }
		}

		//!< ポイントの合計
		public int TotalPoint{
			get{ return m_TotalPoint; }
			set{ m_TotalPoint=value; }
		}

		//!< ポイントの加算値
		public int SubtotalPoint{
			get{ return m_SubtotalPoint; }
			set{ m_SubtotalPoint=value; }
		}


		//!< 受け取ったJSON文字列を元に，自身のデータを設定します
		public override void Deserialize( System.Collections.Generic.Dictionary<string,object> familyList ){
			// レスポンス結果
			m_code=aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );

			// 獲得物結果
			m_result=new cQuestResultParam();
			// Each Deserialize call replaces m_result with a new object, so an instance a caller
			// held from an earlier call is not updated.
			m_result.Deserialize( aParam.GetHash( familyList, "result" ) );

			// These fields, like the lists and totals below, are read with the same keys and types
			// as in cApiQuestEndResponse.
			m_flag=aParam.Cast<uint>( familyList, "flag" );
			m_money=aParam.Cast<uint>( familyList, "money" );
			m_dlc_update=aParam.Cast<bool>( familyList, "dlc_update" );
			m_friends=aParam.Cast<uint>( familyList, "friends" );


			//ポイント関係
			m_PointBase=aParam.Deserialize_ObjectArr<cPointQuestBonusEntityParam>( aParam.GetList( familyList, "PointBase", false ), false );
			// The lists pass false to both helper flags, and Notices below passes true; each call
			// swaps in a whole new array.
			m_PointBonus=aParam.Deserialize_ObjectArr<cPointQuestBonusEntityParam>( aParam.GetList( familyList, "PointBonus", false ), false );
			m_PointLimitedBonus=aParam.Deserialize_ObjectArr<cPointQuestBonusEntityParam>( aParam.GetList( familyList, "PointLimitedBonus", false ), false );
			m_PointPenalty=aParam.Deserialize_ObjectArr<cPointQuestBonusEntityParam>( aParam.GetList( familyList, "PointPenalty", false ), false );
			m_PointContinue=aParam.Deserialize_ObjectArr<cPointQuestBonusEntityParam>( aParam.GetList( familyList, "PointContinue", false ), false );

			m_PointQuestRewards=aParam.Deserialize_ObjectArr<cPointQuestRewardParam>( aParam.GetList( familyList, "PointQuestRewards", false ), false );
			m_PointQuestPresentRewards=aParam.Deserialize_ObjectArr<cPointQuestRewardParam>( aParam.GetList( familyList, "PointQuestPresentRewards", false ), false );
			m_PointQuestNextRewards=aParam.Deserialize_ObjectArr<cPointQuestRewardParam>( aParam.GetList( familyList, "PointQuestNextRewards", false ), false );

			// Cast to int, while flag, money and friends above are cast to uint.
			m_TotalPoint=aParam.Cast<int>( familyList, "TotalPoint" );
			m_SubtotalPoint=aParam.Cast<int>( familyList, "SubtotalPoint" );

			// Notices
			m_Notices=aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
