/*
 * Represents one owned rune: its catalogue entry, level, experience, and the IDs of its main and
 * sub effects, with catalogue data looked up through the game manager's ParamManager. For a battle
 * parameter, pickParamType picks the flat and percentage rune types that affect it.
 * calcRuneParamByType then turns the main effect, each matching sub effect and each set bonus into
 * a whole-number bonus. The main effect scales with Level, while sub effects and sets use their
 * stored value. Effect text, set lookups and the Prise total come from the same catalogue data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Samurai.Network;

namespace Samurai.App.Common
{
	/// <summary>
	/// ルーンクラス.
	/// </summary>
	public class cRune
	{
		//========================================================================
		private readonly float LevelMax = 15f;		//!< Lvの最大値.
		//========================================================================
		/// <summary>
		/// ルーンデータ.
		/// </summary>
		public cRuneData Data { get; private set; }
		/// <summary>
		/// シリアル値.
		/// </summary>
		public uint Serial { get; private set; }
		/// <summary>
		/// ID項目.
		/// </summary>
		public int ID { get; private set; }
		/// <summary>
		/// レベル値.
		/// </summary>
		public int Level { get; private set; }
		/// <summary>
		/// 経験値.
		/// </summary>
		public int Exp { get; private set; }
		/// <summary>
		/// メイン効果ID.
		/// </summary>
		public int MainEffectID { get; private set; }
		/// <summary>
		/// サブ効果パラメータリスト.
		/// </summary>
		public List<cRuneSubEffectParam> SubEffects { get; private set; }
		/// <summary>
		/// 錬成に使用するか true.
		/// </summary>
		public bool Equip { get; set; }
		/// <summary>
		/// お気に入りしてるか true.
		/// </summary>
		public bool Favorite { get; set; }
		//========================================================================
		/** * \brief	コンストラクタ. * \param	'id'			ルーンID. * \param	'serial'		シリアル. * \param	'mainEffectID'	メインエフェクトID */
		public cRune(int id, uint serial, int mainEffectID)
		{
			// Starts a fresh rune at level 0 with no experience and no sub effects; Equip is left
			// at false.
			Serial = serial;
			ID = id;
			Level = 0;
			// Resolves the catalogue entry once, at construction, so ParamManager must already
			// hold rune data when a rune is built.
			Data = cGameManager.GetInstance().ParamManager.getRuneData(id);
			Exp = 0;
			MainEffectID = mainEffectID;
			SubEffects = new List<cRuneSubEffectParam>();
			Favorite = false;
		}
		//========================================================================
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cRune(cRuneParam param)
		{
			Serial = param.Serial;
			ID = (int)param.ID;
			Level = (int)param.Level;
			Data = cGameManager.GetInstance().ParamManager.getRuneData(ID);
			Exp = (int)param.Exp;
			MainEffectID = (int)param.MainEffectID;
			// ToList builds a new list, so adding or removing entries in this rune's SubEffects
			// does not alter the param's collection.
			SubEffects = param.SubEffects.ToList();
			Favorite = param.Favorite;
		}
		//========================================================================
		/// <summary>
		/// コンストラクタ(コピー用).
		/// </summary>
		public cRune(cRune rune, uint serial = 0)
		{
			// Serial defaults to 0 when the caller gives none; ID, level, experience and effects
			// come from the source rune, and Data is looked up again by ID.
			Serial = serial;
			ID = rune.ID;
			Level = rune.Level;
			Data = cGameManager.GetInstance().ParamManager.getRuneData(ID);
			Exp = rune.Exp;
			MainEffectID = rune.MainEffectID;
			SubEffects = rune.SubEffects;
			Favorite = rune.Favorite;
		}
		//========================================================================
		/// <summary>
		/// メイン効果情報取得.
		/// </summary>
		public cRuneEffectData getRuneEffect()
		{
			return cGameManager.GetInstance().ParamManager.getRuneEffectData(MainEffectID);
		}
		//========================================================================
		/// <summary>
		/// サブ効果情報取得.
		/// </summary>
		public List<cRuneSubEffectData> getRuneSubEffect()
		{
			// Does one lookup per entry, in list order; a repeated sub effect ID yields a repeated
			// entry and so counts twice in clacRuneParam.
			return SubEffects.Select(x => cGameManager.GetInstance().ParamManager.getRuneSubEffectData((int)x.ID)).ToList();
		}
		//========================================================================
		#region バトルパラメータ加算処理
		/// <summary>
		/// ルーンのみの補正を計算.
		/// </summary>
		public int clacRuneParam(eBattleParameter bpType ,float baseparam)
		{
			// Sums the rune's own bonus for one battle parameter. The main effect counts when its
			// ParamID is either the flat or the percentage type for bpType, and each matching sub
			// effect adds on top. Example: for Atk, a main ATK_MUL effect worth 20 on a base of
			// 250 gives 50, and a sub ATK_PLUS of 5 adds 5, for 55.
			int addVal = 0;

			var main = getRuneEffect();
			var sub = getRuneSubEffect();
			var type = pickParamType(bpType);
			// A parameter with no rune types gets 0.
			if (type == null) return addVal;

			//メイン効果計算部分
			if (type.Any(x => x == main.ParamID)) addVal += calcMainEffectParam(main, baseparam);
			//サブ効果計算部分.
			sub.Where(y => type.Any(x => y.ParamID == x))
				.ForEach(y => addVal += calcSubEffectParam(y, baseparam));
			return addVal;
		}

		/// <summary>
		/// ルーンのセット補正を計算.
		/// </summary>
		public static int calcSetParam(eBattleParameter bpType, cRuneSetData[] sets, float baseparam)
		{
			// Static because set bonuses do not depend on one rune. Every set passed in whose
			// ParamID matches bpType adds its Val through calcRuneParamByType. The method reads no
			// SetNeedCount, so the caller chooses which sets apply.
			int addVal = 0;

			var type = pickParamType(bpType);
			if (type == null) return addVal;

			sets.ForEach(x => 
			{
				if (type.Any(y => y == x.ParamID))
					addVal += calcRuneParamByType(baseparam, x.ParamID, x.Val);	//セット効果.
			});

			return addVal;
		}

		/// <summary>
		/// メイン効果の計算式.
		/// </summary>
		private int calcMainEffectParam(cRuneEffectData main, float baseparam)
		{
			// LevelMax is 15, so level 1 gives InitVal and level 16 gives FinalVal. With InitVal
			// 10, FinalVal 20 and Level 5: (4 × 10 / 15) + 10 ≈ 12.67, which a flat type rounds up
			// to 13.
			float ruleEffect = ((Level - 1) * (float)(main.FinalVal - main.InitVal) / LevelMax) + main.InitVal;	//Lv値を考慮して%を割り出す.
			return calcRuneParamByType(baseparam, main.ParamID, ruleEffect);
		}

		/// <summary>
		/// サブ効果の補正計算式.
		/// </summary>
		private int calcSubEffectParam(cRuneSubEffectData sub, float baseparam)
		{
			// Sub effects ignore Level and always use InitVal.
			float ruleEffect = sub.InitVal;
			return calcRuneParamByType(baseparam, sub.ParamID, ruleEffect);
		}
		#endregion バトルパラメータ加算処理
		//========================================================================
		private static List<eRuneParamType> pickParamType(eBattleParameter bpType)
		{
			// Each battle parameter maps to its flat (PLUS) and percentage (MUL) rune types; a new
			// list is built on each call.
			switch (bpType)
			{
				case eBattleParameter.Hp:			return new List<eRuneParamType>() { eRuneParamType.HP_PLUS, eRuneParamType.HP_MUL };
				case eBattleParameter.Mp:			return new List<eRuneParamType>() { eRuneParamType.MP_PLUS, eRuneParamType.MP_MUL };
				case eBattleParameter.Atk:			return new List<eRuneParamType>() { eRuneParamType.ATK_PLUS, eRuneParamType.ATK_MUL };
				case eBattleParameter.Def:			return new List<eRuneParamType>() { eRuneParamType.DEF_PLUS, eRuneParamType.DEF_MUL };
				case eBattleParameter.MAtk:			return new List<eRuneParamType>() { eRuneParamType.MATK_PLUS, eRuneParamType.MATK_MUL };
				case eBattleParameter.MDef:			return new List<eRuneParamType>() { eRuneParamType.MDEF_PLUS, eRuneParamType.MDEF_MUL };
				case eBattleParameter.Agi:			return new List<eRuneParamType>() { eRuneParamType.AGI_PLUS, eRuneParamType.AGI_MUL };
				case eBattleParameter.Luck:			return new List<eRuneParamType>() { eRuneParamType.LUCK_PLUS, eRuneParamType.LUCK_MUL };
				case eBattleParameter.Care:			return new List<eRuneParamType>() { eRuneParamType.CARE_PLUS, eRuneParamType.CARE_MUL };
				case eBattleParameter.Sp_Atk:		return new List<eRuneParamType>() { eRuneParamType.SP_ATK_PLUS, eRuneParamType.SP_ATK_MUL };
				case eBattleParameter.Sp_Def:		return new List<eRuneParamType>() { eRuneParamType.SP_DEF_PLUS, eRuneParamType.SP_DEF_MUL };
			}
			// A null return means no rune type affects this parameter; clacRuneParam and
			// calcSetParam both check for it.
			return null;
		}
		//========================================================================
		private static int calcRuneParamByType(float baseparam,eRuneParamType type ,float effectValue)
		{
			// Flat types add the effect value rounded up; percentage types treat it as a percent
			// of baseparam.
			switch (type)
			{
				case eRuneParamType.HP_PLUS:				
				case eRuneParamType.MP_PLUS:				
				case eRuneParamType.ATK_PLUS:			
				case eRuneParamType.DEF_PLUS:				
				case eRuneParamType.MATK_PLUS:			
				case eRuneParamType.MDEF_PLUS:				
				case eRuneParamType.AGI_PLUS:				
				case eRuneParamType.LUCK_PLUS:		
				case eRuneParamType.CARE_PLUS:			
				case eRuneParamType.SP_ATK_PLUS:				
				case eRuneParamType.SP_DEF_PLUS:				return (int)Math.Ceiling(effectValue);
				case eRuneParamType.HP_MUL:				
				case eRuneParamType.MP_MUL:				
				case eRuneParamType.ATK_MUL:			
				case eRuneParamType.DEF_MUL:				
				case eRuneParamType.MATK_MUL:			
				case eRuneParamType.MDEF_MUL:				
				case eRuneParamType.AGI_MUL:				
				case eRuneParamType.LUCK_MUL:				
				case eRuneParamType.CARE_MUL:			
				case eRuneParamType.SP_ATK_MUL:				
				// Multiplying by 10 and dividing by 1000 is the same as dividing by 100: an effect
				// of 20 on a base of 250 gives Ceiling(20 × 10 × 250 / 1000) = 50, and any
				// fraction rounds up.
				case eRuneParamType.SP_DEF_MUL:				return (int)Math.Ceiling(effectValue * 10.0f * baseparam / 1000.0f);	//LVの%をもとに割合を計算.
			}
			// Types outside both groups add nothing.
			return 0;
		}
		//========================================================================
		/// <summary>
		/// タイプ別にテキストを生成.
		/// </summary>
		public static string GetEffectTextByType(eRuneParamType type, int val)
		{
			// Picks a localized format by type and inserts val into it; unlisted types use the
			// empty key.
			string key = string.Empty;
			switch (type)
			{
				case eRuneParamType.HP_PLUS:			key = "CommonRuneEffectHpPlus";		break;
				case eRuneParamType.MP_PLUS:			key = "CommonRuneEffectMpPlus";		break;
				case eRuneParamType.ATK_PLUS:			key = "CommonRuneEffectAtkPlus";	break;
				case eRuneParamType.DEF_PLUS:			key = "CommonRuneEffectDefPlus";	break;
				case eRuneParamType.MATK_PLUS:			key = "CommonRuneEffectMatkPlus";	break;
				case eRuneParamType.MDEF_PLUS:			key = "CommonRuneEffectMdefPlus";	break;
				case eRuneParamType.AGI_PLUS:			key = "CommonRuneEffectAgiPlus";	break;
				case eRuneParamType.LUCK_PLUS:			key = "CommonRuneEffectLuckPlus";	break;
				case eRuneParamType.CARE_PLUS:			key = "CommonRuneEffectCarePlus";	break;
				// Only the two SP flat types divide val by 10 before formatting, and the division
				// is integer, so 25 shows as 2.
				case eRuneParamType.SP_ATK_PLUS:		key = "CommonRuneEffectSpAtkPlus";	val = val / 10;	break;
				case eRuneParamType.SP_DEF_PLUS:		key = "CommonRuneEffectSpDefPlus";	val = val / 10; break;
				case eRuneParamType.HP_MUL:				key = "CommonRuneEffectHpMul";		break;
				case eRuneParamType.MP_MUL:				key = "CommonRuneEffectMpMul";		break;
				case eRuneParamType.ATK_MUL:			key = "CommonRuneEffectAtkMul";		break;
				case eRuneParamType.DEF_MUL:			key = "CommonRuneEffectDefMul";		break;
				case eRuneParamType.MATK_MUL:			key = "CommonRuneEffectMatkMul";	break;
				case eRuneParamType.MDEF_MUL:			key = "CommonRuneEffectMdefMul";	break;
				case eRuneParamType.AGI_MUL:			key = "CommonRuneEffectAgiMul";		break;
				case eRuneParamType.LUCK_MUL:			key = "CommonRuneEffectLuckMul";	break;
				case eRuneParamType.CARE_MUL:			key = "CommonRuneEffectCareMul";	break;
				case eRuneParamType.SP_ATK_MUL:			key = "CommonRuneEffectSpAtkMul";	break;
				case eRuneParamType.SP_DEF_MUL:			key = "CommonRuneEffectSpDefMul";	break;
				default: key = string.Empty; break;
			}
			string format = Text.Get(key);
			return string.Format(format, val);		
		}
		//========================================================================
		/// <summary>
		/// 該当項目のルーンセットのみを取得.
		/// </summary>
		public List<cRuneSetData> getRuneSetData()
		{
			cRuneSetData[] sets = cGameManager.GetInstance().ParamManager.getRuneSetData();
			// Keeps the sets whose EffectID equals this rune's RuneEffectType; the full set table
			// is read again on each call.
			return sets.Where(x => x.EffectID == Data.RuneEffectType).ToList();
		}
		//========================================================================
		/// <summary>
		/// ルーン自体を錬金するのに必要な金額.
		/// </summary>
		public int Prise()
		{
			// Adds the rune's catalogue price, its main effect's price and each sub effect's
			// price; for 100, 50 and subs of 20 and 30, the total is 200. Level and experience do
			// not change it.
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			int value = Data.Price;
			value += pm.getRuneEffectData(MainEffectID).Price;
			value += SubEffects.Sum(x => pm.getRuneSubEffectData((int)x.ID).Price);
			return value;
		}
	}
}
