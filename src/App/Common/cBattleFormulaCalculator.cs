/*
 * Evaluates battle formulas written as text. load stores labelled formulas under "B#" plus the
 * label. calculate expands a formula and passes the resulting string to cMath.Evaluate. During
 * expansion, each token found by cBattleFomulaRegex is swapped for the value returned by
 * getWorkValue, expanded again recursively, and wrapped in parentheses; tokens that resolve to an
 * empty string become "0". Token kinds are: B# (a nested formula), G# (global values from
 * reflected formulaGlobalWork_ methods), C# (battle constants), P# (an index into param.Numbers),
 * and ACT#/TGT# (stats of the actor or the target). The lookup tables and the expansion cache are
 * static, so every instance shares them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Globalization;

using Samurai.App.Battle;

namespace Samurai.App.Common
{
	/// <summary>
	/// 計算に必要な情報のワークグループ
	/// </summary>
	public class cBattleFormulaParams
	{
		public cBattleActor Actor;
		public cBattleActor Target;
		public cActionCommonData Action;
		/// <summary>
		/// Values selected by P#n tokens, where n is the array index.
		/// </summary>
		public float[] Numbers;
		public bool Log;

		public cBattleFormulaParams(cBattleActor actor, cBattleActor target, cActionCommonData action, float[] numbers)
		{
			this.Actor = actor;
			this.Target = target;
			this.Action = action;
			this.Numbers = numbers;
		}
	}

	/// <summary>
	/// バトル計算式計算システム
	/// </summary>
	public class cBattleFormulaCalculator
	{
		/// <summary>
		/// Built by the first constructor that finds it null. Keys are "G#" plus the enum name, and
		/// each maps to the private method with the matching formulaGlobalWork_ name.
		/// </summary>
		private static Dictionary<string, MethodInfo> m_GlobalWork = null;
		/// <summary>
		/// Keys are bare enum names with no prefix, because getWorkValue_ACT receives labels that
		/// already have ACT# or TGT# removed.
		/// </summary>
		private static Dictionary<string, MethodInfo> m_UnitWork = null;
		private static Dictionary<string, eBattleStatusTarget> m_BattleStatusTarget = null;
		private static Dictionary<string, eBattleConstantsData> m_BattleConstants = null;
		/// <summary>
		/// Remembers the index parsed for each P# label, so each label is parsed only once.
		/// </summary>
		private static Dictionary<string, int> m_ParamDict = null;
		
		/// <summary>
		/// Stays null until load runs, so load must be called before any B# token is expanded.
		/// </summary>
		private Dictionary<string, cBattleFormulaData> m_Dict;

		private cBattleFomulaRegex MyRegex = new cBattleFomulaRegex();

		public cBattleFormulaCalculator ()
		{
			Type myType = this.GetType();

			if(m_ParamDict == null) {
				m_ParamDict = new Dictionary<string, int>();
			}

			if(m_GlobalWork == null) {
				//GlobalWork
				m_GlobalWork = new Dictionary<string, MethodInfo>();
				foreach(eBattleFormulaGlobalWork globalWork in Enum.GetValues(typeof (eBattleFormulaGlobalWork))) {
					string methodName = "formulaGlobalWork_" + globalWork.ToString();
					// Enum values with no matching non-public instance method get no entry, so
					// their G# tokens expand to "0".
					MethodInfo methodInfo = myType.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance);
					if(methodInfo != null) {
						m_GlobalWork["G#" + globalWork.ToString()] = methodInfo;
					}
				}
			}

			if(m_UnitWork == null) {
				//UnitWork
				m_UnitWork = new Dictionary<string, MethodInfo>();
				foreach(eBattleFormulaUnitWork unitWork in Enum.GetValues(typeof (eBattleFormulaUnitWork))) {
					string methodName = "formulaUnitWork_" + unitWork.ToString();
					MethodInfo methodInfo = myType.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance);
					if(methodInfo != null) {
						m_UnitWork[unitWork.ToString()] = methodInfo;
					}
				}
			}

			if(m_BattleStatusTarget == null) {
				//BattleStatusWork
				m_BattleStatusTarget = new Dictionary<string, eBattleStatusTarget>();
				foreach(eBattleStatusTarget statusTarget in Enum.GetValues(typeof (eBattleStatusTarget))) {
					m_BattleStatusTarget[statusTarget.ToString()] = statusTarget;
				}
			}
			
			if(m_BattleConstants == null) {
				m_BattleConstants = new Dictionary<string, eBattleConstantsData>();
				foreach(eBattleConstantsData constEnum in Enum.GetValues(typeof (eBattleConstantsData))) {
					m_BattleConstants["C#" + constEnum.ToString()] = constEnum;
				}
			}
		}
		
		public void load(cBinaryReader reader)
		{
			reader.open("BattleFormula");

			//バトル計算式
			int max = reader.getInt();
			m_Dict = new Dictionary<string, cBattleFormulaData>(max);
			for(int i=0; i<max; i++)
			{
				cBattleFormulaData data = new cBattleFormulaData();
				data.load(reader);
				// When two records share a label, the later one overwrites the earlier.
				m_Dict["B#" + data.Label] = data;
			}

			reader.close();
		}

		/// <summary>
		/// 計算式要素のみ取得する
		/// </summary>
		public string getFormulaDirect(string label, cBattleFormulaParams param) {
			return getWorkValue(label, param);
		}

		public string expandFormula(string formula, cBattleFormulaParams param) {
			bool _proc = false;
			return _expandFormula(formula, param, out _proc);
		}

		/// <summary>
		/// Per source formula, this cache remembers the params object used last. A later call with
		/// that same object (compared by reference) reuses the earlier expansion. Any G#, P# or
		/// actor values substituted then are reused as they were, not recomputed.
		/// </summary>
		private static Dictionary<string, cBattleFormulaParams> m_Recycle = new Dictionary<string, cBattleFormulaParams>();
		private static Dictionary<string, string> m_RecycleFormula = new Dictionary<string, string>();
		/// <summary>
		/// proc reports whether any label was replaced.
		/// </summary>
		private string _expandFormula(string formula, cBattleFormulaParams param, out bool proc) {
			bool _proc = false;
			string src_formula = formula;

			cUtility.WrappingProfile("cBattleFormulaCalculator.expandFormula():" + formula, () => {
				// On a cache hit the stored expansion is returned wrapped in parentheses, with no
				// scanning.
				if(m_Recycle.ContainsKey(src_formula) == true && m_Recycle[src_formula] == param)
				{
					formula = "(" + m_RecycleFormula[src_formula] + ")";
				}
				else
				{
					// Example: "B#Dmg*2", where Dmg is "ACT#Atk-TGT#Def". If the actor's Atk is
					// 120 and the target's Def is 40, the inner expansion becomes "(120)-(40)" and
					// the result is "((120)-(40))*2". A plain number like "120" holds no token, so
					// its recursive expansion returns it unchanged.
					MyRegex.expandFormula(formula, (string key)=> {
						string value = getFormulaDirect(key, param);
						bool c = false;
						string work = _expandFormula(value, param, out c);
						string replace = (string.IsNullOrEmpty(value))
							? "0" 
							: "(" + work + ")";
						formula = formula.ReplaceFirst(key, replace);

						_proc = true;
					});
					// Both the nested formulas and the outer formula are stored here, since each
					// recursive call records its own source string.
					m_Recycle[src_formula] = param;
					m_RecycleFormula[src_formula] = formula;
				}
			});

			// proc is true when at least one token was found and replaced.
			proc = _proc;
			return formula;
		}

		/// <summary>
		/// 計算を実行し計算結果を返す
		/// </summary>
		public float calculate(string formula, cBattleFormulaParams param)
		{
			float result = 0;
			cUtility.WrappingProfile("cBattleFormulaCalculator.calculate()", () => {
				string expand_formula = expandFormula(formula, param);
				// Evaluate works on the fully expanded text, and its result is narrowed to float.
				result = (float)Samurai.cMath.Evaluate(expand_formula);
			});
			return result;
		}

		/// <summary>
		/// ステータスから指定されたパラメータを計算します
		/// </summary>
		/// <returns>computed parameter</returns>
		/// <param name="actor">Actor</param>
		/// <param name="formula">calc formula</param>
		public float calculateACT(cBattleActor actor, string formula) {
			float result = 0;
			cUtility.WrappingProfile("cBattleFormulaCalculator.calculateACT()", () => {
				// No expansion happens here. formula must be a bare stat name, number, unit-work
				// name or property name, without the ACT# prefix.
				result = (float)Samurai.cMath.Evaluate(getWorkValue_ACT(actor, formula));
			});
			return result;
		}

		public float calculateExpandedFormula(string expanded_formula, cBattleFormulaParams param) {
			float result = 0;
			cUtility.WrappingProfile("cBattleFormulaCalculator.calculateExpandedFormula()", () => {
				// The input goes through expandFormula again before evaluation, so any tokens
				// still in it are resolved as well.
				result = (float)Samurai.cMath.Evaluate(expandFormula(expanded_formula, param));
			});
			return result;
		}

		/// <summary>
		/// コード０：バトル計算式の場合
		/// </summary>
		private string getWorkValue(string label, cBattleFormulaParams param)
		{
			//バトル計算式のワークを取得
			if(this.MyRegex.isBattle(label) == true)
			{
				// An unknown B# label falls through to the empty-string return, which the
				// expansion turns into "0".
				if(m_Dict.ContainsKey(label) == true)
				{
					return m_Dict[label].Formula;
				}
			}
			else if(this.MyRegex.isGlobal(label) == true)
			{
				//グローバルのワークを取得
				if(m_GlobalWork.ContainsKey(label) == true)
				{
					MethodInfo info = m_GlobalWork[label];
					if(info != null)
					{
						return (string)info.Invoke(this, new object[]{param});
					}
				}
			}
			else if(this.MyRegex.isConst(label) == true)
			{
				//バトル定数を取得
				if(m_BattleConstants.ContainsKey(label) == true)
				{
					// Returns nothing if no parameter manager is available, so the constant then
					// expands to "0".
					cGameParamManager gameParamManager = cGameManager.GetInstance().ParamManager;
					if(gameParamManager != null)
					{
						return formatFloat((float)gameParamManager.BattleConstantsData.getValue(m_BattleConstants[label]));
					}
				}
			}
			else if(this.MyRegex.isParam(label) == true)
			{
				int paramIndex;

				if(m_ParamDict.ContainsKey(label) == true)
				{
					paramIndex = m_ParamDict[label];
				}
				else
				{
					// If parsing fails, paramIndex is 0, so a non-numeric P# label reads
					// Numbers[0]. "P#2" reads Numbers[2].
					int.TryParse(this.MyRegex.trimParam(label), out paramIndex);
					m_ParamDict[label] = paramIndex;
				}

				// A null array or an index past the end leaves the token empty, so it becomes "0".
				if(param.Numbers != null && paramIndex < param.Numbers.Length)
				{
					return formatFloat(param.Numbers[paramIndex]);
				}
			}
			else
			{
				// ACT# reads param.Actor and TGT# reads param.Target. If the chosen actor is null,
				// the token becomes "0".
				cBattleActor actor = null;
				bool isActorFlg = false;
				if(this.MyRegex.isActor(label) == true)
				{
					actor = param.Actor;
					isActorFlg = true;
				}
				else if(this.MyRegex.isTarget(label) == true)
				{
					actor = param.Target;
				}

				if(actor != null)
				{
					string replacedLabel = (isActorFlg == true) ? this.MyRegex.trimActor(label) : this.MyRegex.trimTarget(label);
					return getWorkValue_ACT(actor, replacedLabel, param);
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// コード１：アクターステータスの場合
		/// 引数「param」は、あると計算がはかどる
		/// </summary>
		private string getWorkValue_ACT(cBattleActor actor, string replaced_label, cBattleFormulaParams param = null)
		{
			if(actor != null)
			{
				int testValue;
				// Lookup order is: numeric status ID, status name, unit-work method, then any
				// readable actor property. For example, "3" is cast directly to
				// eBattleStatusTarget value 3.
				if(int.TryParse(replaced_label, out testValue))
				{
					return formatFloat(actor.calcParamBuffValue((eBattleStatusTarget)testValue));
				}
				else if(m_BattleStatusTarget.ContainsKey(replaced_label) == true)
				{
					return formatFloat(actor.calcParamBuffValue(m_BattleStatusTarget[replaced_label]));
				}
				else if(m_UnitWork.ContainsKey(replaced_label) == true)
				{
					MethodInfo info = m_UnitWork[replaced_label];
					// Unit-work methods read param.Action and param.Actor. When calculateACT calls
					// in without a param, one is built here holding only this actor.
					if(param == null)
					{
						param = new cBattleFormulaParams(actor, null, null, null);
					}
					if(info != null)
					{
						return (string)info.Invoke(this, new object[]{actor, param});
					}
				}
				//アクターステータスからパラメータを反映する
				else if(actor.ContainsGetProperty(replaced_label) == true)
				{
					return formatFloat(actor.GetProperty(replaced_label));
				}
			}

			return string.Empty;
		}

		#region 汎用
		private string formatFloat(float f)
		{
			// NaN becomes "0". Other values use invariant culture with up to nine decimals and no
			// trailing zeros, so 1f gives "1" and 0.25f gives "0.25", with a '.' separator that
			// Evaluate can parse.
			if(float.IsNaN(f) == true)
			{
				return "0";
			}
			return f.ToString("0.#########", CultureInfo.InvariantCulture);
		}
		#endregion



		#region グローバルワーク
		/// <summary>
		/// グローバル：num1の値を置換する
		/// </summary>
		private string formulaGlobalWork_ActionParam(cBattleFormulaParams param)
		{
			// Without an action the value is empty, and the token expands to "0".
			cActionCommonData commonData = param.Action;
			if(commonData == null)
			{
				return string.Empty;
			}
			
			return commonData.Param.ToString();
		}

		/// <summary>
		/// グローバル：num2の値を置換する
		/// </summary>
		private string formulaGlobalWork_ActionAddParam(cBattleFormulaParams param)
		{
			cActionCommonData commonData = param.Action;
			if(commonData == null)
			{
				return string.Empty;
			}
			
			return commonData.ParamMax.ToString();
		}

		/// <summary>
		/// グローバル：num1の値を置換する
		/// </summary>
		private string formulaGlobalWork_ActionParamDown(cBattleFormulaParams param)
		{
			cActionCommonData commonData = param.Action;
			if(commonData == null)
			{
				return string.Empty;
			}
			
			return commonData.ParamDown.ToString();
		}

		/// <summary>
		/// グローバル：num2の値を置換する
		/// </summary>
		private string formulaGlobalWork_ActionAddParamDown(cBattleFormulaParams param)
		{
			cActionCommonData commonData = param.Action;
			if(commonData == null)
			{
				return string.Empty;
			}
			
			return commonData.ParamMaxDown.ToString();
		}

		/// <summary>
		/// コマンドレベル
		/// </summary>
		private string formulaGlobalWork_CommandLevel(cBattleFormulaParams param)
		{
			// "1" is the fallback when there is no actor, the actor is not a cSamurai, or the
			// action is not a command action.
			if(param.Actor == null)
			{
				return "1";
			}
			
			//level がなければ未所持だから、1を返す
			cSamurai samurai = param.Actor as cSamurai;
			if(samurai == null)
			{
				return "1";
			}
			
			cCommandActionData commandData = param.Action as cCommandActionData;
			if(commandData == null)
			{
				return "1";
			}

			return cBattleCalcCommon.getCommandLevel(samurai, commandData).ToString();
		}

		/// <summary>
		/// マスターレベル
		/// </summary>
		private string formulaGlobalWork_CommandLevelMax(cBattleFormulaParams param)
		{
			return cSamuraiCommand.LevelMax.ToString();
		}

		/// <summary>
		/// クリティカル発生率
		/// </summary>
		private string formulaGlobalWork_CriticalRate(cBattleFormulaParams param)
		{
			cGameParamManager gameParamManager = cGameManager.GetInstance().ParamManager;
			if(gameParamManager == null)
			{
				return "0";
			}
			
			return formatFloat(gameParamManager.BattleConstantsData.DamageRateCritical);
		}

		/// <summary>
		/// クリティカルランダム
		/// </summary>
		private string formulaGlobalWork_DamageRandomRate(cBattleFormulaParams param)
		{
			return formatFloat(cBattleCalcCommon.calcDamageRandomRate());
		}

		/// <summary>
		/// Always empty, so this token always expands to "0". CriticalCount and WeakCount below
		/// behave the same way.
		/// </summary>
		private string formulaGlobalWork_InvalidDamage(cBattleFormulaParams param)
		{
			return string.Empty;
		}
		
		/// <summary>
		/// プレイヤーのレベル
		/// </summary>
		private string formulaGlobalWork_PlayerLevel(cBattleFormulaParams param)
		{
			cGameParamManager gameParamManager = cGameManager.GetInstance().ParamManager;
			if(gameParamManager == null)
			{
				return "0";
			}
			
			// Returns nothing if no parameter manager is available, so the token then expands to
			// "0".
			return gameParamManager.Player.Level.ToString();
		}

		private string formulaGlobalWork_CriticalCount(cBattleFormulaParams param) {
			return string.Empty;
		}

		private string formulaGlobalWork_WeakCount(cBattleFormulaParams param) {
			return string.Empty;
		}
		#endregion

		#region ユニットワーク
		public delegate string dGetWorkValue(string label);
		
		/// <summary>
		/// 固定値０
		/// </summary>
		private string formulaUnitWork_BuffValue0(cBattleActor actor, cBattleFormulaParams param)
		{
			// Fixed values for buff slots, returned no matter which actor or action is given.
			return "0";
		}

		/// <summary>
		/// 固定値１
		/// </summary>
		private string formulaUnitWork_BuffValue1(cBattleActor actor, cBattleFormulaParams param)
		{
			return "1";
		}
		
		/// <summary>
		/// アクションの属性に合わせて能力値返す
		/// </summary>
		private string formulaUnitWork_AElementBoostRate(cBattleActor actor, cBattleFormulaParams param)
		{
			cActionCommonData commonData = param.Action;
			if(commonData == null)
			{
				return "1";
			}

			//小数点で計算する
			float rate = (float)actor.ElementBoostRate(commonData.Element);
			return formatFloat(rate);
		}

		/// <summary>
		/// アクションの属性に合わせてアクションダメージ耐性返す
		/// </summary>
		private string formulaUnitWork_AElementDamageRate(cBattleActor actor, cBattleFormulaParams param)
		{
			cActionCommonData commonData = param.Action;
			if(commonData == null)
			{
				// Multiplying rates fall back to "1" without an action. The absorption and reflex
				// rates below fall back to "0".
				return "1";
			}

			float rate = actor.ElementDamageRate(commonData.Element) / 100.0f;
			return formatFloat(rate);
		}

		/// <summary>
		/// 武器属性に合わせてアクションダメージ返す(実質、ターゲットのスタータスを返すこと)
		/// </summary>
		private string formulaUnitWork_WElementDamageRate(cBattleActor actor, cBattleFormulaParams param)
		{
			//攻撃者の武器を持って、対象のアクターの耐性を見る
			eElement element = (param.Actor.Weapon != eWeapon.None) ? param.Actor.WeaponElement : eElement.None;
			// actor is the unit being read (the target under TGT#), while param.Actor is the
			// attacker. So this is the target's resistance to the attacker's weapon element, using
			// None when the attacker has no weapon.
			float rate = actor.ElementDamageRate(element) / 100.0f;
			return formatFloat(rate);
		}

		/// <summary>
		/// 武器種に合わせたダメージ耐性返す
		/// </summary>
		private string formulaUnitWork_WeaponDamageRate(cBattleActor actor, cBattleFormulaParams param)
		{
			//攻撃者の武器種を持って、対象のアクターの耐性を見る
			float rate = actor.WeaponDamageRate(param.Actor.WeaponType) / 100.0f;
			return formatFloat(rate);
		}

		private string formulaUnitWork_AElementAbsRate(cBattleActor actor, cBattleFormulaParams param)
		{
			cActionCommonData commonData = param.Action;
			if(commonData == null)
			{
				return "0";
			}

			float rate = actor.ElementAbsorptionRate(commonData.Element) / 100.0f;
			return formatFloat(rate);
		}

		private string formulaUnitWork_WElementAbsRate(cBattleActor actor, cBattleFormulaParams param)
		{
			eElement element = eElement.None;
			if(param.Actor.Weapon != eWeapon.None)
			{
				element = param.Actor.WeaponElement;
			}

			// A stored 25 becomes 0.25. An attacker with no weapon is checked against element
			// None.
			float rate = actor.ElementAbsorptionRate(element) / 100.0f;
			return formatFloat(rate);
		}

		private string formulaUnitWork_WeaponAbsRate(cBattleActor actor, cBattleFormulaParams param)
		{
			float rate = actor.WeaponAbsorptionRate(param.Actor.WeaponType) / 100.0f;
			return formatFloat(rate);
		}
		
		private string formulaUnitWork_AElementRefRate(cBattleActor actor, cBattleFormulaParams param)
		{
			cActionCommonData commonData = param.Action;
			if(commonData == null)
			{
				return "0";
			}

			float rate = actor.ElementReflexRate(commonData.Element) / 100.0f;
			return formatFloat(rate);
		}
		
		private string formulaUnitWork_WElementRefRate(cBattleActor actor, cBattleFormulaParams param)
		{
			eElement element = eElement.None;
			if(param.Actor.Weapon != eWeapon.None)
			{
				element = param.Actor.WeaponElement;
			}

			float rate = actor.ElementReflexRate(element) / 100.0f;
			return formatFloat(rate);
		}
		
		private string formulaUnitWork_WeaponRefRate(cBattleActor actor, cBattleFormulaParams param)
		{
			float rate = actor.WeaponReflexRate(param.Actor.WeaponType) / 100.0f;
			return formatFloat(rate);
		}
		
		private string formulaUnitWork_AElementDownRate(cBattleActor actor, cBattleFormulaParams param)
		{
			cActionCommonData commonData = param.Action;
			if(commonData == null)
			{
				return "1";
			}

			float rate = actor.ElementDownRate(commonData.Element) / 100.0f;
			return formatFloat(rate);
		}
		
		private string formulaUnitWork_WElementDownRate(cBattleActor actor, cBattleFormulaParams param)
		{
			eElement element = (param.Actor.Weapon != eWeapon.None) ? param.Actor.WeaponElement : eElement.None;

			float rate = actor.ElementDownRate(element) / 100.0f;
			return formatFloat(rate);
		}
		
		private string formulaUnitWork_WeaponDownRate(cBattleActor actor, cBattleFormulaParams param)
		{
			float rate = actor.WeaponDownRate(param.Actor.WeaponType) / 100.0f;
			return formatFloat(rate);
		}
		
		/// <summary>
		/// 行動が防御壁で防げるかどうか
		/// </summary>
		private string formulaUnitWork_CheckWall(cBattleActor actor, cBattleFormulaParams param)
		{
			int category = cBattleCalcCommon.checkStatusWallCategory(param.Action, actor);
			
			// The integer category is passed through formatFloat, so it expands as a whole number.
			return formatFloat(category);
		}

		#endregion
	}
}
