/*
 * Converts one quest result into two parallel forms. Item merges countable rewards that share a
 * category and ID into one entry, while ItemParam keeps every reward entry as received. Convert
 * feeds the six reward sources through AddRewards in a fixed order, so Item lists rewards in order
 * of first appearance.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home
{
	/// <summary>
	/// スキップ券紐付き報酬保持.
	/// </summary>
	public class cSkipTicketResultParamRecord
	{
		// 報酬.
		public cItem[] Item;
		/// <summary>
		/// Unmerged counterpart of Item; it can be longer than Item.
		/// </summary>
		public cItemParam[] ItemParam;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cSkipTicketResultParamRecord()
		{
		}

		/// <summary>
		/// ガチャ演出処理するかチェック.
		/// </summary>
		/// <param name="item">Item.</param>
		private bool Check(cItem item)
		{
			// 武将
			if (item.Category == eItemCategory.Samurai) {
			}
			// 武器
			else if (item.Category == eItemCategory.Weapon) {
			}
			// Both category branches are empty, so every item gives false.
			return false;
		}

		/// <summary>
		/// 報酬を変換.
		/// NOTE:必要な箇所にのみ使用する＆スキップ内だけの使用とし、戦闘後結果画面とスキップ画面で使いまわされないようにすること.
		/// </summary>
		/// <param name="itemList">Item list.</param>
		/// <param name="itemParamList">Item parameter list.</param>
		/// <param name="rewards">Rewards.</param>
		private void AddRewards(ArrayList itemList, ArrayList itemParamList, cItemParam[] rewards)
		{
			foreach (cItemParam reward in rewards) {
				bool accumulated = false;
				// Linear scan of the items built so far, including those from earlier sources.
				foreach (cItem item in itemList) {
					// 武将・武器でやるパターンなし.
					// 消費系アイテム＆種別が一致＆ID一致で対象.
					if (item.IsCountable && (int)item.Category == reward.Category && item.ID == reward.ID) {
						// 同じ報酬が重複した場合は報酬数を増やす.
						item.Count += (int)reward.Count;

						// Two countable rewards with the same category and ID and counts 3 and 2
						// become one item of count 5, while ItemParam gets two entries.
						accumulated = true;
						break;
					}
				}

				if (!accumulated) {
					// Rewards that are not countable, or that match nothing yet, always get their
					// own entry.
					itemList.Add(new cItem(reward));
				}
				itemParamList.Add(reward);
			}
		}

		/// <summary>
		/// 結果の変換.
		/// </summary>
		/// <param name="result">Result.</param>
		public void Convert(cQuestResultParam result)
		{
			// 報酬.
			ArrayList itemList = new ArrayList();		// 支給判定用.
			ArrayList itemParamList = new ArrayList();	// サーバー通信用.

			// クエスト報酬、ミッション報酬、討伐報酬、討伐ボーナス、アイテム箱報酬、運試し報酬.
			AddRewards(itemList, itemParamList, result.QuestReward);
			// Order only sets each item's position in Item; merging spans all six sources.
			AddRewards(itemList, itemParamList, result.MissionReward);
			AddRewards(itemList, itemParamList, result.BattleReward);
			AddRewards(itemList, itemParamList, result.BattleBonus);
			AddRewards(itemList, itemParamList, result.ItemBox);
			AddRewards(itemList, itemParamList, result.LuckBonus);

			// アイテム内容
			Item = (cItem[])itemList.ToArray(typeof(cItem));
			// サーバー通信用.
			ItemParam = (cItemParam[])itemParamList.ToArray(typeof(cItemParam));
		}
	}
}
