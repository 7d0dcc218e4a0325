/*
 * Estimates samurai level-up, rank-up, rarity-up and equipment results and costs on the client,
 * and wraps the game-server coroutines that carry them out. Costs and experience come from formula
 * strings in the manager's constant tables: named tokens are replaced with numbers and the text is
 * evaluated with cMath.EvaluateInteger. Fragment adding keeps state. StartFragAdd caches a samurai
 * and three fragment stacks, and the Frag properties read that cache. Rankup or EndFragAdd sends
 * the reserved count through ProcFragAdd, and the outcome is then read from FragState. The equip,
 * grade-up and power-up coroutines clear a result flag first and set it only on an OK server
 * response, so callers read EquipResult or PowerUpResult after the coroutine ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Samurai.App
{
	/// <summary>
	/// Holds one parameter manager and its player from construction. The fragment fields below are
	/// shared by StartFragAdd, the Frag properties and ProcFragAdd, so only one fragment session is
	/// tracked per instance at a time.
	/// </summary>
	public class cSynthUtil
	{
		private const int CommandActionBase = 2;
		/// <summary>
		/// Divisor in calcWeaponLevelupCost; the squared sum of feed weapon levels is divided by
		/// it.
		/// </summary>
		private const int MaxMaterial = 10;
		private cGameParamManager m_manager = null;
		private App.Common.cPlayer m_player = null;
		/// <summary>
		/// Samurai of the open fragment session. While it is null, FragCount, FragRatio and
		/// FragRemain return 0 and the fragment item properties return null.
		/// </summary>
		private App.Common.cSamurai m_FragSam = null;
		/// <summary>
		/// Copy taken just before the parts server call, so its parts level can be compared with
		/// m_FragSam afterwards.
		/// </summary>
		private App.Common.cSamurai m_FragSamOld = null;
		/// <summary>
		/// Fragments queued for the next ProcFragAdd. Rankup sets it, and it is reset to 0 after
		/// every attempt.
		/// </summary>
		private int m_ReserveUseFragCount;
		/// <summary>
		/// Gauge maximum, captured once in StartFragAdd and not refreshed until StartFragAdd runs
		/// again.
		/// </summary>
		private int m_FragMax;
		/// <summary>
		/// Fragments still missing when the session opened (maximum minus current count);
		/// FragRemain subtracts the reservation from it.
		/// </summary>
		private int m_FragRemain;
		/// <summary>
		/// True only while ProcFragAdd is waiting on the server. StartFragAdd returns early and
		/// ProcFragAdd loops while it is set.
		/// </summary>
		private bool m_FragAddBusy = false;
		private bool m_FragAddConfirmYes = false;
		/// <summary>
		/// Owned stacks for the samurai's own parts, its element fragment and the almighty
		/// fragment. StartFragAdd fills them with zero-count items when the player owns none.
		/// </summary>
		private App.Common.cItem m_FragItem = null;
		private App.Common.cItem m_ElementFragItem = null;
		private App.Common.cItem m_AlmightyFragItem = null;

		/// <summary>
		/// Outcome of the last ProcFragAdd: None while pending or when nothing was sent, FragAdd
		/// after a server call, and RankUp when that call changed the parts level.
		/// </summary>
		public enum eFragState
		{
			None,
			FragAdd,
			RankUp,
		}
		eFragState m_FragState;

		bool m_PowerUpResult = false;
		/// <summary>
		/// Shared by makeEquipItem, the setEquip coroutines and gradeUp; each clears it first, so a
		/// failed precheck leaves false.
		/// </summary>
		bool m_EquipResult = false;


		/// <summary>
		/// The player is read from the manager once here. StartFragAdd searches this cached player,
		/// while the static helpers reach the player through cGameManager's ParamManager instead.
		/// </summary>
		public cSynthUtil(cGameParamManager manager)
		{
			m_manager = manager;
			m_player = manager.Player;
		}

		App.Common.cConstantsSamuraiLevelupData ConstData { get { return m_manager.ConstantsSamuraiLevelupData; } }
		App.Common.cConstantsSamuraiRarityUp ConstDataRarity { get { return m_manager.ConstantsSamuraiRarityUp; } }
		cExpTable ExpTable { get { return m_manager.ExpTable; } }

		/// <summary>
		/// True only when the samurai level is at the cap for its rarity and parts level and every
		/// non-null command with an action is also level-capped. Null or None command slots do not
		/// affect the result.
		/// </summary>
		public bool checkUpgradeLimit(App.Common.cSamurai sam)
		{
			bool result = ExpTable.isSamuraiLevelMax(sam.Level,sam.Data.Rare,sam.SamuraiPartsLevel);
			foreach(App.Common.cSamuraiCommand cmd in sam.Command) {
				if(cmd == null){
					continue;
				}
				if(cmd.Action == App.Common.eCommandAction.None) {
					continue;
				}
				result &= cmd.isLevelMax;
			}
			return result;
		}

		/// <summary>
		/// Evolution counts as capped when the samurai data names no next form.
		/// </summary>
		public bool checkEvolveLimit(App.Common.cSamurai sam)
		{
			return (sam.Data.NextId == App.Common.eSamurai.None);
		}

		/**
		 * @brief 経験値計算
		 *
		 * 素材侍の情報を元に、養分侍に追加される経験値を計算
		 *
		 * @pram mySamurai	養分侍
		 * @pram feedSamurai	素材侍
		 * @pram add_exp	侍経験値増分
		 * @pram add_command_exp	スキル経験値増分
		 * @pram add_additiveparam　付加ボーナス
		 */
		private void calcSamuraiAddExp(App.Common.cSamurai mySamurai, App.Common.cSamurai[] feedSamurais, ref int add_exp, ref int[] add_command_exp, App.Common.cSamuraiAdditiveParam add_additiveparam)
		{
			// Works feed by feed: add_exp sums GetExp, add_additiveparam receives each feed
			// through feedSamurai, and add_command_exp collects per-slot skill exp. Both ref
			// outputs are zeroed first, so earlier contents never carry over, and an empty feed
			// array leaves them at zero.
			App.Common.cSamuraiData mySamuraiData = mySamurai.Data;

			add_exp = 0;
			for(int i = 0; i < add_command_exp.Length; ++i){
				add_command_exp[i] = 0;
			}

			for(int j = 0; j < feedSamurais.Length; ++j){
				App.Common.cSamurai feedSamurai = feedSamurais[j];
				App.Common.cSamuraiData feedSamuraiData = feedSamurai.Data;

				// 付加ボーナスの設定
				add_additiveparam.feedSamurai(feedSamurai);

				// 養分侍経験値
				add_exp += GetExp(mySamurai, feedSamurai);

				// スキル経験値
				// 特殊スキルを除外
				for(int i=(int)App.Common.cSamurai.eSamuraiCommand.NormalAttack; i<App.Common.cSamurai.SAMURAI_COMMAND_MAX; ++i){
					// A skill slot earns exp only when the receiver's data defines an action
					// there, the samurai currently has that action, and the slot is not Wish2.
					App.Common.cCommandActionData commandActionData = m_manager.getCommandActionData(mySamuraiData.getCommandAction(i));
					if(commandActionData.ID == App.Common.eCommandAction.None){
						continue;
					}
					if(mySamurai.getCommandAction(i, false) == App.Common.eCommandAction.None)
					{
						continue;
					}
					if(i == (int)App.Common.cSamurai.eSamuraiCommand.Wish2){
						// 特殊スキルは除外
						continue;
					}

					// Zero growth in the data counts as 1, so SS_CommandGrowth is never 0 in the
					// formula.
					int growth = (commandActionData.Growth == 0) ? 1 : commandActionData.Growth;

					int count = App.Common.cSamurai.SAMURAI_COMMAND_MAX;
					if(feedSamurai.Data.FeedType != App.Common.eFeedType.None){
						// 片方でも養分用の侍か？
						count = (int)App.Common.cSamurai.eSamuraiCommand.Wish + 1;
					}

					// Ordinary samurai go through the skill-exp formula. CommandLevelupType1 to 5
					// add a fixed bonus that depends on whether the receiver and feed share an
					// element. The grouped material types look up exp by this skill's
					// CommandUpMaterial and the feed type.
					switch(feedSamuraiData.FeedType){
					case App.Common.eFeedType.None:{
						// スキルＩＤの一致の判定
						bool bIdMatch = false;
						// 属性の一致の判定
						bool bElementMatch = false;
						// 攻撃種別の一致の判定
						bool bAttackTypeMatch = false;
						// The three match flags are ORed over every eligible feed skill, so a
						// single match anywhere earns the bonus. For example, if just one of the
						// feed's skills shares this skill's element (other than None), the element
						// flag is set. totalCommandExp sums the exp of all those feed skills.
						float totalCommandExp = 0;

						// スキルとスキルを判定////////////
						// スキルのＩＤ、属性、攻撃種別の一致の判定
						for(int k=(int)App.Common.cSamurai.eSamuraiCommand.NormalAttack; k<count; ++k){
							App.Common.cCommandActionData feedCommandActionData = m_manager.getCommandActionData(feedSamurai.Data.getCommandAction(k));
							if(feedCommandActionData.ID == App.Common.eCommandAction.None){
								continue;
							}
							if(feedSamurai.getCommandAction(k, false) == App.Common.eCommandAction.None)
							{
								continue;
							}
							if(k == (int)App.Common.cSamurai.eSamuraiCommand.Wish2){
								// 特殊スキルは除外
								continue;
							}
							bElementMatch |= commandActionData.Element == feedCommandActionData.Element && commandActionData.Element != App.Common.eElement.None;
							bAttackTypeMatch |= commandActionData.AttackType == feedCommandActionData.AttackType;
							bIdMatch |= commandActionData.ID == feedCommandActionData.ID;
							totalCommandExp += feedSamurai.Command[k].Exp;
						}
						// スキル経験値の計算
						string expression = ConstData.CommandExpExpression;
						// Each token in the template is replaced with text. The float bonuses are
						// printed in invariant culture, so the decimal separator is always a dot.
						expression = expression.Replace("ST_CommandExp", totalCommandExp.ToString());
						expression = expression.Replace("SC_IDBonus", ConstData.getCommandIDBonus(bIdMatch).ToString(System.Globalization.CultureInfo.InvariantCulture));
						expression = expression.Replace("SC_CommandElementBonus", ConstData.getCommandElementBonus(bElementMatch).ToString(System.Globalization.CultureInfo.InvariantCulture));
						expression = expression.Replace("SC_CommandAttackTypeBonus", ConstData.getCommandTypeBonus(bAttackTypeMatch).ToString(System.Globalization.CultureInfo.InvariantCulture));
						// Indexed by the feed's rarity, so the table needs an entry for every
						// rarity value a feed can have.
						expression = expression.Replace("ST_RarityBonus", ConstData.CommandExpRarityBonus[(int)feedSamurai.Rare].ToString());
						expression = expression.Replace("SS_CommandGrowth", growth.ToString());
						// Added rather than assigned, so the same slot collects exp from every
						// feed in the array.
						add_command_exp[i] += cMath.EvaluateInteger(expression);

						// スキルと専用スキル養分を判定////////////
					}break;
					case App.Common.eFeedType.CommandLevelupType1:{
						add_command_exp[i] += ConstData.getCommandLevelupFeedBonusType1(mySamuraiData.Element == feedSamuraiData.Element);
					}break;
					case App.Common.eFeedType.CommandLevelupType2:{
						add_command_exp[i] += ConstData.getCommandLevelupFeedBonusType2(mySamuraiData.Element == feedSamuraiData.Element);
					}break;
					case App.Common.eFeedType.CommandLevelupType3:{
						add_command_exp[i] += ConstData.getCommandLevelupFeedBonusType3(mySamuraiData.Element == feedSamuraiData.Element);
					}break;
					case App.Common.eFeedType.CommandLevelupType4:{
						add_command_exp[i] += ConstData.getCommandLevelupFeedBonusType4(mySamuraiData.Element == feedSamuraiData.Element);
					}break;
					case App.Common.eFeedType.CommandLevelupType5:{
						add_command_exp[i] += ConstData.getCommandLevelupFeedBonusType5(mySamuraiData.Element == feedSamuraiData.Element);
					}break;
					case App.Common.eFeedType.SpecialCommandLevelupType1:
					case App.Common.eFeedType.SpecialCommandLevelupType2:
					case App.Common.eFeedType.SpecialCommandLevelupType3:
					case App.Common.eFeedType.PhysicalCommandLevelupType1:
					case App.Common.eFeedType.PhysicalCommandLevelupType2:
					case App.Common.eFeedType.PhysicalCommandLevelupType3:
					case App.Common.eFeedType.MagicalCommandLevelupType1:
					case App.Common.eFeedType.MagicalCommandLevelupType2:
					case App.Common.eFeedType.MagicalCommandLevelupType3:
					case App.Common.eFeedType.CureCommandLevelupType1:
					case App.Common.eFeedType.CureCommandLevelupType2:
					case App.Common.eFeedType.CureCommandLevelupType3:
					case App.Common.eFeedType.SupportCommandLevelupType1:
					case App.Common.eFeedType.SupportCommandLevelupType2:
					case App.Common.eFeedType.SupportCommandLevelupType3:{
						add_command_exp[i] += ConstData.getCommandUpMaterialExp(commandActionData.CommandUpMaterial, feedSamuraiData.FeedType);
					}break;
					// This continue moves on to the next skill slot, so a feed type not listed
					// above leaves the slot's exp unchanged.
					default:{
					}continue;
					}
				}
			}
		}

		/**
		 * @brief 合成費用計算
		 *
		 * @param mySamurai	養分侍
		 * @param feedData	素材侍
		 */
		public int getSamuraiLevelupCost(App.Common.cSamurai mySamurai,  App.Common.cSamurai[] feedData, bool campaign)
		{
			// Adds a cost for each feed, then optionally applies a campaign discount. An empty
			// feed array costs 0.
			int cost = 0;
			App.Common.cSamuraiData mySamuraiData = mySamurai.Data;

			foreach(App.Common.cSamurai feedSamurai in feedData){
				// Ordinary feeds use CostExpression1 (base cost by rarity, feed exp, element and
				// weapon match bonuses). Skill-material feeds cost a fixed amount per type. Any
				// other feed type uses CostExpression2 with only the base cost and the element
				// bonus.
				switch(feedSamurai.Data.FeedType)
				{
				case App.Common.eFeedType.None:{
					int compositeCost = ConstData.getCompositeCost(feedSamurai.Rare,feedSamurai.Data.FeedType);
					float elementBonus = ConstData.getElementBonus(mySamuraiData.Element == feedSamurai.Element);
					float weaponBonus = ConstData.getWeaponBonus(mySamuraiData.WeaponType == feedSamurai.WeaponType);
					string expression = ConstData.CostExpression1;
					expression = expression.Replace("ST_BaseCost",compositeCost.ToString());
					expression = expression.Replace("ST_Exp",feedSamurai.Exp.ToString());
					expression = expression.Replace("SC_ElementBonus", elementBonus.ToString(System.Globalization.CultureInfo.InvariantCulture));
					expression = expression.Replace("SC_WeaponBonus", weaponBonus.ToString(System.Globalization.CultureInfo.InvariantCulture));
					cost += cMath.EvaluateInteger(expression);
					break;
				}
				case App.Common.eFeedType.SpecialCommandLevelupType1:
				case App.Common.eFeedType.SpecialCommandLevelupType2:
				case App.Common.eFeedType.SpecialCommandLevelupType3:
				case App.Common.eFeedType.PhysicalCommandLevelupType1:
				case App.Common.eFeedType.PhysicalCommandLevelupType2:
				case App.Common.eFeedType.PhysicalCommandLevelupType3:
				case App.Common.eFeedType.MagicalCommandLevelupType1:
				case App.Common.eFeedType.MagicalCommandLevelupType2:
				case App.Common.eFeedType.MagicalCommandLevelupType3:
				case App.Common.eFeedType.CureCommandLevelupType1:
				case App.Common.eFeedType.CureCommandLevelupType2:
				case App.Common.eFeedType.CureCommandLevelupType3:
				case App.Common.eFeedType.SupportCommandLevelupType1:
				case App.Common.eFeedType.SupportCommandLevelupType2:
				case App.Common.eFeedType.SupportCommandLevelupType3:{
					cost += ConstData.getCommandUpMaterialCost(feedSamurai.Data.FeedType);
					break;
				}
				default:
				{
					int compositeCost = ConstData.getCompositeCost(feedSamurai.Rare,feedSamurai.Data.FeedType);
					float elementBonus = ConstData.getElementBonus(mySamuraiData.Element == feedSamurai.Element);
					string expression = ConstData.CostExpression2;
					expression = expression.Replace("ST_BaseCost",compositeCost.ToString());
					expression = expression.Replace("SC_ElementBonus", elementBonus.ToString(System.Globalization.CultureInfo.InvariantCulture));
					cost += cMath.EvaluateInteger(expression);
					break;
				}
				}
			}

			if(campaign == true){ //期間限定キャンペーンが有効ならば
				// The discount applies only while campaign No012 is open. Integer maths truncates:
				// cost 999 with param 10 takes off 999*10/100 = 99, leaving 900.
				Samurai.App.Common.cCampaignData campaign_data = cGameManager.GetInstance().ParamManager.ManagementData.getOpenCampaignData(Samurai.App.Common.eCampaignType.No012);
				if(campaign_data != null){
					cost -= ( cost * campaign_data.getParam(0)/100 );// campaign_data.Param[0] % OFF
				}
			}

			return cost;
		}


		/**
		 * @brief 合成費用計算
		 * @param sam	レアリティ上げる侍
		 */
		public int getRareUpCost(App.Common.cSamurai sam)
		{
			// BaseRarityParam comes from the samurai's own rarity. Each placeholder named by
			// GetMaterialParam(i) receives that material's rarity cost, or 1 for an empty slot.
			// The completed string is logged and then evaluated.
			int cost = 0;
			string expression = ConstDataRarity.RarityUpCostEval;

			// あげるキャラの合成費用計算
			cost = ConstData.getRarityUpCost(sam.Rare);
			expression = expression.Replace("BaseRarityParam", cost.ToString());

			// 素材キャラの合成費用を入れる。素材に何も入っていない場合は１を入れる。
			for(int i = 0; i < App.Common.cSamuraiData.RarityUpFeedMax; ++i)
			{
				App.Common.eSamurai feedId = sam.Data.RarityUpFeedId[i];
				if(feedId != App.Common.eSamurai.None)
					cost = ConstData.getRarityUpCost(m_manager.getSamuraiData(feedId).Rare);
				else
					cost = 1;		// 素材が省略された場合は１とする。
				expression = expression.Replace(ConstDataRarity.GetMaterialParam(i), cost.ToString());
			}

			Debug.Log(expression);

			cost = cMath.EvaluateInteger(expression);
			return cost;
		}

		/**
		 * @brief レアリティアップ
		 * @param	sam	は強化素材とする、レアリティを上げる侍。,mat	は侍素材（最大 5 ）、 合成費用の格納に使用する。
		 */
		public IEnumerator synthEvolution(App.Common.cSamurai sam, uint[] mat, int cost)
		{
			// Runs the rarity-up request and waits for it. Callers read the resulting samurai
			// afterwards with getSynthSamurai.
			Network.cGameServer server = m_manager.GameServer;
			yield return cGameManager.StartCoroutine(server.compositeSamuraiRarity(sam, mat));
			yield return null;
		}

		public App.Common.cSamurai getSynthSamurai()
		{
			Network.cGameServer server = m_manager.GameServer;
			// Returns null on any response other than OK, so callers must check the result before
			// using it.
			if(server.ResponseCode == Network.cGameServer.eResCode.OK){ //おまじない
				return server.getLastSamuraiComposited();
			}else{
				return null;
			}
		}



		/**
		 * @brief 侍レベルアップ計算
		 *
		 * @param	beforeData	計算前侍データ
		 * @param	afterData	計算後侍データ
		 * @param	feedData	素材用の侍。
		 */
		public void calcSamuraiLevelup(App.Common.cSamurai mySamurai,  App.Common.cSamurai[] feedData, out App.Common.cSamurai beforeData, out App.Common.cSamurai afterData, out bool isMax)
		{
			short i;
			App.Common.cSamuraiData samuraiData = mySamurai.Data;
			// beforeData, workSam and afterData are separate cSamurai objects built from
			// mySamurai. Gains are computed from workSam and applied to afterData, and mySamurai
			// itself is only read.
			beforeData = new App.Common.cSamurai(mySamurai, false, false);

			// サーバの絡もう。一旦クライアントで計算
			App.Common.cSamurai workSam = new App.Common.cSamurai(mySamurai, false, false);

			afterData = new App.Common.cSamurai(mySamurai, false, false);

			int add_exp = 0;
			int[] add_command_exp = new int[App.Common.cSamurai.SAMURAI_COMMAND_MAX];
			App.Common.cSamuraiAdditiveParam add_additiveparam = new App.Common.cSamuraiAdditiveParam(workSam.Data);

			// 素材毎に追加された経験値を計算
			calcSamuraiAddExp(workSam, feedData, ref add_exp, ref add_command_exp, add_additiveparam);

			// 総経験値の計算
			afterData.Exp = afterData.Exp + add_exp;

			// 獲得経験値による、各スキルの経験値を元にレベル再計算
			for(i=(short)App.Common.cSamurai.eSamuraiCommand.NormalAttack; i<(short)App.Common.cSamurai.SAMURAI_COMMAND_MAX; ++i){
				// Wish2 is skipped here as in calcSamuraiAddExp, so its exp and level stay
				// unchanged.
				if(i == (short)App.Common.cSamurai.eSamuraiCommand.Wish2){
					continue;
				}
				App.Common.cSamuraiCommand cmd = afterData.Command[i];
				// 経験値加算
				cmd.Exp = cmd.Exp + add_command_exp[i];
				// レベル再計算
				cmd.Level = ExpTable.getCommandLevelFromExp(cmd.Exp);
			}

			// 侍生命力追加計算
			afterData.Additive.add(add_additiveparam);

			// 侍経験値を元に、レベル再計算
			afterData.Level =
					this.ExpTable.getSamuraiLevelFromExp(afterData.Exp, samuraiData.Rare, afterData.SamuraiPartsLevel);

			// 侍レベルがマックスの場合、侍の経験値を調整する。
			if(this.ExpTable.isSamuraiLevelMax(afterData.Level, samuraiData.Rare, afterData.SamuraiPartsLevel)){
				// At the level cap, exp is set to the value ExpTable returns for that level, and
				// any surplus gain is dropped.
				afterData.Exp = this.ExpTable.getSamuraiExpFromLevel(afterData.Level, samuraiData.Rare, afterData.SamuraiPartsLevel);
			}

			afterData.initializeHP();

			// 増分が０の場合は無い場合とする。
			isMax = (add_exp > 0 && add_exp != afterData.Exp - beforeData.Exp);
		}

		/**
		 * @brief かけらから侍ランクアップ計算
		 *
		 * @param mySamurai	対象とする侍。
		 * @param add_frag	追加欠片数。
		 * @param beforeData	計算前侍データ
		 * @param afterData	計算後侍データ
		 */
		public void calcSamuraiRankUp(
				App.Common.cSamurai mySamurai, int add_frag,out App.Common.cSamurai beforeData, out App.Common.cSamurai afterData)
		{
			// サーバの絡もう。一旦クライアントで計算
			beforeData = new App.Common.cSamurai(mySamurai, false, false);
			// afterData is this work object itself rather than another copy.
			App.Common.cSamurai workSam = new App.Common.cSamurai(mySamurai, false, false);
			int oldparts_level = workSam.SamuraiPartsLevel;

			workSam.SamuraiPartsCount += add_frag;
			// The parts level is recomputed from the new total count and the rarity, and luck
			// rises by the level difference. Example: parts level 2 to 4 gives +2 luck; adding
			// fragments without a level change leaves luck alone.
			workSam.SamuraiPartsLevel = ExpTable.getSamuraiPartsLevelFromCount(workSam.SamuraiPartsCount, workSam.Rare);
			int nextparts_level = workSam.SamuraiPartsLevel;

			int diff_parts_level = nextparts_level - oldparts_level;
			// 運加算
			workSam.SamuraiLuck += diff_parts_level;
			afterData = workSam;
		}

		public bool checkPlayerLevel(App.Common.cPlayer player, int exp)
		{
			// Changes the player directly. It adds exp, clamps it to PlayerExpMax, and raises the
			// level by at most one per call, even if the exp covers several levels. At
			// PlayerLevelMax nothing changes and the exp is not added. Returns true only when the
			// level rose.
			bool result = false;
			cExpTable expTable = this.ExpTable;
			// プレイヤーレベルを超えるかを判定

			if(player.Level < expTable.PlayerLevelMax){
				exp = exp + player.Exp;
				if(exp > expTable.PlayerExpMax){
					exp = expTable.PlayerExpMax;
				}
				player.Exp = exp;
				// アップするか判定
				if(exp >= expTable.getPlayerExpCurrentMax(player.Level)){
					// レベルアップ！
					player.Level = player.Level + 1;
					result = true;
				}
			}

			return result;
		}

		public bool checkWeaponLevel(App.Common.cWeapon weapon, int exp)
		{
			// Same rules as checkPlayerLevel, applied to the weapon with the weapon caps: exp is
			// clamped, the level rises by at most one per call, and nothing changes at
			// WeaponLevelMax.
			bool result = false;
			cExpTable expTable = this.ExpTable;
			// 武器レベルを超えるかを判定

			if(weapon.Level < expTable.WeaponLevelMax){
				exp = exp + weapon.Exp;
				if(exp > expTable.WeaponExpMax){
					exp = expTable.WeaponExpMax;
				}
				weapon.Exp = exp;
				// アップするか判定
				if(exp >= expTable.getWeaponExpCurrentMax(weapon.Level)){
					// レベルアップ！
					weapon.Level = weapon.Level + 1;
					result = true;
				}
			}

			return result;
		}

		public int calcWeaponLevelupCost(App.Common.cWeapon[] feedWeaponList)
		{
			// Cost is 100 plus the squared sum of feed levels divided by MaxMaterial, using
			// integer division. Levels 3 and 4 give 7*7/10 = 4, so 104; an empty list costs 100.
			int ret = 0;
			// レベルアップ費用計算だけ
			foreach(App.Common.cWeapon feedWeapon in feedWeaponList)
			{
				ret += feedWeapon.Level;
			}
			return 100 + (ret * ret / MaxMaterial);
		}

		public static bool CheckRankupEnable(App.Common.cSamurai sam)
		{
			// 所持素材管理製造中なら問答無用で false
			if(sam.HasMatrial) return false;

			cGameParamManager manager = cGameManager.GetInstance().ParamManager;
			App.Common.eSamuraiParts commonParts = sam.SamuraiParts;
			App.Common.eSamuraiParts elementParts = App.Common.eSamuraiParts.None, almightyParts = App.Common.eSamuraiParts.None;
			// 侍の属性と、万能の侍の欠片のＩＤを、属性欠片、万能欠片を検索して調べる
			for(int i=0; i<(int)App.Common.eSamuraiParts.Num; ++i){
				App.Common.cSamuraiPartsData partsData = manager.getSamuraiPartsData((App.Common.eSamuraiParts)i);
				if(partsData.Element == sam.Element){
					// 属性欠片
					elementParts = partsData.ID;
				}else if(partsData.Element == App.Common.eElement.Almighty){
					// 万能欠片
					almightyParts = partsData.ID;
				}

				if(elementParts != App.Common.eSamuraiParts.None &&
				   almightyParts != App.Common.eSamuraiParts.None){
					break;
				}
			}

			// Owned counts of the common, element and almighty fragments are summed; unowned or
			// None kinds add 0.
			int count = 0;
			App.Common.cItem itemcommon, itemelement, itemalmighty;
			itemcommon = itemelement = itemalmighty = null;
			if(commonParts != App.Common.eSamuraiParts.None){
				itemcommon = manager.Player.ItemList.find(commonParts);
				if(itemcommon != null){
					count += itemcommon.Count;
				}
			}
			if(elementParts != App.Common.eSamuraiParts.None){
				itemelement = manager.Player.ItemList.find(elementParts);
				if(itemelement != null){
					count += itemelement.Count;
				}
			}
			if(almightyParts != App.Common.eSamuraiParts.None){
				itemalmighty = manager.Player.ItemList.find(almightyParts);
				if(itemalmighty != null){
					count += itemalmighty.Count;
				}
			}
			int current_max = sam.SamuraiPartsCurrentMax;
			// canAdd is the number of fragments still missing. Example: max 50, current 40 gives
			// 10, and owning 6+3+2 = 11 returns true. A full gauge (canAdd 0 or less) always
			// returns false.
			int canAdd = current_max - sam.SamuraiPartsCurrentCount;
			return (canAdd > 0 && canAdd <= count);
		}

		public void StartFragAdd(App.Common.cSamurai sam)
		{
			// Ignored while a parts call is running, so an open request keeps its samurai and
			// stacks.
			if(FragAddBusy){
				return;
			}
			m_FragItem = m_ElementFragItem = m_AlmightyFragItem = null;
			m_FragSam = sam;

			m_FragAddConfirmYes = false;

			cGameParamManager manager = cGameManager.GetInstance().ParamManager;
			App.Common.eSamuraiParts commonParts = m_FragSam.SamuraiParts;
			App.Common.eSamuraiParts elementParts = App.Common.eSamuraiParts.None, almightyParts = App.Common.eSamuraiParts.None;
			// 侍の属性と、万能の侍の欠片のＩＤを、属性欠片、万能欠片を検索して調べる
			for(int i=0; i<(int)App.Common.eSamuraiParts.Num; ++i){
				App.Common.cSamuraiPartsData partsData = manager.getSamuraiPartsData((App.Common.eSamuraiParts)i);
				if(partsData.Element == m_FragSam.Element){
					// 属性欠片
					elementParts = partsData.ID;
				}else if(partsData.Element == App.Common.eElement.Almighty){
					// 万能欠片
					almightyParts = partsData.ID;
				}

				if(elementParts != App.Common.eSamuraiParts.None &&
				   almightyParts != App.Common.eSamuraiParts.None){
					break;
				}
			}

			// Unowned fragments are replaced with zero-count items, so the Count sums in CanRankup
			// and ProcFragAdd never read a null.
			m_FragItem = m_player.ItemList.find(commonParts);
			if(m_FragItem == null){
				m_FragItem = new Common.cItem(Common.eItemCategory.Parts, (uint)commonParts, 0);
			}

			m_ElementFragItem = m_player.ItemList.find(elementParts);
			if(m_ElementFragItem == null){
				m_ElementFragItem = new Common.cItem(Common.eItemCategory.Parts, (uint)elementParts, 0);
			}

			m_AlmightyFragItem = m_player.ItemList.find(almightyParts);
			if(m_AlmightyFragItem == null){
				m_AlmightyFragItem = new Common.cItem(Common.eItemCategory.Parts, (uint)almightyParts, 0);
			}

			m_ReserveUseFragCount = 0;
			m_FragMax = m_FragSam.SamuraiPartsCurrentMax;
			// m_FragRemain is fixed here; FragRemain and CanRankup read this snapshot, not the
			// live samurai.
			m_FragRemain = m_FragMax - m_FragSam.SamuraiPartsCurrentCount;
		}

		/// <summary>かけら数</summary>
		public int FragCount { get { return m_FragSam!=null ? m_ReserveUseFragCount + m_FragSam.SamuraiPartsCurrentCount : 0; } }

		/// <summary>パーツ</summary>
		public App.Common.cItem FragItem { get { return m_FragSam!=null ? m_FragItem : null; } }

		/// <summary>属性欠片</summary>
		public App.Common.cItem ElementFragItem { get { return m_FragSam!=null ? m_ElementFragItem : null; } }

		/// <summary>万能欠片</summary>
		public App.Common.cItem AlmightyFragItem { get { return m_FragSam!=null ? m_AlmightyFragItem : null; } }

		/// <summary>欠片追加確認「合成」「上げる」</summary>
		public bool FragAddConfirmYes { get { return m_FragAddConfirmYes; } set { m_FragAddConfirmYes=value; } }

		public float FragRatio
		{
			get
			{
				// Fraction of the gauge filled including reserved fragments: 0 with no session and
				// 1 when the maximum is 0. Example: max 20, current 12, reserved 3 gives 15/20 =
				// 0.75.
				if(m_FragSam==null){
					return 0;
				}
				if(m_FragMax==0){
					return 1;
				}
				return (float)FragCount / (float)m_FragMax;
			}
		}

		public int FragRemain
		{
			get
			{
				if(m_FragSam==null){
					return 0;
				}
				// Missing fragments minus the reservation, never below 0. Example: 8 missing with
				// 3 reserved gives 5.
				int result = m_FragRemain - m_ReserveUseFragCount;
				return result>0 ? result : 0;
			}
		}

		public bool CanRankup
		{
			get
			{
				// Returns false before any session has set the stacks. Otherwise, owned fragments
				// of all three kinds must cover every missing fragment (ignoring the reservation),
				// and at least one must be missing.
				if(m_FragItem==null){
					return false;
				}
				return m_FragItem.Count + m_ElementFragItem.Count + m_AlmightyFragItem.Count >= m_FragRemain && m_FragRemain>0;
			}
		}

		public IEnumerator Rankup()
		{
			// Reserves every missing fragment and runs EndFragAdd without continuing, so the
			// session closes afterwards. Does nothing when CanRankup is false.
			if(CanRankup==false){
				yield break;
			}
			m_ReserveUseFragCount = m_FragRemain;
			yield return cGameManager.StartCoroutine(EndFragAdd());
		}

		public IEnumerator EndFragAdd(bool bContinue=false)
		{
			// The state is cleared before processing, so observers see None until ProcFragAdd
			// finishes. With bContinue, StartFragAdd reopens the same samurai and rereads stacks
			// and m_FragRemain; otherwise the session fields are cleared.
			m_FragState = eFragState.None;
			yield return cGameManager.StartCoroutine(ProcFragAdd());
			if(bContinue==false){
				m_FragSam = null;
				m_FragItem = null;
				m_ElementFragItem = null;
			}
			else{
				StartFragAdd(m_FragSam);
			}
			m_ReserveUseFragCount = 0;
		}

		private IEnumerator ProcFragAdd()
		{
			// Waits for any running call, so only one parts request is in flight.
			while(FragAddBusy){
				yield return null;
			}
			if(m_ReserveUseFragCount==0){
				yield break;
			}
			// Because the total must cover the reservation, the almighty remainder below never
			// exceeds the almighty stack.
			if(m_FragItem.Count + m_ElementFragItem.Count + m_AlmightyFragItem.Count < m_ReserveUseFragCount){
				yield break;
			}

			m_FragAddBusy = true;
			Network.cGameServer server = m_manager.GameServer;
			m_FragSamOld = new App.Common.cSamurai(m_FragSam, false, false);
			m_FragState = eFragState.None;

			// 消費する素材欠片数（順に消費する）
			int usecount_fragitem = 0;
			int usecount_elefragitem = 0;
			int usecount_almfragitem = 0;

			// パーツ：最大でパーツの所持数分
			usecount_fragitem = (m_FragItem.Count >= m_ReserveUseFragCount) ? m_ReserveUseFragCount : m_FragItem.Count;
			// 残りは属性
			int remain = m_ReserveUseFragCount - usecount_fragitem;
			if(0 < remain){
				// 属性：最大でパーツの所持数分
				usecount_elefragitem = (m_ElementFragItem.Count >= remain) ? remain : m_ElementFragItem.Count;
				remain -= usecount_elefragitem;
				usecount_almfragitem = (0 >= remain) ? 0 : remain;
			}

			yield return cGameManager.StartCoroutine(server.compositeSamuraiParts(m_FragSam, m_FragItem, usecount_fragitem, m_ElementFragItem, usecount_elefragitem, m_AlmightyFragItem, usecount_almfragitem));

			m_FragState = eFragState.FragAdd;
			// ランクアップした？
			if(m_FragSamOld.SamuraiPartsLevel != m_FragSam.SamuraiPartsLevel){
				m_FragState = eFragState.RankUp;
			}
			m_ReserveUseFragCount = 0;
			m_FragAddBusy = false;
		}

		/**
		 * @brief easyanimation 制御用
		 * 
		 * @retval	true	アニメ中
		 * @retval	false	待機中
		 */
		public bool FragAddBusy { get { return m_FragAddBusy; } }

		/**
		 * @brief easyanimation 完了後状態
		 */
		public eFragState FragState { get { return m_FragState; } }

		/// <summary>
		/// Pairs the synthesis cost with the material list for one slot that canEquipAll must
		/// synthesize.
		/// </summary>
		private class cMaterialsInfo
		{
			public cMaterialsInfo(int money, Common.cCompositeMaterials materials)
			{
				this.money = money;
				this.materials = materials;
			}

			public int money { get; private set; }
			public Common.cCompositeMaterials materials { get; private set; }
		}

		/**
		 * @brief装備素材情報
		 */
		public static Common.cCompositeMaterials getEquipMaterials(Common.eEquipItem id)
		{
			// Reads the material list from the item's equip data through the global parameter
			// manager.
			cGameParamManager manager = cGameManager.GetInstance().ParamManager; 
			App.Common.cEquipItemData data = manager.getEquipItemData(id);
			return data.Materials;
		}

		/**
		 * @brief 装備素材情報
		 */
		public static int getEquipMaterialsNum(Common.eEquipItem id)
		{
			// Counts the non-None entries among the MAXNUM material slots; 0 when the item lists
			// no materials.
			int filledCount =0;

			Common.cCompositeMaterials data = getEquipMaterials(id);
			for(int i=0; i<Common.cCompositeMaterials.MAXNUM; i++){
				if(data.getItem(i) != Common.eMaterialItem.None){
					filledCount++;
				}
			}
			return filledCount;
		}

		/**
		 * @brief YUME覚醒の可能性があるか否か
		 */
		public static bool canMaterialCompose(Common.eEquipItem id)
		{
			cGameParamManager manager = cGameManager.GetInstance().ParamManager; 
			App.Common.cEquipItemData data = manager.getEquipItemData(id);
			// Returns false when any material slot lists No081, otherwise true.
			bool ret = true;
			for(int i=0; i<App.Common.cCompositeMaterials.MAXNUM; i++){
				if(data.Materials.getItem(i) == Common.eMaterialItem.No081){
					ret = false;
					break;
				}
			}
			return ret;
		}

		/**
		 * @brief 装備品合成
		 */
		public IEnumerator makeEquipItem(Common.eEquipItem id)
		{
			m_EquipResult = false;
			// 費用
			int cost = calcEquipSynthCost(id);

			cGameParamManager manager = cGameManager.GetInstance().ParamManager;

			// Money and the materials' check() are client prechecks; the server call runs only
			// when both pass.
			if(manager.Player.Money < cost){
				yield break;
			}

			Common.cEquipItemData data = manager.getEquipItemData(id);

			if( data.Materials.check() == false){
				yield break;
			}

			Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine(server.createEquipItem(id));
			if(server.ResponseCode == Network.cGameServer.eResCode.OK){ //おまじない
				m_EquipResult = true;
			}
		}

		/**
		 * @brief 装備品合成費用
		 */
		public static int calcEquipSynthCost(Common.eEquipItem id)
		{
			cGameParamManager manager = cGameManager.GetInstance().ParamManager;
			App.Common.cEquipItemData data = manager.getEquipItemData(id);

			// EI_cost is replaced with the item's price, and the formula is then evaluated.
			string expression = manager.ConstantsEquipItemData.CreateCostExpression;
			expression = expression.Replace("EI_cost", data.Price.ToString());

			return cMath.EvaluateInteger(expression);
		}

		/**
		 * @brief 装備合成費用
		 */
		public int calcEquipCost(App.Common.cSamurai sam)
		{
			int cost = 0;
			// The cost depends only on how many equip compositions the samurai has done.
			cost = ConstData.getEquipCompCost(sam.EquipCompCount);
			return cost;
		}

		/**
		 * @brief クノイチ装備合成費用
		 */
		public int calcEquipCost(App.Common.cKunoichi kuno)
		{
			cGameParamManager manager = cGameManager.GetInstance().ParamManager;
			App.Common.cKunoichiGradeData data = manager.getKunoichiGradeData(kuno);
			return data.Zeney;
		}

		public bool EquipResult { get { return m_EquipResult; } }

		/**
		 * @brief 指定スロットにそうび出来るかの判定
		 */
		public static bool canEquip(App.Common.cSamurai sam, int slot, ref App.Common.cItem item)
		{
			// All of these must hold: the slot index is not negative, nothing is currently
			// equipped there (getEquipItem with true), the slot has an assigned item (getEquipItem
			// with false), and the player owns at least one. On success, item receives the owned
			// stack.
			if(slot < 0){
				return false;
			}
			App.Common.eEquipItem equipitem = sam.getEquipItem(slot, true);
			if(equipitem != App.Common.eEquipItem.None){
				return false;
			}

			equipitem = sam.getEquipItem(slot, false);
			if(equipitem == App.Common.eEquipItem.None){
				return false;
			}


			item = null;
			if(sam == null){
				return false;
			}
			cGameParamManager manager = cGameManager.GetInstance().ParamManager;

			item = manager.Player.ItemList.find(Common.eItemCategory.Equip, (uint)equipitem);
			if(item == null){
				return false;
			}
			if(item.Count == 0){
				return false;
			}
			return true;
		}

		public static bool canEquipAll(Func<int, App.Common.eEquipItem> getEquipItem, Func<int, bool> checkEquipItem, out int needMoney, out Common.cItem[] consumeItems)
		{
			// The callbacks map a slot to its assigned item and say whether the slot is already
			// filled; filled slots are skipped in both passes. needMoney and consumeItems keep 0
			// and an empty array unless the method returns true.
			cGameParamManager manager = cGameManager.GetInstance().ParamManager;

			int money = 0;
			needMoney = 0;

			List<Common.cItem> items = new List<Common.cItem>();
			consumeItems = new Common.cItem[0];

			var slotItems = Enumerable.Range(0, (int)App.Common.eEquipSlot.Max).Select((int slot) => getEquipItem(slot)).ToArray();
			Dictionary<Common.eEquipItem, int> equipItemCount = new Dictionary<Common.eEquipItem, int>();
			// First pass: records the owned count once for each distinct item that an unfilled
			// slot still needs.
			foreach(int slot in Enumerable.Range(0, slotItems.Length)){
				if(checkEquipItem(slot)){
					continue;
				}

				Common.eEquipItem equipItem = slotItems[slot];
				if(equipItemCount.ContainsKey(equipItem)){
					continue;
				}

				Common.cItem item = manager.Player.ItemList.find(equipItem);
				int count = (item != null) ? item.Count : 0;

				equipItemCount.Add(equipItem, count);
			}

			// Returns false when every slot is already filled.
			if(equipItemCount.Count == 0){
				// 全て装備済みなんだよね
				return false;
			}

			Dictionary<Common.eMaterialItem, int> materialCount = new Dictionary<Common.eMaterialItem, int>();
			Dictionary<int, cMaterialsInfo> materialsDictionary = new Dictionary<int, cMaterialsInfo>();
			foreach(int slot in Enumerable.Range(0, slotItems.Length)){
				if(checkEquipItem(slot)){
					continue;
				}

				Common.eEquipItem equipItem = slotItems[slot];
				// Second pass: each slot takes one from its item's owned count. Example: two slots
				// need the same item and one is owned; the first slot uses the owned one (remain
				// 0), and the second gets -1 and must be synthesized.
				int remain = --equipItemCount[equipItem];
				if(remain < 0){
					// 錬金が必要
					Common.cCompositeMaterials materials = getEquipMaterials(equipItem);
					cMaterialsInfo info = new cMaterialsInfo(calcEquipSynthCost(equipItem), materials);
					materialsDictionary.Add(slot, info);

					// Material stock is looked up once per distinct material, so every synthesized
					// slot draws from the same counts.
					foreach(int index in Enumerable.Range(0, Common.cCompositeMaterials.MAXNUM)){
						Common.eMaterialItem materialItem = materials.getItem(index);
						if(materialItem == Common.eMaterialItem.None || materialCount.ContainsKey(materialItem)){
							continue;
						}

						Common.cItem item = manager.Player.ItemList.find(materialItem);
						int count = (item != null) ? item.Count : 0;
						materialCount.Add(materialItem, count);
					}
				}
				else{
					// 在庫あり
					items.Add(manager.Player.ItemList.find(equipItem));
				}
			}

			// 全てはスロットの装備情報でわかる。
			// 必要錬金素材は順次シミュレートしてみる。
			Dictionary<Common.eMaterialItem, int> bacup = new Dictionary<Common.eMaterialItem, int>();
			foreach(KeyValuePair<int, cMaterialsInfo> pair in materialsDictionary){
				bool bCommit = true;

				// 必要な資源を洗い出す
				bacup.Clear();
				materialCount.ForEach(x => bacup.Add(x.Key, x.Value));

				// All SlotMax material entries are checked and consumed here.
				foreach(int slot in Enumerable.Range(0, Common.cCompositeMaterials.SlotMax)){
					Common.eMaterialItem materialItem = pair.Value.materials.getItem(slot);
					int requiredCount = pair.Value.materials.getCount(slot);
					if(materialItem == Common.eMaterialItem.None){
						continue;
					}
					// Later synthesized slots see what earlier ones already used. Any shortfall
					// returns false at once.
					materialCount[materialItem] -= requiredCount;
					if(materialCount[materialItem]<0){
						// 在庫不足（トランザクション失敗）
						return false;
					}
				}

				if(bCommit){
					// Synthesis cost is added to the money total, and a new Material item is added
					// to consumeItems for each non-None material entry.
					money += calcEquipSynthCost(slotItems[pair.Key]);
					foreach(int slot in Enumerable.Range(0, Common.cCompositeMaterials.SlotMax)){
						Common.eMaterialItem materialItem = pair.Value.materials.getItem(slot);
						if(materialItem == Common.eMaterialItem.None){
							continue;
						}
						Common.cItem item = new Common.cItem(Common.eItemCategory.Material, (uint)materialItem);
						items.Add(item);
					}
				}
				else{
					materialCount.Clear();
					bacup.ForEach(x => materialCount.Add(x.Key, x.Value));
				}
			}

			needMoney = money;
			consumeItems = items.ToArray();

			return true;
		}

		/**
		 * @brief 指定スロットは装備品が装備されているか。
		 * ０スロットはそうびできない。
		 */
		public static bool checkEquipped(App.Common.cSamurai sam, int slot)
		{
			// True only for a non-negative slot that currently holds an item.
			if(slot < 0){
				return false;
			}
			App.Common.eEquipItem item = sam.getEquipItem(slot, true);
			if(item != App.Common.eEquipItem.None){
				return true;
			}
			return false;
		}

		/**
		 * @brief 指定スロットで錬金できるかか判定
		 */
		public static bool canSynthEquip(App.Common.cSamurai sam, int slot)
		{
			if(slot < 0){
				return false;
			}
			// Needs a non-negative slot with an assigned item, enough money for its synthesis
			// cost, and materials whose check() passes.
			App.Common.eEquipItem item = sam.getEquipItem(slot, false);
			if(item == App.Common.eEquipItem.None){
				return false;
			}
			Common.cPlayer player = cGameManager.GetInstance().ParamManager.Player;
			int myMoney = player.Money;
			int costMoney = calcEquipSynthCost(item);
			Common.cCompositeMaterials materials = getEquipMaterials(item);

			if(myMoney < costMoney ||
			   materials.check() == false)
			{
				// 資源・お金
				return false;
			}
			return true;
		}


		/**
		 * @brief 指定スロットにそうび
		 */
		public IEnumerator setEquipItem(App.Common.cSamurai sam, int slot, App.Common.eEquipItem id)
		{
			m_EquipResult = false;
			// 装備可能であるか
			Common.cItem item = null;
			// canEquip supplies the owned stack that is sent to the server.
			if(!canEquip(sam, slot, ref item)){
				yield break;
			}
			if(item == null){
				yield break;
			}

			cGameParamManager manager = cGameManager.GetInstance().ParamManager;
			Network.cGameServer server = manager.GameServer;
			yield return cGameManager.StartCoroutine(server.setSamuraiEquipItem(sam, item, slot));
			if(server.ResponseCode == Network.cGameServer.eResCode.OK){ //おまじない
				m_EquipResult = true;
			}
		}

		public IEnumerator setEquipItemAll(App.Common.cSamurai sam, bool isCheck=true, int needMoney=0)
		{
			m_EquipResult = false;
			// チェック
			Common.cItem[] tempItems;
			// 装備格納侍の装備状況
			if(isCheck && !canEquipAll((int slot)=>sam.getEquipItem(slot, false), (int slot)=>sam.getEquipItem(slot, true)!=App.Common.eEquipItem.None, out needMoney, out tempItems)){
				yield break;
			}

			cGameParamManager manager = cGameManager.GetInstance().ParamManager;
			Network.cGameServer server = manager.GameServer;
			yield return cGameManager.StartCoroutine(server.setSamuraiEquipItemAll(sam, needMoney));
			if(server.ResponseCode == Network.cGameServer.eResCode.OK){ //おまじない
				m_EquipResult = true;
			}
		}

		public IEnumerator setEquipAllAndGradeUp(App.Common.cSamurai sam, bool isCheck=true, int needMoney=0)
		{
			m_EquipResult = false;
			// チェック
			Common.cItem[] tempItems;
			// 装備格納侍の装備状況
			if(isCheck && !canEquipAll((int slot)=>sam.getEquipItem(slot, false), (int slot)=>sam.getEquipItem(slot, true)!=App.Common.eEquipItem.None, out needMoney, out tempItems)){
				yield break;
			}

			cGameParamManager manager = cGameManager.GetInstance().ParamManager;
			Network.cGameServer server = manager.GameServer;
			yield return cGameManager.StartCoroutine(server.equipAllAndGradeUp(sam));

			if(server.ResponseCode == Network.cGameServer.eResCode.OK){ //おまじない
				m_EquipResult = true;
			}
		}

		/**
		 * @brief 装備品そのスロットの装備品で空きはあるか
		 */
		int getEquipSlot(App.Common.cSamurai sam, App.Common.eEquipItem id)
		{
			// Returns the first slot from Necklace on whose assigned item is id and which is still
			// empty, or -1 if there is none.
			for(int j=(int)App.Common.eEquipSlot.Necklace; j<(int)App.Common.eEquipSlot.Max; ++j)
			{
				App.Common.eEquipItem eqipitem = sam.getEquipItem(j, false);
				if(eqipitem == id){
					if(sam.getEquipItem(j, true) != App.Common.eEquipItem.None){
						continue;
					}
					return j;
				}
			}
			return -1;
		}

		//////////////////////////////////////////////////////////
		#region クノイチ
		/**
		 * @brief 指定スロットにそうび出来るかの判定
		 */
		public static bool canEquip(App.Common.cKunoichi kuno, int slot)
		{
			// Needs a non-negative slot, a kunoichi, no accessory already in the slot, and at
			// least one owned copy of the slot's item.
			if(slot < 0)
			{
				return false;
			}
			// 一応
			if(kuno == null)
			{
				return false;
			}
			if(kuno.IsEquipAccessory(slot)){
				return false;
			}

			App.Common.eEquipItem equipitem = kuno.getEquipItem(slot);
			App.Common.cItem item = null;
			cGameParamManager manager = cGameManager.GetInstance().ParamManager;

			item = manager.Player.ItemList.find(Common.eItemCategory.Equip, (uint)equipitem);
			if(item == null){
				return false;
			}
			if(item.Count == 0){
				return false;
			}
			return true;
		}

		public IEnumerator setEquipItemAll(App.Common.cKunoichi kuno, bool isCheck=true, int needMoney=0)
		{
			m_EquipResult = false;
			// チェック
			Common.cItem[] tempItems;
			// 装備格納侍の装備状況
			if(isCheck && !canEquipAll((int slot)=>kuno.getEquipItem(slot), (int slot)=>kuno.IsEquipAccessory(slot), out needMoney, out tempItems)){
				yield break;
			}

			cGameParamManager manager = cGameManager.GetInstance().ParamManager;
			Network.cGameServer server = manager.GameServer;
			yield return cGameManager.StartCoroutine(server.setKunoichiEquipItemAll(kuno, needMoney));
			if(server.ResponseCode == Network.cGameServer.eResCode.OK){ //おまじない
				m_EquipResult = true;
			}
		}

		/**
		 * @brief 装備品錬金費用を満たしているか判定
		 */
		public static bool canSynthEquip(App.Common.cKunoichi kuno, int slot)
		{
			if(slot < 0)
			{
				return false;
			}
			cGameParamManager manager = cGameManager.GetInstance().ParamManager;
			// Same money and material prechecks as the samurai overload, but taking the slot item
			// from the kunoichi.
			App.Common.eEquipItem item = kuno.getEquipItem(slot);
			if(item == App.Common.eEquipItem.None){
				return false;
			}
			int myMoney = manager.Player.Money;
			int costMoney = calcEquipSynthCost(item);
			App.Common.cCompositeMaterials materials = getEquipMaterials(item);
			
			if(myMoney < costMoney ||
				materials.check() == false )
			{
				return false;
			}
			return true;
		}
		#endregion
		//////////////////////////////////////////////////////////

		/**
		 *@brief 侍の錬装ランクが上げられるか判定
		 */
		public bool canGradeUp(App.Common.cSamurai sam)
		{
			// Grade-up needs isEquipComp set and EquipCompCount below EquipCompCountMax.
			return (sam.EquipCompCount >= sam.EquipCompCountMax || sam.isEquipComp==false) ? false : true;
		}

		public IEnumerator gradeUp(App.Common.cSamurai sam)
		{
			m_EquipResult = false;
			if(canGradeUp(sam) == false){
				yield break;
			}
			Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine(server.gradeupSamurai(sam));
			if(server.ResponseCode == Network.cGameServer.eResCode.OK){ //おまじない
				m_EquipResult = true;
			}
		}

		/**
		 * @brief 大成功フラグ
		 */
		public bool IsGreatSuccess {get;private set;}

		/**
		 * @brief 大成功アイテム獲得
		 */
		public App.Common.cItem PowerUpGetParts { get; private set;}

		public IEnumerator synthPowerUp(App.Common.cSamurai sam, uint[] mat0, uint exp)
		{
			m_PowerUpResult = false;
			// Zero ids are removed before sending. The callback sets IsGreatSuccess and
			// PowerUpGetParts from the server result.
			uint[] mat = mat0.Where(x=>x!=0).ToArray();
			PowerUpGetParts = null;
			IsGreatSuccess = false;
			Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return server.compositeSamurai(sam, mat, exp, (bool success, App.Common.cItem item)=>{IsGreatSuccess=success; PowerUpGetParts=item;});
			if(server.ResponseCode == Network.cGameServer.eResCode.OK){ //おまじない
				m_PowerUpResult = true;
			}
		}

		public bool PowerUpResult { get { return m_PowerUpResult; } }

		/**
		 * @brief 強化素材計算　経験値
		 */
		public int GetExp(App.Common.cSamurai samurai, App.Common.cSamurai feedSamurai)
		{
			// Fixed material exp from the feed's data wins when it is positive. Otherwise an
			// ordinary feed uses ExpExpression with base exp, feed exp and match bonuses, and any
			// other feed type gives 0.
			int exp = feedSamurai.Data.GetMaterialExp(samurai.Element == feedSamurai.Element);
			if(exp > 0){
				return exp;
			}
			else{
				if(feedSamurai.Data.FeedType == App.Common.eFeedType.None) {
					// このクラスの計算式によって素材経験値計算
					// 素材の経験値計算
					int feedExp = feedSamurai.Exp;
					float elementBonus = ConstData.getElementBonus(samurai.Element == feedSamurai.Element);
					float weaponBonus = ConstData.getWeaponBonus(samurai.WeaponType == feedSamurai.WeaponType);
					string expression = ConstData.ExpExpression;
					expression = expression.Replace("ST_BaseExp", feedSamurai.Data.BaseExp.ToString());
					expression = expression.Replace("ST_Exp", feedExp.ToString());
					expression = expression.Replace("SC_ElementBonus", elementBonus.ToString(System.Globalization.CultureInfo.InvariantCulture));
					expression = expression.Replace("SC_WeaponBonus", weaponBonus.ToString(System.Globalization.CultureInfo.InvariantCulture));
					return cMath.EvaluateInteger(expression);
				}
				else{
					// 獲得経験値は必ず０である
					return 0;
				}
			}
		}
	}
}
