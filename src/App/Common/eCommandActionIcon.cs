namespace Samurai.App.Common {
	/// <summary>
	/// Values are implicit; add new icons just before Max so Typical2 and Physical2 keep their
	/// numbers.
	/// </summary>
	public enum eCommandActionIcon {
		None = 0,
		Physical,   //物理
		Magic,		//呪術
		Heal,		//回復
		Positive,	//ポジティブサポート
		Negative,	//ネガティブサポート
		Special,	//特殊
		Typical,	//通常
		Chakra,		//CP回復
		Guard,		//ガード
		Leave,		//逃げる
		Item,       //アイテム使用
		Typical2,	//通常攻撃2
		Physical2,	//物理2
		Max,

		Empty = None,
	}
}
