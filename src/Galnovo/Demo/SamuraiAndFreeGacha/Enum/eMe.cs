namespace Galnovo.Demo.SamuraiAndFreeGacha.Enum
{
	/// <summary>
	/// 鏡エフェクトの色 (Failure..Red は珠色抽選レート表の行番号)
	/// </summary>
	public enum eMe
	{
		Failure,
		NonColor,
		Blue,
		Gold,
		Red,
		White,
		Silver,
		Legend,
	}
}
