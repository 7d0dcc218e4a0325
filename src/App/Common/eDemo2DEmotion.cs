namespace Samurai.App.Common {
	//Emotionの種類
	public enum eDemo2DEmotion {
		/// <summary>
		/// None is 0, so the eight emotions run from 1 to 8.
		/// </summary>
		None = 0,	//なし
		Heart,		//ハート
		Exclamation,//エクスクラメーション
		Question,	//クエスチョン
		Note,		//音符
		Sweat,		//汗
		Anger,		//怒り
		Shy,		//照れ
		Light,		//ライトバルブ
	}
}
