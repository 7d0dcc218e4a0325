/*
 * Sixteen sequence kinds numbered from 0, so Type1 is 0 and Type16 is 15.
 */
namespace Galnovo.Demo.SamuraiAndFreeGacha.Enum
{
	/// <summary>
	/// サムライガチャのシーケンス種 (シーケンスデータ表の行番号)
	/// </summary>
	public enum eSamuraiSequenceType
	{
		Type1,
		Type2,
		Type3,
		Type4,
		Type5,
		Type6,
		Type7,
		Type8,
		Type9,
		Type10,
		Type11,
		Type12,
		Type13,
		Type14,
		Type15,
		Type16,
	}
}
