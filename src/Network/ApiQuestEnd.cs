//----------------------------------------------------------------------
//!< クエストクリアー
//----------------------------------------------------------------------
namespace Samurai.Network
{
	// Request
	public class cApiQuestEndRequest : aApiRequest {

		/// <summary>
		/// These constants feed the overridden properties below: this call is an authenticated POST
		/// to the game server, and REQUEST_COUNT is the value reported as its retry count.
		/// </summary>
		const int REQUEST_COUNT=1;
		const string API_NAME="QuestEnd";
		const string API_PATH="api/v1/quest/end";
		const eServerType SERVER_TYPE=eServerType.Game;
		const bool AUTH_CHECK=true;
		const eHttpMethod HTTP_METHOD=eHttpMethod.Post;

		//!< 可変リクエスト
		uint m_uid;//!< Uid
		/// <summary>
		/// Sent as an unquoted number; Serialize passes any uint through without checking it.
		/// </summary>
		uint m_result;//!< 結果
		/// <summary>
		/// The three bool arrays start empty rather than null, so a request whose caller sets none
		/// of them still serializes a list for each. The setters replace the array reference
		/// outright.
		/// </summary>
		bool[] m_mission=new bool[0];//!< ミッションでクリアー成功した場合true
		bool[] m_itembox=new bool[0];//!< 宝箱でクリアー成功した場合true  
		bool[] m_moneybox=new bool[0];//!< 金箱でクリアー成功した場合true  

		/// <summary>
		/// Neither string has a default and Serialize calls ToString on both, so nonce and
		/// signature must be assigned before Serialize or it throws NullReferenceException. Both
		/// are placed between double quotes in the body.
		/// </summary>
		string m_nonce;//!< ノンス
		string m_signature;//!< シグネチャ

		uint m_friend;//!< フレンド作り
		uint m_luck;//!< 運

		/// <summary>
		/// The battle statistics are signed ints that default to 0, so any the caller leaves unset
		/// are still sent, as zero.
		/// </summary>
		int m_MaxDamages;//最大ダメージ
		int m_WeakAttackCount;//弱点
		int m_AllAttackCount;//全体
		int m_AllAttackFinishCount;	//全滅
		int m_TotalLostHPAmount;//ボスに与えたダメージ
		int m_WithdrawalUnitCount;//撤退
		int m_TotalTurn;//ターン数

		/// <summary>
		/// Starts as an empty array and is written by Serialize_ObjectArr, which takes no flag
		/// arguments, unlike the bool arrays.
		/// </summary>
		cItemParam[] m_UsedItems=new cItemParam[0];	//!< 使用済みアイテムリスト

		//!< コンストラクタ
		public cApiQuestEndRequest(){}

		//!< プロパティ（基本情報）
		public override int retryCount{ get{ return REQUEST_COUNT; } }
		public override string apiName{ get{ return API_NAME; } }
		public override string apiPath{ get{ return API_PATH; } }
		public override eServerType serverType{ get{ return SERVER_TYPE; } }
		public override bool authCheck{ get{ return AUTH_CHECK; } }
		public override eHttpMethod httpMethod{ get{ return HTTP_METHOD; } }

		//!< レスポンス用オブジェクトの生成
		public override aApiResponse createResponseData(){ return new cApiQuestEndResponse(); }

		//!< Uid
		public uint uid{
			get{ return m_uid; }
			set{ m_uid=value; }
		}
		//!< 結果
		public uint result{
			get{ return m_result; }
			set{ m_result=value; }
		}
		//!< ミッションでクリアー成功した場合true
		public bool[] mission{
			get{ return m_mission; }
			set{ m_mission=value; }
		}
		//!< 宝箱でクリアー成功した場合true
		public bool[] itembox{
			get{ return m_itembox; }
			set{ m_itembox=value; }
		}
		//!< 金箱でクリアー成功した場合true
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
			// Serialize writes 17 keys in a fixed order, one literal line per field, so a new
			// field only reaches the server if its key line is added here. Numbers go out
			// unquoted, the two strings quoted, the bool arrays through Serialize_Arr with true
			// then false, and UsedItems through Serialize_ObjectArr. With every number left at its
			// default, uid, result, friend, luck and all the statistics read 0.
			return
				"{" +
					"\"uid\":"+m_uid.ToString()+"," +
					"\"result\":"+m_result.ToString()+"," +
					"\"mission\":"+aParam.Serialize_Arr(m_mission, true, false)+"," +
					"\"itembox\":"+aParam.Serialize_Arr(m_itembox, true, false)+"," +
					"\"moneybox\":"+aParam.Serialize_Arr(m_moneybox, true, false)+"," +
					"\"nonce\":\""+m_nonce.ToString()+"\"," +
					"\"signature\":\""+m_signature.ToString()+"\"," +
					"\"friend\":"+m_friend.ToString()+"," +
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
	public class cApiQuestEndResponse : aApiResponse {

		/// <summary>
		/// OK is the only member, so Deserialize maps the code string onto that single name.
		/// </summary>
		public enum eCode{
			OK,
		}

		private eCode m_code;//!< レスポンス結果
		/// <summary>
		/// Stays null until Deserialize runs, which then builds a new cQuestResultParam on each
		/// call and fills it from the nested result object.
		/// </summary>
		private cQuestResultParam m_result;//!< 獲得物結果
		/// <summary>
		/// These four values carry no description here; Deserialize copies them from the keys flag,
		/// money, dlc_update and friends with no further processing.
		/// </summary>
		private uint m_flag;
		private uint m_money;
		private bool m_dlc_update;
		private uint m_friends;

		/// <summary>
		/// Both totals are cast to int, unlike the uint fields above.
		/// </summary>
		private int m_TotalPoint;//!< ポイントの合計
		private int m_SubtotalPoint;//!< ポイントの加算値

		/// <summary>
		/// The five bonus breakdown lists and the three reward lists below start empty, so reading
		/// them before Deserialize yields zero entries rather than null.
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
		public cApiQuestEndResponse(){}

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
		/// The present and next reward lists carry no description; they are filled from the
		/// PointQuestPresentRewards and PointQuestNextRewards keys.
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
			// A fresh instance is deserialized from the hash under result, so a reference a caller
			// kept from an earlier read of this response is left as it was.
			m_result.Deserialize( aParam.GetHash( familyList, "result" ) );

			m_flag=aParam.Cast<uint>( familyList, "flag" );
			m_money=aParam.Cast<uint>( familyList, "money" );
			// dlc_update is the only value here cast to bool; the other three are cast to uint.
			m_dlc_update=aParam.Cast<bool>( familyList, "dlc_update" );
			m_friends=aParam.Cast<uint>( familyList, "friends" );


			//ポイント関係
			m_PointBase=aParam.Deserialize_ObjectArr<cPointQuestBonusEntityParam>( aParam.GetList( familyList, "PointBase", false ), false );
			// Every point and reward list passes false to both GetList and Deserialize_ObjectArr,
			// while Notices below passes true to both. Each assignment replaces the whole array.
			m_PointBonus=aParam.Deserialize_ObjectArr<cPointQuestBonusEntityParam>( aParam.GetList( familyList, "PointBonus", false ), false );
			m_PointLimitedBonus=aParam.Deserialize_ObjectArr<cPointQuestBonusEntityParam>( aParam.GetList( familyList, "PointLimitedBonus", false ), false );
			m_PointPenalty=aParam.Deserialize_ObjectArr<cPointQuestBonusEntityParam>( aParam.GetList( familyList, "PointPenalty", false ), false );
			m_PointContinue=aParam.Deserialize_ObjectArr<cPointQuestBonusEntityParam>( aParam.GetList( familyList, "PointContinue", false ), false );

			m_PointQuestRewards=aParam.Deserialize_ObjectArr<cPointQuestRewardParam>( aParam.GetList( familyList, "PointQuestRewards", false ), false );
			m_PointQuestPresentRewards=aParam.Deserialize_ObjectArr<cPointQuestRewardParam>( aParam.GetList( familyList, "PointQuestPresentRewards", false ), false );
			m_PointQuestNextRewards=aParam.Deserialize_ObjectArr<cPointQuestRewardParam>( aParam.GetList( familyList, "PointQuestNextRewards", false ), false );

			// The two totals are read after the lists but do not depend on them; Deserialize takes
			// both straight from their keys.
			m_TotalPoint=aParam.Cast<int>( familyList, "TotalPoint" );
			m_SubtotalPoint=aParam.Cast<int>( familyList, "SubtotalPoint" );

			// Notices
			m_Notices=aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
