namespace Samurai.App.Common {
	//丼侍

	public enum eDispSamuraiType {
		/// <summary>
		/// Max is 6, one past Recovery, and counts None among the members.
		/// </summary>
		None = 0,
		Attack,			//攻撃型
		Defence,		//防御型
		Universal,		//万能型
		Support,		//補助型
		Recovery,		//回復型
		Max,

		eNone = None,
	}
}
