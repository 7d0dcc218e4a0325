namespace Samurai.App.Common {
	//吹き出しの種類
	public enum eDemo2DBaloon {
		/// <summary>
		/// None is 0, so the three real balloon kinds are 1 to 3; there is no Max member.
		/// </summary>
		None = 0,
		Normal,		//通常会話		O
		Cloud,		//心の声		X
		Splinter,	//爆発（怒り）	X
	}
}
