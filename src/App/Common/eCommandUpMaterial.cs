namespace Samurai.App.Common {
	//侍ステータスUP素材
	public enum eCommandUpMaterial {
		/// <summary>
		/// Max equals the count of these headings, six here, so new members go before it.
		/// </summary>
		None = 0,	//なし	//見出し用
		Special,	//特殊	//見出し用
		Phisical,	//物理	//見出し用
		Magical,	//魔力	//見出し用
		Cure,		//回復	//見出し用
		Support,	//補助	//見出し用
		Max
	}
}
