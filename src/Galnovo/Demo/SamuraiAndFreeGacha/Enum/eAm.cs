namespace Galnovo.Demo.SamuraiAndFreeGacha.Enum
{
	/// <summary>
	/// 護符の色
	/// </summary>
	public enum eAm
	{
		NonColor,
	}
}
