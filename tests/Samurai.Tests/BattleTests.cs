using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Samurai.App;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.App.Field;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	[CollectionDefinition(nameof(BattleTests), DisableParallelization = true)]
	public class BattleTestsCollection
	{
	}

	/// <summary>
	/// One samurai action computed by cBattleCalc against an enemy, and a versus battle computed
	/// by cBattleCalcPvp. The master data (the attack command, the samurai, the enemy, the
	/// resistances, the parameter table and the battle constants) is written as the game's data
	/// files and read by the game's own loaders; the rolls come out as each test sets them.
	/// </summary>
	[Collection(nameof(BattleTests))]
	public class BattleTests
	{
		const eCommandAction Attack = (eCommandAction)1;

		/// <summary>
		/// Damage is attack minus defence, scaled by the target's resistance to the element and
		/// doubled by a critical (P#0).
		/// </summary>
		const string DamageFormula = "(ACT#Atk_-TGT#Def_)*TGT#AElementDamageRate*(1+P#0)";

		/// <summary>The same without the resistance, for the element that is absorbed.</summary>
		const string PlainFormula = "(ACT#Atk_-TGT#Def_)*(1+P#0)";

		//-----------------------------------------------------------------------------------------
		// The game's data files
		//-----------------------------------------------------------------------------------------

		/// <summary>A master data table as the game ships it.</summary>
		static byte[] Shipped(string table)
		{
			return File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources", "Param", table + ".bytes"));
		}

		static byte[] Table(params byte[][] rows)
		{
			Record r = new Record().S32(rows.Length);
			MemoryStream s = new MemoryStream();
			s.Write(r.Bytes, 0, 4);
			foreach (byte[] row in rows) s.Write(row, 0, row.Length);
			return s.ToArray();
		}

		/// <summary>A physical single-target attack of the given element, with no cost.</summary>
		static byte[] CommandRecord(eElement element, string formula)
		{
			return new Record()
				.U16((int)eAttackRange.EnemySingle).U16((int)eAttackType.Physical).U16((int)eCommandActionIcon.Physical)
				.U16((int)element).U16(0).U8((int)eCommandCostType.None)
				.Str(formula).Str("").Str("").Str("")
				.Bytes;
		}

		/// <summary>A fixed-length string field: the text padded with NULs.</summary>
		static string FixedString(string text, int length) { return text + new string('\0', length - text.Length - 1); }

		/// <summary>A command record of zeros (the unused command 0), as long as the loader reads.</summary>
		static byte[] EmptyCommandRecord()
		{
			FileReader reader = new FileReader(new Dictionary<string, byte[]> { { "Zeros", new byte[1 << 16] } });
			reader.open("Zeros");
			new cCommandActionData().load((eCommandAction)0, reader);
			return new byte[reader.BaseStream.Position];
		}

		/// <summary>A sword samurai with the given HP, attack and luck (agility 10, the rest 0).</summary>
		static byte[] SamuraiRecord(int hp, int atk, int luck, int spAtk = 0)
		{
			Record r = new Record()
				.U8((int)eWeaponType.Sword).U16(0).U16(0).U16(0)      // weapon type, resistances
				.U16(0).U16(0).U16(0)                                 // base exp, parts, next id
				.Zeros(2 * cSamuraiData.RarityUpFeedMax)
				.Zeros(2 * cSamuraiData.EquipCompMax)
				.S16(hp).S16(0).S16(atk).S16(0).S16(0).S16(0).S16(10).S16(luck).S16(0).S16(0)
				.S16(spAtk).S16(0).S16(0).S16(0);
			for (int i = 0; i < cSamuraiData.CommandActionMax; i++)
				r.U16(i == cSamurai.NormalAttack ? (int)Attack : 0);
			return r.Bytes;
		}

		/// <summary>
		/// An enemy with the given HP, defence and luck; <paramref name="resistance"/> is its row
		/// of the damage resistance table (<see cref="Resistances"/>), and its own element table
		/// says the same (weak to fire, absorbs water).
		/// </summary>
		static byte[] EnemyRecord(int hp, int def, int luck, int resistance = NeutralRow)
		{
			return new Record()
				.U8((int)eWeaponType.Sword).U16(resistance).U16(0).U16(0)
				.U8(1).U8(0).U8((int)eElement.None).U8(0).U8(0).S16(100).U16(0)
				.S32(hp).S32(0).S32(0).S32(def).S32(0).S32(0).S32(10).S32(luck).S32(0).S32(0)
				.S32(0).S32(0).S32(0).S32(0).S32(0)
				.Zeros(2 * cEnemyData.EnemyActionMax).Zeros(2 * cEnemyData.TurnMax * 3)
				.U16(1).S16((int)eWeaponType.Sword).U16(0).U16(0)
				.Zeros(2 * cEnemyData.EnemySkillMax)
				.Repeat(cEnemyData.WeakElementMax, e => e == (int)eElement.Fire && resistance == WeakToFireRow ? 1 : 0, (r, v) => r.U8(v))
				.Repeat(cEnemyData.WeakElementMax, e => 100, (r, v) => r.U8(v))
				.Repeat(cEnemyData.WeakElementMax, e => e == (int)eElement.Water && resistance == AbsorbsWaterRow ? 100 : 0, (r, v) => r.U8(v))
				.Bytes;
		}

		const int NeutralRow = 0, WeakToFireRow = 1, AbsorbsWaterRow = 2;

		/// <summary>
		/// The damage resistance table: per element and weapon the percentage of damage taken
		/// (100 neutral, above 100 weak, negative absorbed).
		/// </summary>
		static byte[] Resistances()
		{
			Record r = new Record().S32(3);
			foreach (int row in new[] { NeutralRow, WeakToFireRow, AbsorbsWaterRow })
			{
				for (int type = 0; type < (int)cResistanceDamageData.eType.Max; type++)
				{
					int value = 100;
					if (row == WeakToFireRow && type == (int)cResistanceDamageData.eType.ElementFire) value = 150;
					if (row == AbsorbsWaterRow && type == (int)cResistanceDamageData.eType.ElementWater) value = -100;
					r.S16(value);
				}
			}
			return r.Bytes;
		}

		/// <summary>
		/// The parameter table of the battle actors: every parameter the actor works out
		/// (_Atk from Atk_, _HPMax from HPMax_, _RPlsDmg_Fire from RPlsDmg_Fire_...) is its own
		/// value plus the buffs of its statuses.
		/// </summary>
		static byte[] BattleStatusTargets()
		{
			const int size = 301;
			Record r = new Record().S32(size);
			for (int i = 0; i < size; i++)
			{
				string name = Enum.IsDefined(typeof(eBattleStatusTarget), i) ? ((eBattleStatusTarget)i).ToString().TrimStart('_') : null;
				eBattleFormulaUnitWork work = eBattleFormulaUnitWork.None;
				if (name != null && !Enum.TryParse(name + "_", out work)) Enum.TryParse(name, out work);
				if (work == eBattleFormulaUnitWork.None)
				{
					r.U16(0).S16(0).Str("").S32(0).S32(0).Str("").S32(0).S32(0);
					continue;
				}
				r.U16((int)work).S16(0).Str("P#0+P#1").S32(-1000000).S32(1000000).Str("P#0+P#1").S32(-1000000).S32(1000000);
			}
			return r.Bytes;
		}

		static byte[] BattleConstants(Dictionary<eBattleConstantsData, uint> values)
		{
			Record r = new Record();
			foreach (eBattleConstantsData e in Enum.GetValues(typeof(eBattleConstantsData)))
			{
				uint v;
				r.U32(values.TryGetValue(e, out v) ? v : 0u);
			}
			return r.Bytes;
		}

		//-----------------------------------------------------------------------------------------
		// Game start and master data
		//-----------------------------------------------------------------------------------------

		/// <summary>
		/// Rolls that come out as given: every integer roll returns the low end plus
		/// <see cref="Roll"/> (capped to the range), every float roll <see cref="Unit"/>.
		/// </summary>
		sealed class FixedRandom : System.Random
		{
			public int Roll;
			public double Unit = 0.5;
			public override int Next(int minValue, int maxValue) { return Math.Min(minValue + Roll, Math.Max(minValue, maxValue - 1)); }
			public override int Next(int maxValue) { return Next(0, maxValue); }
			public override int Next() { return Roll; }
			public override double NextDouble() { return Unit; }
			protected override double Sample() { return Unit; }
		}

		/// <summary>
		/// The battle: master data loaded by the game's loaders, the samurai in the player's deck
		/// and the enemy in slot 0. Restores the parameter manager's tables when disposed.
		/// </summary>
		sealed class Battle : IDisposable
		{
			static readonly string[] s_Loads = {
				"loadSamuraiData", "loadCommandActionData", "loadEnemyData", "loadEquipCompData", "loadBattleFormulaData",
				"loadBattleStatusTargetData", "loadRuneData", "loadResistanceDamageData", "loadResistanceConditionData",
				"loadResistanceDownData", "loadEnemySkillData", "loadEnemyThinkData",
			};
			static readonly Dictionary<string, Type> s_EmptySlots = new Dictionary<string, Type> {
				{ "m_EquipItemData", typeof(cEquipItemData) },
			};
			static readonly FieldInfo[] s_Fields = typeof(cGameParamManager).GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
			readonly Dictionary<FieldInfo, object> m_Saved = new Dictionary<FieldInfo, object>();
			readonly cGameParamManager m_Params;
			readonly cSamurai m_OldSamurai;

			public readonly FixedRandom Random = new FixedRandom();
			public readonly cSamurai Samurai;
			public readonly cEnemy Enemy;
			public readonly cBattleCalc Calc;

			public Battle(byte[] samurai, byte[] enemy, eElement commandElement = eElement.None, Dictionary<eBattleConstantsData, uint> constants = null, string formula = DamageFormula)
			{
				QuestGame.Boot();
				UnityEngine.Time.timeScale = 1f;
				m_Params = cGameManager.GetInstance().ParamManager;
				foreach (FieldInfo field in s_Fields) m_Saved[field] = field.GetValue(m_Params);

				// Hit chance: 100 % times the luck ratio, at most 95 %; no critical unless a test
				// gives CRITICALITY_MAX.
				Dictionary<eBattleConstantsData, uint> c = new Dictionary<eBattleConstantsData, uint> {
					{ eBattleConstantsData.HITTRATE_NUMBER, 100 }, { eBattleConstantsData.HITTRATE_NUMBER2, 100 },
					{ eBattleConstantsData.HITRATE_MAX, 95 },
				};
				if (constants != null) foreach (var kv in constants) c[kv.Key] = kv.Value;

				Dictionary<string, byte[]> files = new Dictionary<string, byte[]> {
					{ "CommandAction", Table(EmptyCommandRecord(), CommandRecord(commandElement, formula)) },
					{ "Samurai", Table(samurai) },
					{ "Enemy", Table(enemy) },
					{ "EnemySkill2", Shipped("EnemySkill2") },
					{ "EnemyThinkOut", Shipped("EnemyThinkOut") },
					{ "BattleFormula", new byte[] { 0, 0, 0, 0 } },
					{ "EquipComp", new Record().S32(1).Bytes },
					{ "BattleStatusTarget", BattleStatusTargets() },
					{ "ResistanceDamage", Resistances() },
					{ "ResistanceCondition", new Record().S32(1).Bytes },
					{ "ResistanceDown", new Record().S32(1).Bytes },
				};
				FileReader reader = new FileReader(files);
				// Stats are the base values of the data: the growth expression is the base
				// parameter alone and every type multiplier is 1.
				files["ConstantsSamurai"] = new Record().S32(0).S32(0).S32(0).S32(0).Str(FixedString("SS_Param", 1024)).Bytes;
				Record typeMag = new Record();
				for (int type = 0; type < 7; type++) typeMag.S32(type).Repeat(14, i => 1000, (r, v) => r.S32(v));
				files["ConstantsSamuraiTypeMag"] = typeMag.Bytes;
				cConstantsSamuraiData samuraiConstants = new cConstantsSamuraiData();
				reader.open("ConstantsSamurai");
				samuraiConstants.load(reader);
				Field("m_ConstantsSamuraiData").SetValue(m_Params, samuraiConstants);
				cConstantsSamuraiTypeMag typeMags = new cConstantsSamuraiTypeMag();
				reader.open("ConstantsSamuraiTypeMag");
				typeMags.load(reader);
				Field("m_ConstantsSamuraiTypeMag").SetValue(m_Params, typeMags);
				// Levels 0 and 1 without growth, command level 1, brush-up level 0 at 100 %.
				Record expFile = new Record().S32(2);
				for (int level = 0; level < 2; level++) expFile.S16(level).S16(0).S32(0).Zeros(2 * cSamuraiExpData.RareLevelMax * 5);
				expFile.S32(1).S32(1).S32(0);
				expFile.S32(1).S16(0).S16(0).S32(0).S16(100).S16(100).S16(100).S16(0).S16(0).S16(0);
				files["Exp"] = expFile.Bytes;
				cExpTable exp = new cExpTable();
				exp.loadExpData(reader);
				Field("m_ExpTable").SetValue(m_Params, exp);

				Field("m_Reader").SetValue(m_Params, reader);
				foreach (string load in s_Loads)
					typeof(cGameParamManager).GetMethod(load, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m_Params, null);
				Field("m_Reader").SetValue(m_Params, null);
				// Tables the samurai looks its empty slots up in.
				foreach (var table in s_EmptySlots)
					Field(table.Key).SetValue(m_Params, Array.CreateInstance(table.Value, 1));

				cBattleConstantsData bc = new cBattleConstantsData();
				files["BC"] = BattleConstants(c);
				reader.open("BC");
				bc.load(reader);
				Field("m_BattleConstantsData").SetValue(m_Params, bc);
				Field("m_Random").SetValue(m_Params, Random);

				Samurai = new cSamurai(m_Params.getSamuraiData((eSamurai)0), 1);
				m_OldSamurai = m_Params.Player.Deck.getSamurai(0);
				m_Params.Player.Deck.setSamurai(0, Samurai);

				Enemy = new cEnemy(m_Params.getEnemyData((eEnemy)0), 1);
				Calc = new cBattleCalc(new cSceneControllerBattleMain());
				Calc.Enemy[0] = Enemy;
			}

			FieldInfo Field(string name)
			{
				return typeof(cGameParamManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
			}

			/// <summary>The samurai in slot 0 uses its normal attack on the enemy in slot 0.</summary>
			public void Attack()
			{
				Calc.ActorSide = eActorSide.Player;
				Calc.ActorIndex = 0;
				Calc.TargetIndex = 0;
				Calc.CommandActionData = m_Params.getCommandActionData(BattleTests.Attack);
				Calc.calcAction();
			}

			public void Dispose()
			{
				m_Params.Player.Deck.setSamurai(0, m_OldSamurai);
				foreach (var kv in m_Saved) kv.Key.SetValue(m_Params, kv.Value);
			}
		}

		static Dictionary<eBattleConstantsData, uint> CriticalAtMost(uint percent)
		{
			return new Dictionary<eBattleConstantsData, uint> { { eBattleConstantsData.CRITICALITY_MAX, percent } };
		}

		/// <summary>
		/// A samurai (attack 120) hits an enemy (defence 20) with its normal attack: 100 damage,
		/// which finishes an enemy of 100 HP.
		/// </summary>
		[Fact]
		public void NormalAttackDealsAttackMinusDefence()
		{
			using (Battle b = new Battle(SamuraiRecord(500, 120, 10), EnemyRecord(100, 20, 10)))
			{
				b.Random.Roll = 50;
				b.Attack();

				Assert.True(b.Calc.Hit[0]);
				Assert.False(b.Calc.Critical[0]);
				Assert.Equal(eDamageType.Normal, b.Calc.DamageType[0]);
				Assert.Equal(100, b.Calc.Damage[0]);
				Assert.True(b.Calc.checkAttackFinish());
			}
		}

		//-----------------------------------------------------------------------------------------
		// Hit
		//-----------------------------------------------------------------------------------------

		/// <summary>
		/// A roll above the hit chance misses: no damage. The chance follows the luck ratio, at most
		/// 95 %: a roll of 99 misses an enemy of equal luck, and one of 30 an enemy of luck 40 against
		/// the samurai's 10 (25 %).
		/// </summary>
		[Fact]
		public void RollAboveTheHitChanceOfTheLuckRatioMisses()
		{
			using (Battle b = new Battle(SamuraiRecord(500, 120, 10), EnemyRecord(300, 20, 10)))
			{
				b.Random.Roll = 99;
				b.Attack();

				Assert.False(b.Calc.Hit[0]);
				Assert.Equal(0, b.Calc.Damage[0]);
				Assert.Equal(eDamageType.Miss, b.Calc.DamageType[0]);
				Assert.False(b.Calc.checkAttackFinish());
			}
			using (Battle b = new Battle(SamuraiRecord(500, 120, 10), EnemyRecord(300, 20, 40)))
			{
				b.Random.Roll = 30;
				b.Attack();

				Assert.False(b.Calc.Hit[0]);
			}
		}

		//-----------------------------------------------------------------------------------------
		// Critical
		//-----------------------------------------------------------------------------------------

		/// <summary>
		/// With a critical chance of 30 % a roll of 0 is a critical: the formula's critical term
		/// doubles the damage and it shows as a critical. A roll of 40 is an ordinary hit.
		/// </summary>
		[Fact]
		public void CriticalBelowItsChanceDoublesTheDamage()
		{
			foreach (int roll in new[] { 0, 40 })
			{
				using (Battle b = new Battle(SamuraiRecord(500, 120, 10), EnemyRecord(300, 20, 10), constants: CriticalAtMost(30)))
				{
					b.Random.Roll = roll;
					b.Attack();

					Assert.True(b.Calc.Hit[0]);
					Assert.Equal(roll == 0, b.Calc.Critical[0]);
					Assert.Equal(roll == 0 ? eDamageType.Critical : eDamageType.Normal, b.Calc.DamageType[0]);
					Assert.Equal(roll == 0 ? 200 : 100, b.Calc.Damage[0]);
				}
			}
		}

		//-----------------------------------------------------------------------------------------
		// Element
		//-----------------------------------------------------------------------------------------

		/// <summary>
		/// A fire attack on an enemy that takes 150 % from fire deals 150 and is an element
		/// critical (weak), which can knock it down.
		/// </summary>
		[Fact]
		public void ElementTheEnemyIsWeakToDealsMoreAndIsAnElementCritical()
		{
			using (Battle b = new Battle(SamuraiRecord(500, 120, 10), EnemyRecord(300, 20, 10, WeakToFireRow), eElement.Fire))
			{
				b.Random.Roll = 50;
				b.Attack();

				Assert.True(b.Calc.Hit[0]);
				Assert.True(b.Calc.ElementCritical[0]);
				Assert.Equal(eDamageType.Weak, b.Calc.DamageType[0]);
				Assert.Equal(150, b.Calc.Damage[0]);
			}
		}

		/// <summary>
		/// A water attack on an enemy that absorbs water always lands but deals nothing: the
		/// enemy absorbs the damage (100) instead, even on a roll that would miss.
		/// </summary>
		[Fact]
		public void AbsorbedElementHealsInsteadOfDamaging()
		{
			using (Battle b = new Battle(SamuraiRecord(500, 120, 10), EnemyRecord(300, 20, 10, AbsorbsWaterRow), eElement.Water, formula: PlainFormula))
			{
				b.Random.Roll = 99;
				b.Attack();

				Assert.False(b.Calc.Hit[0]);
				Assert.Equal(0, b.Calc.Damage[0]);
				Assert.Equal(100, b.Calc.Absorption[0]);
				Assert.Equal(eDamageType.Absorption, b.Calc.DamageType[0]);
			}
		}

		//-----------------------------------------------------------------------------------------
		// Formula
		//-----------------------------------------------------------------------------------------

		/// <summary>
		/// A battle formula of literals counts as one term where another formula names it: attack
		/// 120 minus defence 20, times B#Twice ("1+1"), deals 200.
		/// </summary>
		[Fact]
		public void BattleFormulaOfLiteralsCountsAsOneTerm()
		{
			using (Battle b = new Battle(SamuraiRecord(500, 120, 10), EnemyRecord(300, 20, 10), formula: "(ACT#Atk_-TGT#Def_)*B#Twice"))
			{
				FileReader reader = new FileReader(new Dictionary<string, byte[]> { { "BattleFormula", new Record().S32(1).Str("Twice").Str("1+1").Bytes } });
				cGameManager.GetInstance().ParamManager.BattleFormulaCalculator.load(reader);
				b.Random.Roll = 50;
				b.Attack();

				Assert.Equal(200, b.Calc.Damage[0]);
			}
		}

		/// <summary>
		/// A minus sign before a battle formula of several terms negates all of it: attack 120
		/// less B#Guard (defence 20 plus 10) deals 90.
		/// </summary>
		[Fact]
		public void MinusBeforeABattleFormulaNegatesAllOfIt()
		{
			using (Battle b = new Battle(SamuraiRecord(500, 120, 10), EnemyRecord(300, 20, 10), formula: "-B#Guard+ACT#Atk_"))
			{
				FileReader reader = new FileReader(new Dictionary<string, byte[]> { { "BattleFormula", new Record().S32(1).Str("Guard").Str("TGT#Def_+10").Bytes } });
				cGameManager.GetInstance().ParamManager.BattleFormulaCalculator.load(reader);
				b.Random.Roll = 50;
				b.Attack();

				Assert.Equal(90, b.Calc.Damage[0]);
			}
		}

		/// <summary>
		/// On a device whose culture writes a decimal comma, the fire rate 1.5 still counts as 1.5:
		/// a fire attack on an enemy that takes 150 % from fire deals 150.
		/// </summary>
		[Fact]
		public void DecimalCommaCultureKeepsTheRatesOfFormulas()
		{
			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			try
			{
				using (Battle b = new Battle(SamuraiRecord(500, 120, 10), EnemyRecord(300, 20, 10, WeakToFireRow), eElement.Fire))
				{
					b.Random.Roll = 50;
					b.Attack();

					Assert.Equal(150, b.Calc.Damage[0]);
				}
			}
			finally
			{
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}
		}

		//-----------------------------------------------------------------------------------------
		// Finishing blow
		//-----------------------------------------------------------------------------------------

		//-----------------------------------------------------------------------------------------
		// Versus battle
		//-----------------------------------------------------------------------------------------

		/// <summary>
		/// Two lone samurai of the same data fight it out (normal attacks, 120 damage a hit
		/// against 300 HP, PvP damage at 100 %): the record the scene replays shows every hit
		/// taking its damage off the HP the target had, the player's samurai (first on equal
		/// speed) wins on its third hit, and the samurai handed in are left in the battle's start
		/// state, where the replay begins.
		/// </summary>
		[Fact]
		public void VersusBattleRecordsEveryHitUntilOneSideFalls()
		{
			Dictionary<eBattleConstantsData, uint> pvp = new Dictionary<eBattleConstantsData, uint> {
				{ eBattleConstantsData.PVP_TURN_MAX, 10 }, { eBattleConstantsData.PVP_DAMAGE_RATE, 100 },
				{ eBattleConstantsData.HITRATE_MAX, 100 }, { eBattleConstantsData.PVP_PHYSICALATTACK_RATE, 100 },
			};
			using (Battle b = new Battle(SamuraiRecord(300, 120, 10), EnemyRecord(300, 20, 10), constants: pvp))
			{
				b.Random.Roll = 50;
				cSamurai player = b.Samurai;
				cSamurai rival = new cSamurai(player.Data, 2);
				player.HP = 1;
				cPvPData data = new cPvPData();
				data.SrcInfo.setSamurai(0, player);
				data.SrcInfo.setRival(0, rival);

				cBattleCalcPvp.CalcInit();
				cBattleCalcPvp.Calc(data);

				int playerHits = 0, rivalHits = 0;
				foreach (Samurai.App.Battle.cPvpActionQueue q in data.DstInfo.QueueList)
				{
					if (q.QueueType != Samurai.App.Battle.cPvpActionQueue.eQueueType.Action) continue;
					cSamuraiActionCondition hit = q.targetIsPlayer() ? q.PlayerCondition[q.TargetIndex] : q.RivalCondition[q.TargetIndex];
					Assert.True(hit.Hit);
					Assert.Equal(120, hit.Damage);
					Assert.Equal(Math.Max(0, hit.BeforeHP - hit.Damage), hit.AfterHP);
					if (q.actorIsPlayer()) playerHits++; else rivalHits++;
				}
				Assert.Equal(3, playerHits);
				Assert.Equal(2, rivalHits);
				Assert.True(data.DstInfo.Victory);
				Assert.True(data.DstInfo.PlayerSurvival[0]);
				Assert.False(data.DstInfo.RivalSurvival[0]);
				Assert.Equal(player.HPMax, player.HP);
				Assert.Equal(rival.HPMax, rival.HP);
			}
		}

		/// <summary>
		/// A battle demo that no bundle holds, asked for by two callers at once (as two kunoichi attacks
		/// load theirs): the second, which waits on the first's load, ends too.
		/// </summary>
		[Fact]
		public void MissingBattleDemoAskedForTwiceEndsBothLoads()
		{
			QuestGame.Boot();
			cBattleDemoResource demos = new cBattleDemoResource();
			bool first = false, second = false;
			cGameManager.StartCoroutine(QuestGame.Finish(demos.loadDemoData("BattleDemoNotShipped"), () => first = true));
			cGameManager.StartCoroutine(QuestGame.Finish(demos.loadDemoData("BattleDemoNotShipped"), () => second = true));
			QuestGame.Until(() => first && second, 10);
		}

		/// <summary>
		/// A multiplayer battle's end hands its reward list (two items and an empty slot) to the
		/// result, which adds each item to the field's trophies.
		/// </summary>
		[Fact]
		public void MultiplayBattleRewardsAreAllAddedAsTrophies()
		{
			QuestGame.Boot();
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			FieldInfo field = typeof(cGameParamManager).GetField("m_FieldData", BindingFlags.NonPublic | BindingFlags.Instance);
			object old = field.GetValue(pm);
			field.SetValue(pm, new cFieldData());
			try
			{
				cRewardList rewards = new cRewardList(3);
				rewards.Set(0, new sReward(eItemCategory.Material, 1, 2));
				rewards.Set(1, new sReward(eItemCategory.Material, 2, 1));
				new cBattleResult(null, null, null).CalcBattleRewardMulti(rewards);
				Assert.Equal(2, pm.FieldData.TrophyCount);
			}
			finally
			{
				field.SetValue(pm, old);
			}
		}
	}

	/// <summary>
	/// The battle as the field's encounter reaches it, fought through the shipped battle views
	/// (UI/Battle/UISoloMain).
	/// </summary>
	public class BattleJobTests
	{
		static object Scene { get { return cGameManager.GetInstance().SceneManager.CurrentSceneController; } }

		static object Field(string name)
		{
			object scene = Scene;
			FieldInfo field = scene == null ? null : scene.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
			return field == null ? null : field.GetValue(scene);
		}

		static string State(string name)
		{
			object value = Field(name);
			return value == null ? null : value.ToString();
		}

		/// <summary>
		/// Quest 2's boss (30 HP, two of the samurai's blows; slower than he, it fells him in one blow)
		/// beats a player past the first tutorial. At his first command the enemy button opens the enemy
		/// detail, with the boss's name, HP and resistances (all neutral), which he closes; then the
		/// continue dialog offers him, who has no gems, only to buy some. He declines, and while the
		/// dialog asks whether he gives up his gift box's gems arrive; back at the offer he continues
		/// for gems (quest/retry), the continue plays its cut-in on his samurai and releases the lost
		/// battle's finish view, and his next blow fells the boss, which kept its lost HP: the battle is
		/// won (battle/end) with one finish view, and he is back on the field, beside the quest's
		/// success with none, with no exception.
		/// </summary>
		[Fact]
		public void LostBattleIsContinuedForGemsAndWon()
		{
			if (!QuestGame.InOwnProcess(nameof(LostBattleIsContinuedForGemsAndWon)))
				return;
			using (QuestGame game = new QuestGame())
			{
				QuestGame.Params.TutorialTable.FirstProcess = cTutorialTable.eFirstProcess.End;
				game.Enter(2);
				QuestGame.Touch("UIMain/Touch");
				QuestGame.Touch("UIMain/Touch");
				QuestGame.Until(() => game.Scene == "BattleMain", 30);
				QuestGame.Until(() => State("m_CommandSelectState") == "Target", 60);
				game.Tap("UIControlPanel/EnemyButton");
				QuestGame.Until(() => QuestGame.Find("UIEnemyDetail/Close") != null, 30);
				Assert.Equal("CommonEnemyName003", Label("UIEnemyDetail/Member1/UIEnemyDetailOne/Root/Name"));
				Assert.Equal("30", Label("UIEnemyDetailOne/Root/HPNow"));
				Assert.Equal("/30", Label("UIEnemyDetailOne/Root/HPMax"));
				foreach (string element in new[] { "Physics", "Fire", "Water", "Thunder", "Wind", "Light", "Dark" })
					Assert.Equal("BattleEnemyDetailAttribute6", Label("UIEnemyDetailOne/Root/" + element));
				game.Tap("UIEnemyDetail/Close");
				QuestGame.Until(() => QuestGame.Find("UIEnemyDetail") == null, 30);
				FightUntil(() => QuestGame.Find("UIContinue/NoButton") != null, game);
				QuestGame.Frames(60);
				Assert.NotNull(QuestGame.Find("UIContinue/BuyGemButtonObj/BuyButton"));
				Assert.Null(QuestGame.Find("UIContinue/ContinueButtonObj/YesButton"));
				game.Tap("UIContinue/NoButton");
				QuestGame.Until(() => QuestGame.Find("UIContinue/ContinueButtonObj/YesButton") != null, 30);
				cPresentBox box = new cPresentBox();
				QuestGame.Run(QuestGame.Params.GameServer.getPresentBox(box));
				box.reserveAll();
				QuestGame.Run(QuestGame.Params.GameServer.getPresent(box));
				QuestGame.Frames(30);
				game.Tap("UIContinue/NoButton");
				QuestGame.Until(() => QuestGame.Find("UIContinue/ContinueButtonObj/YesButton") != null, 30);
				QuestGame.Frames(30);
				TextWriter stdout = Console.Out;
				StringWriter log = new StringWriter();
				Console.SetOut(log);
				try
				{
					Assert.Equal(1, Count("UIFinish"));
					game.Tap("UIContinue/ContinueButtonObj/YesButton");
					QuestGame.Until(() => QuestGame.Find("UISkillCutIn_chara") != null, 30);
					QuestGame.Until(() => Count("UIFinish") == 0, 30);
					FightUntil(() => State("m_ResultStatus") == "Win" || QuestGame.Find("UIContinue/NoButton") != null, game);
					Assert.Equal("Win", State("m_ResultStatus"));
					QuestGame.Until(() => QuestGame.Find("UIFinish/Tap") != null, 30);
					Assert.Equal(1, Count("UIFinish"));
					QuestGame.Until(() => game.Scene == "FieldMain", 60);
					QuestGame.Until(() => QuestGame.Find("UIQuestSuccess") != null, 60);
					Assert.Equal(0, Count("UIFinish"));
				}
				finally
				{
					Console.SetOut(stdout);
				}
				Assert.DoesNotContain("Exception", log.ToString());
				Assert.Contains("api/v1/quest/retry", game.server.paths);
				Assert.Contains("api/v1/battle/end", game.server.paths);
			}
		}

		/// <summary>The text of the active label whose path ends with the path.</summary>
		static string Label(string path)
		{
			GameObject label = QuestGame.Find(path);
			return label == null ? null : label.GetComponent<UILabel>().text;
		}

		/// <summary>How many active objects have the name.</summary>
		static int Count(string name)
		{
			int count = 0;
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
				if (t.name == name && t.gameObject.activeInHierarchy)
					count++;
			return count;
		}

		static void FightUntil(Func<bool> done, QuestGame game)
		{
			QuestGame.Until(() =>
			{
				if (State("m_CommandSelectState") == "Target")
					game.Tap("UITargetOne/Button");
				return done();
			}, 120);
		}

		/// <summary>
		/// From the home menu a new player starts quest 1, walks to its boss and, in the battle, gives
		/// up through the battle menu's retire: the retire is confirmed, the game-over view shows, the
		/// quest ends lost and the player is back at home.
		/// </summary>
		[Fact]
		public void BattleRetiredFromItsMenuEndsTheQuestAtTheQuestSelect()
		{
			using (LocalGame game = new LocalGame())
			using (LocalGame.Walk walk = ToQuestOneBoss(game))
			{
				// Each tap is given again on each screen that shows it not yet taken, where it came before its view read input.
				string retire = "  button UIQuestMenu/button_retire\n", yes = "  button UIQuestMenu/UIRetreat/YesButton\n";
				walk.Until(s => s.Contains(retire), s => LocalGame.Walk.TakesInput(s) ? "tap UIControlPanel/MenuButton\n" : "");
				walk.Until(s => s.Contains(yes), s => s.Contains(retire) ? "tap UIQuestMenu/button_retire\n" : "");
				walk.Until(s => s.StartsWith("screen: HomeQuestSelect"), s => s.Contains(yes) ? "tap UIRetreat/YesButton\n" : "");
				string log = walk.End();
				string battle = log.Substring(log.LastIndexOf("scene: BattleMain"));
				Assert.Contains("button UIQuestMenu/button_retire", battle);
				Assert.Contains("button UIQuestMenu/UIRetreat/YesButton", battle);
				Assert.Contains("UIQuestFailure\n", battle);
				Assert.Contains("scene: HomeQuestSelect", battle);
				lock (game.paths)
				{
					Assert.Contains("api/v1/battle/end", game.paths);
					Assert.Contains("api/v1/quest/endmap", game.paths);
				}
			}
		}

		/// <summary>A new player's taps from the title through the home's quest select to quest 1's entry.</summary>
		const string ToQuestOne = LocalGame.NewPlayerToHome + "tap Btn_QuestMenu\ntap Btn_Story\nscreen\ntap UIScenarioPartMenu/Story\nscreen\n"
			+ "tap UIScenarioSelectItem/Button\nscreen\ntap UIScenarioPartSelect/Part1\nscreen\ntap UIQuestStageItem/Back\ntap UIQuestEntry/EntryButton\n";

		/// <summary>
		/// A new player's walk from the title through quest 1's field to its boss battle, until the battle takes his
		/// command. The field takes no step while its quest start banner shows, so the steps wait until it has gone.
		/// </summary>
		static LocalGame.Walk ToQuestOneBoss(LocalGame game)
		{
			LocalGame.Walk walk = game.Begin(LocalGame.NewDataFolder(), ToQuestOne);
			try
			{
				walk.Until(s => s.Contains("  button UIQuestStart\n"));
				walk.Until(s => !s.Contains("  button UIQuestStart\n"));
				walk.Give("tap UIMain/Touch\nscreen\ntap UIMain/Touch\nscreen\ntap UIMain/StepR\nscreen\ntap UIMain/StepL\nscreen\n"
					+ "tap UIMain/Touch\nscreen\ntap UIMain/Touch\nscreen\ntap UIMain/Touch\nscreen\ntap UIMain/Touch\n");
				walk.Until(LocalGame.Walk.TakesInput);
				return walk;
			}
			catch
			{
				// Not handed to the caller's using: the start is ended here, not left running.
				walk.Dispose();
				throw;
			}
		}

		/// <summary>
		/// In quest 1's boss battle the samurai's command menu shows his command's chakra cost (5) in its
		/// icon. The player opens his samurai's status from the turn order: his name, level, HP, chakra and
		/// stats, and his commands, whose first shows its name and cost when tapped; the status closes. Then
		/// he switches to the kunoichi, whose command No002 (attack up on one samurai) shows its cost (10),
		/// and picks it: it waits for its target; the tapped samurai takes it, its 10 chakra are spent, and
		/// the menu goes back to the samurai, whose attack then goes on into the next turn. The battle won,
		/// the quest's result's Next leads to the stage select, which lists quest 2 (not quest 1's entry again).
		/// </summary>
		[Fact]
		public void KunoichiCommandTakesTheTappedTarget()
		{
			using (LocalGame game = new LocalGame())
			using (LocalGame.Walk walk = ToQuestOneBoss(game))
			{
				walk.Tap("tap UIOrderItem(Clone)/Button#1\n", s => s.Contains("  button UIItemInfoPopupSamurai/Front\n"));
				walk.Tap("tap ListItems0/IconParent/UICommandSkillButton/Button\n", s => s.Contains("UICommandSkillPopUp/Cancel\n"));
				walk.Tap("tap UIItemInfoPopupSamurai/Front\n", s => !s.Contains("UICommandSkillPopUp/"));
				walk.Tap("tap UIItemInfoPopupSamurai/ResistButton\n", s => s.Contains("  button UIResistance/BackFilterButton\n"));
				walk.Tap("tap UIResistance/BackFilterButton\n", s => !s.Contains("UIResistance/"));
				walk.Tap("tap UIItemInfoPopupSamurai/Front\n", s => !s.Contains("UIItemInfoPopupSamurai"));
				walk.Tap("tap SwButton\n", s => s.Contains("  label BattleCommandMenuTitleKunoichi\n"));
				walk.Tap("tap Icon2/Additional/Button\n", s => s.Contains("  label BattleMainAttackRangePartySingle\n"));
				walk.Give("tap UITargetOne/Button\n");
				walk.FightToTheResult();
				walk.Give("tap UIResult/CloseBtn\ntap UIResultReward/TapScreenButton\ntap UIResultLink/ButtonNext\n");
				walk.Until(s => s.StartsWith("screen: HomeQuestSelect"));
				string log = walk.End();
				// The won quest's Next leads to the stage select, which lists the next quest.
				string next = log.Substring(log.IndexOf("tap UIResultLink/ButtonNext\n"));
				Assert.Contains("scene: HomeQuestSelect", next);
				Assert.Contains("button UIQuestStageSelect/ScrollView/Grid/UIQuestStageItem/Back#2\n", next);
				Assert.DoesNotContain("UIQuestEntry/EntryButton", next);
				string status = log.Substring(log.IndexOf("tap UITeamOrder/UIOrderItem(Clone)/Button#1"));
				string command = status.Substring(status.IndexOf("tap UIItemInfoPopupSamurai/mbCommandList/ListItems0"));
				status = status.Substring(0, status.Length - command.Length);
				Assert.Contains("button UIItemInfoPopupSamurai/Front\n", status);
				Assert.Contains("label CommonSamuraiName0001\n  label 1\n  label /15\n  label 101\n  label /101\n  label 20\n  label /20\n", status);
				command = command.Substring(0, command.IndexOf("tap UIItemInfoPopupSamurai/Front"));
				Assert.Contains("label CommonCommandActionName0002\n", command);
				Assert.Contains("  label CommandPopUpCostTitle_CP\n  label 5\n", command);
				// The samurai's command menu, before his status opens, shows his command's cost of 5 chakra in its icon.
				string menu = log.Substring(0, log.IndexOf("tap UITeamOrder/UIOrderItem(Clone)/Button#1"));
				menu = menu.Substring(menu.LastIndexOf("screen: BattleMain"));
				Assert.Contains("  label BattleCommandMenuTitleSamurai\n", menu);
				Assert.Contains("  label  5\n  label CommonMPTitle\n", menu);
				// The status's Resist shows the samurai's name and rows, and closes.
				string resist = log.Substring(log.LastIndexOf("tap UIItemInfoPopupSamurai/ResistButton\n")).Split("\ntap ")[0];
				Assert.Contains("UIResistance/BackFilterButton\n", resist);
				Assert.Matches(@"  label CommonSamuraiName0001(\n  label \d+){14}", resist);
				string back = log.Substring(log.LastIndexOf("tap UIResistance/BackFilterButton\n")).Split("\ntap ")[0];
				Assert.DoesNotContain("UIResistance/", back.Substring(back.IndexOf('\n')));
				string closed = log.Substring(log.IndexOf('\n', log.LastIndexOf("tap UIItemInfoPopupSamurai/Front")));
				Assert.DoesNotContain("UIItemInfoPopupSamurai", closed);
				string battle = log.Substring(log.LastIndexOf("tap UIMain/UICommandMenu3/Icon2"));
				string choosing = battle.Substring(0, battle.IndexOf("tap UIMain/UITargetOne"));
				string after = battle.Substring(battle.IndexOf("tap UIMain/UITargetOne"));
				Assert.Contains("label BattleMainAttackRangePartySingle\n", choosing);
				Assert.Contains("label 50\n", choosing);
				Assert.Contains("label BattleCommandMenuTitleKunoichi\n", choosing);
				Assert.Contains("  label 10\n  label CommonMPTitle\n", choosing);
				Assert.Contains("label 40\n", after);
				Assert.Contains("label BattleCommandMenuTitleSamurai\n", after);
				Assert.Contains("label 02\n", after);
				Assert.Contains("label BattleCommandMenuTitleSamurai\n  label 10\n", after);
				Assert.DoesNotContain("no formula", log);
				Assert.DoesNotContain("Demo is not found!", log);
			}
		}

		/// <summary>
		/// Quest 1's boss (45 HP, 15 a blow) holds the last-stand skill of the shipped data: the blow that
		/// would fell it at 15 HP fires the skill and leaves it at 1 HP for the next turn, whose blow wins.
		/// The result's Retry offers the quest's entry again, which starts the quest anew.
		/// </summary>
		[Fact]
		public void BossLastStandKeepsItAtOneHP()
		{
			using (LocalGame game = new LocalGame())
			using (LocalGame.Walk walk = ToQuestOneBoss(game))
			{
				walk.FightToTheResult();
				walk.Give("tap UIResult/CloseBtn\ntap UIResultReward/TapScreenButton\ntap UIResultLink/ButtonRetry\n");
				walk.Until(s => s.Contains("  button UI_Over Root/UIQuestEntry/EntryButton\n"));
				walk.Give("tap UIQuestEntry/EntryButton\n");
				walk.Until(s => s.StartsWith("screen: FieldMain") && s.Contains("  button UIMain/Touch\n"));
				string log = walk.End();
				string retry = log.Substring(log.IndexOf("tap UIResultLink/ButtonRetry\n"));
				Assert.Contains("  button UI_Over Root/UIQuestEntry/EntryButton\n", retry);
				Assert.Contains("scene: FieldMain", retry);
				lock (game.paths)
					Assert.Equal(2, game.paths.FindAll(x => x == "api/v1/quest/startmap").Count);
				log = log.Substring(0, log.IndexOf("tap UIResultLink/ButtonRetry\n"));
				string battle = log.Substring(log.LastIndexOf("scene: BattleMain"));
				int blow = battle.IndexOf("label CommonEnemySkillName001\n");
				Assert.True(blow > 0, battle);
				Assert.Contains("label BattleCommandMenuTitleSamurai\n  label 15\n", battle.Substring(0, blow));
				Assert.Contains("label 04\n", battle.Substring(blow));
				Assert.Contains("label BattleCommandMenuTitleSamurai\n  label 1\n  label CommonSamuraiName0001\n", battle.Substring(blow));
				Assert.Contains("scene: FieldResult", battle.Substring(blow));
			}
		}
	}
}
