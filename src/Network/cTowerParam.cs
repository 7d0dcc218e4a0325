/*
 * Holds one tower challenge record: a tower ID, a floor, an attempt count, a time kept as text, an
 * edit flag, a wave number and five int or uint lists. It converts that record to and from text
 * through the aParam overrides. Serialize and Deserialize handle the members in the same order,
 * which differs from the declaration order, and both use the property names as keys. Lists are
 * written with Serialize_Arr and read by passing GetList's result to Deserialize_Arr<T> with the
 * matching element type.
 */
namespace Samurai.Network {
	/// <summary>
	/// タワー情報.
	/// </summary>
	public class cTowerParam : aParam {
	//========================================
	//  変数定義.
	//========================================
		//現在のチャレンジ終了時のダメージ配列 サムライ.
		private int[] m_SamuraiDamageList = new int[]{};
		/// <summary>
		/// The list members start as zero-length arrays, so Serialize can run before any list has
		/// been assigned.
		/// </summary>
		public int[] SamuraiDamageList { set{ m_SamuraiDamageList = value; } get{ return(m_SamuraiDamageList); } }
		//現在のチャレンジ終了時のダメージ配列 エネミー.
		private int[] m_EnemyDamageList = new int[]{};
		public int[] EnemyDamageList { set{ m_EnemyDamageList = value; } get{ return(m_EnemyDamageList); } }
		//タワーID.
		private uint m_TowerId;
		public uint TowerId { set{ m_TowerId = value; } get{ return(m_TowerId); } }
		//現在の階層.
		private uint m_Floor;
		public uint Floor { set{ m_Floor = value; } get{ return(m_Floor); } }
		//挑戦回数.
		private uint m_Count;
		public uint Count { set{ m_Count = value; } get{ return(m_Count); } }
		//回復時間.
		private string m_CureAt;
		/// <summary>
		/// CureAt has no initializer and Serialize calls ToString on it, so it must be set,
		/// directly or by Deserialize, before Serialize runs.
		/// </summary>
		public string CureAt { set{ m_CureAt = value; } get{ return(m_CureAt); } }
		//使用キャラクター クライアント独自情報.
		private uint[] m_SamuraiSerialList = new uint[]{};
		/// <summary>
		/// SamuraiSerialList is uint while the damage and CP lists are int, and Deserialize reads
		/// each list with Deserialize_Arr of that same element type.
		/// </summary>
		public uint[] SamuraiSerialList { set{ m_SamuraiSerialList = value; } get{ return(m_SamuraiSerialList); } }
		//戦闘終了時 サムライ CP.
		private int[] m_SamuraiCPList = new int[]{};
		public int[] SamuraiCPList { set{ m_SamuraiCPList = value; } get{ return(m_SamuraiCPList); } }
		//戦闘終了時 エネミー CP.
		private int[] m_EnemyCPList = new int[]{};
		public int[] EnemyCPList { set{ m_EnemyCPList = value; } get{ return(m_EnemyCPList); } }
		//編集可能かどうか.
		private bool m_Editable;
		public bool Editable { set{ m_Editable = value; } get{ return(m_Editable); } }
		//ウェーブ数.
		private int m_Wave;
		public int Wave { set{ m_Wave = value; } get{ return(m_Wave); } }
	//========================================
	//  関数定義.
	//========================================
		//コンストラクタ.
		public cTowerParam() {
		}
		/// <summary>シリアライズ.</summary>
		public override string Serialize() {
			string s = "{";
			s += "\"TowerId\":" + m_TowerId + ",";
			s += "\"Floor\":" + m_Floor + ",";
			s += "\"Count\":" + m_Count + ",";
			s += "\"CureAt\":\"" + m_CureAt.ToString() + "\",";
			s += "\"SamuraiDamageList\":" + Serialize_Arr(m_SamuraiDamageList, false, false) + ",";
			// The ternary writes Editable as lowercase false or true, since bool.ToString gives
			// capitalised text.
			s += "\"Editable\":" + (!m_Editable? "false"	: "true") + ",";
			s += "\"EnemyDamageList\":" + Serialize_Arr(m_EnemyDamageList, false, false) + ",";
			s += "\"Wave\":" + m_Wave + ",";
			// Every list here passes false for both Serialize_Arr flags, as the numeric arrays in
			// cTest and cTest2 do.
			s += "\"SamuraiSerialList\":" + Serialize_Arr(m_SamuraiSerialList, false, false) + ",";
			s += "\"SamuraiCPList\":" + Serialize_Arr(m_SamuraiCPList, false, false) + ",";
			s += "\"EnemyCPList\":" + Serialize_Arr(m_EnemyCPList, false, false) + ",";
			s += "}";
			return(s);
		}
		/// <summary>デシリアライズ.</summary>
		public override void Deserialize(System.Collections.Generic.Dictionary<string,object> familyList) {
			//タワーID.
			m_TowerId = Cast<uint>(familyList, "TowerId");
			//現在の階層.
			m_Floor = Cast<uint>(familyList, "Floor");
			//挑戦回数.
			m_Count = Cast<uint>(familyList, "Count");
			//回復時間.
			m_CureAt = GetString(familyList, "CureAt");
			//現在のチャレンジ終了時のダメージ配列 サムライ.
			m_SamuraiDamageList = Deserialize_Arr<int>(GetList(familyList, "SamuraiDamageList", false));
			//編集可能かどうか.
			m_Editable = Cast<bool>(familyList, "Editable");
			//現在のチャレンジ終了時のダメージ配列 エネミー.
			m_EnemyDamageList = Deserialize_Arr<int>(GetList(familyList, "EnemyDamageList", false));
			//ウェーブ数.
			m_Wave = Cast<int>(familyList, "Wave");
			//使用キャラクター クライアント独自情報.
			m_SamuraiSerialList = Deserialize_Arr<uint>(GetList(familyList, "SamuraiSerialList", false));
			//戦闘終了時 サムライ CP.
			m_SamuraiCPList = Deserialize_Arr<int>(GetList(familyList, "SamuraiCPList", false));
			//戦闘終了時 エネミー CP.
			m_EnemyCPList = Deserialize_Arr<int>(GetList(familyList, "EnemyCPList", false));
		}
	}
}
