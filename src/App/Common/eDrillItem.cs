namespace Samurai.App.Common
{
	//--------------------------------------------------+
	// アイテム定義
	//--------------------------------------------------+
	#region アイテムの列挙子（ドリル系統）
	//--------------------------------------------------+
	// ドリル系統（武器の素となる「削りアイテム」）
	//--------------------------------------------------+
	public enum eDrillItem
	{
		/// <summary>未設定</summary>
		None = 0,
		/// <summary>No001 細剣の素</summary>
		No001 = 1,
		/// <summary>No002 大剣の素</summary>
		No002 = 2,
		/// <summary>No003 蛮刀の素</summary>
		No003 = 3,
		/// <summary>No004 忍び刀の素</summary>
		No004 = 4,
		/// <summary>No005 小太刀の素</summary>
		No005 = 5,
		/// <summary>No006 刀の素</summary>
		No006 = 6,
		/// <summary>No007 打刀の素</summary>
		No007 = 7,
		/// <summary>No008 打粉の素</summary>
		No008 = 8,
		/// <summary>No009 偃月刀の素</summary>
		No009 = 9,
		/// <summary>No010 斬馬刀の素</summary>
		No010 = 10,
		/// <summary>No011 薙刀の素</summary>
		No011 = 11,
		/// <summary>No012 大鎌の素</summary>
		No012 = 12,
		/// <summary>No013 小鎌の素</summary>
		No013 = 13,
		/// <summary>No014 蛾眉刀の素</summary>
		No014 = 14,
		/// <summary>No015 矢尻の素</summary>
		No015 = 15,
		/// <summary>No016 槍の素</summary>
		No016 = 16,
		/// <summary>No017 打撃斧の素</summary>
		No017 = 17,
		/// <summary>No018 斬撃斧の素</summary>
		No018 = 18,
		/// <summary>No019 鉤の素</summary>
		No019 = 19,
		/// <summary>No020 槌の素</summary>
		No020 = 20,
		/// <summary>No021 鞭刃の素</summary>
		No021 = 21,
		/// <summary>No022 弩の素</summary>
		No022 = 22,
		/// <summary>No023 薙槍の素</summary>
		No023 = 23,
		/// <summary>No024 分銅の素</summary>
		No024 = 24,
		/// <summary>No025 棍棒の素</summary>
		No025 = 25,
		/// <summary>No026 苦無の素</summary>
		No026 = 26,
		/// <summary>No027 戦棍の素</summary>
		No027 = 27,
		/// <summary>No028 双剣の素</summary>
		No028 = 28,
		/// <summary>No029 徒手空拳の素</summary>
		No029 = 29,
		/// <summary>No030 上杖の素</summary>
		No030 = 30,
		/// <summary>No031 飛苦無の素</summary>
		No031 = 31,
		/// <summary>No032 大鎌の素</summary>
		No032 = 32,
		/// <summary>No033 小鎌の素</summary>
		No033 = 33,
		/// <summary>No034 錫杖の素</summary>
		No034 = 34,
		/// <summary>No035 杖の素</summary>
		No035 = 35,
		/// <summary>No036 茶器の素</summary>
		No036 = 36,
		/// <summary>No037 琵琶の素</summary>
		No037 = 37,
		/// <summary>No038 扇の素</summary>
		No038 = 38,
		/// <summary>No039 鏡の素</summary>
		No039 = 39,
		/// <summary>No040 手裏剣の素</summary>
		No040 = 40,
		/// <summary>No041 独鈷杵の素</summary>
		No041 = 41,
		/// <summary>No042 独鈷槍の素</summary>
		No042 = 42,
		/// <summary>No043 三鈷剣の素</summary>
		No043 = 43,
		/// <summary>No044 三宝塔の素</summary>
		No044 = 44,
		/// <summary>No045 五鈷剣の素</summary>
		No045 = 45,
		/// <summary>No046 数珠の素</summary>
		No046 = 46,
		/// <summary>No047 合羽の素</summary>
		No047 = 47,
		/// <summary>No048 着物の素</summary>
		No048 = 48,
		/// <summary>No049 袴の素</summary>
		No049 = 49,
		/// <summary>No050 重鎧の素</summary>
		No050 = 50,
		/// <summary>最大数</summary>
		Max,
	}
	#endregion
	//--------------------------------------------------+
}
