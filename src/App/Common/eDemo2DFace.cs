namespace Samurai.App.Common {
	//表情
	public enum eDemo2DFace {
		/// <summary>
		/// Normal is 0 and is the default; None is -1, so an unset field reads as Normal, not None.
		/// </summary>
		Normal = 0,	//普通
		Glad,		//嬉しい
		Anger,		//怒り
		Sad,		//悲しい
		Surprise,	//驚き
		Shy,		//照れる

		None = -1,
	}
}
