/*
 * Presents each stat of a cSamuraiParam as a multiplier by dividing it by 100, so a stored 150
 * reads as 1.5.
 */
namespace Samurai.App.Common
{
	public class cSamuraiMagParam : cSamuraiParam
	{
		/// <summary>
		/// Every mag property divides by this, so stats are treated as percentages.
		/// </summary>
		private const float DENOMINATOR = 100.0f;

		/// <summary>
		/// Copies the masked fields as they are, so the values decode the same through the getters.
		/// </summary>
		public cSamuraiMagParam(cSamuraiParam param) : base(param) {}

		public cSamuraiMagParam(int _hp, int _mp, int _atk, int _def, int _matk, int _mdef, int _agi, int _luck, int _faith, int _care, int _sp_atk, int _sp_def, int _sp_matk, int _sp_mdef) : base(_hp, _mp, _atk, _def, _matk, _mdef, _agi, _luck, _faith, _care, _sp_atk, _sp_def, _sp_matk, _sp_mdef) {}

		public cSamuraiMagParam() {}

		public float magHP { get{ return HP / DENOMINATOR; } }
		public float magMP { get{ return MP / DENOMINATOR; } }
		public float magAtk { get{ return Atk / DENOMINATOR; } }
		public float magDef { get{ return Def / DENOMINATOR; } }
		public float magMAtk { get{ return MAtk / DENOMINATOR; } }
		public float magMDef { get{ return MDef / DENOMINATOR; } }
		public float magAgi { get{ return Agi / DENOMINATOR; } }
		public float magLuck { get{ return Luck / DENOMINATOR; } }
		public float magFaith { get{ return Faith / DENOMINATOR; } }
		public float magCare { get{ return Care / DENOMINATOR; } }
		public float magSp_Atk { get{ return Sp_Atk / DENOMINATOR; } }
		public float magSp_Def { get{ return Sp_Def / DENOMINATOR; } }
		public float magSp_MAtk { get{ return Sp_MAtk / DENOMINATOR; } }
		public float magSp_MDef { get{ return Sp_MDef / DENOMINATOR; } }
	}
}
