namespace Galnovo.Demo.SamuraiAndFreeGacha.Enum
{
	/// <summary>
	/// 鏡に映る式神のシルエット
	/// </summary>
	public enum eSg
	{
		Sh,
		Ko,
		Ry,
		NA,
	}
}
