namespace Samurai.App.Common
{
	/// <summary>
	/// The parameter a rune effect raises: the PLUS values add, the MUL values multiply.
	/// </summary>
	public enum eRuneParamType
	{
		HP_PLUS = 1,
		MP_PLUS,
		ATK_PLUS,
		DEF_PLUS,
		MATK_PLUS,
		MDEF_PLUS,
		AGI_PLUS,
		LUCK_PLUS,
		CARE_PLUS,
		SP_ATK_PLUS,
		SP_DEF_PLUS,
		HP_MUL,
		MP_MUL,
		ATK_MUL,
		DEF_MUL,
		MATK_MUL,
		MDEF_MUL,
		AGI_MUL,
		LUCK_MUL,
		CARE_MUL,
		SP_ATK_MUL,
		SP_DEF_MUL
	}
}
