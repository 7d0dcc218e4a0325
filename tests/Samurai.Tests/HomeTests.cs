using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Home;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The home menus' list logic through the game's own classes: the rune list sorted by the key
	/// the player picks, with the pick kept in the options.
	/// </summary>
	public class HomeTests
	{
		static readonly FieldInfo s_RuneData = typeof(cGameParamManager).GetField("m_RuneData", BindingFlags.NonPublic | BindingFlags.Instance);

		static cGameParamManager Params
		{
			get { return cGameManager.GetInstance().ParamManager; }
		}

		/// <summary>Rune master rows as the Rune table stores them: ID, rarity and main effect type.</summary>
		static cRuneData[] RuneTable(params (int id, int rare, int effect)[] rows)
		{
			Record r = new Record();
			foreach (var row in rows)
				r.U16(row.id).U8(row.rare).U16(row.effect).U16(10).U8(0).U8(0).U16(100);
			FileReader reader = new FileReader(new Dictionary<string, byte[]> { { "Rune", r.Bytes } });
			reader.open("Rune");
			cRuneData[] table = new cRuneData[rows.Length];
			for (int i = 0; i < table.Length; i++)
			{
				table[i] = new cRuneData();
				table[i].load(reader);
			}
			return table;
		}

		static uint[] Serials(ArrayList list)
		{
			uint[] serials = new uint[list.Count];
			for (int i = 0; i < list.Count; i++) serials[i] = ((cRuneThumbGridItemParam)list[i]).Rune.Serial;
			return serials;
		}

		[Fact]
		public void RuneListSortsByThePickedKeyAndKeepsThePick()
		{
			QuestGame.Boot();
			object oldTable = s_RuneData.GetValue(Params);
			int oldSort = Params.Option.SortRune;
			try
			{
				s_RuneData.SetValue(Params, RuneTable((1, 1, 2), (2, 1, 1), (3, 3, 2)));
				Params.Option.SortRune = 0;

				// A player who never picked a sort gets the order runes were obtained in.
				cRuneSortManager sort = new cRuneSortManager(cRuneSortComparer.eSortScene.Default);
				Assert.Equal(eRuneSort.Serial, sort.SortType);
				Assert.Equal((int)eRuneSort.Serial, PlayerPrefs.GetInt("OPTION_SORT_RUNE", 0));

				ArrayList list = new ArrayList {
					new cRuneThumbGridItemParam(new cRune(1, 1, 0)),
					new cRuneThumbGridItemParam(new cRune(2, 2, 0)),
					new cRuneThumbGridItemParam(new cRune(3, 3, 0)),
					new cRuneThumbGridItemParam(new cRune(1, 4, 0) { Equip = true }),
				};
				list.Sort(new cRuneThumbGridItemParam.cComparer(sort));
				Assert.Equal(new uint[] { 4, 1, 2, 3 }, Serials(list));

				// The sort button steps to effect type: equipped first, then the lower effect
				// type, then the rarer rune.
				sort.ChangeSort(1);
				Assert.Equal(eRuneSort.EffectType, sort.SortType);
				list.Sort(new cRuneThumbGridItemParam.cComparer(sort));
				Assert.Equal(new uint[] { 4, 2, 3, 1 }, Serials(list));
				Assert.Equal((int)eRuneSort.EffectType, PlayerPrefs.GetInt("OPTION_SORT_RUNE", 0));

				// Stepping back past the first key wraps to the last one, and the list opened
				// again starts on it and steps forward from it to the first.
				sort.ChangeSort(-1);
				sort.ChangeSort(-1);
				Assert.Equal(eRuneSort.Favorite, sort.SortType);
				cRuneSortManager reopened = new cRuneSortManager(cRuneSortComparer.eSortScene.Default);
				Assert.Equal(eRuneSort.Favorite, reopened.SortType);
				reopened.ChangeSort(1);
				Assert.Equal(eRuneSort.Serial, reopened.SortType);
			}
			finally
			{
				s_RuneData.SetValue(Params, oldTable);
				Params.Option.SortRune = oldSort;
				Params.Option.Save();
			}
		}

		/// <summary>
		/// The upgrade's status panel of a samurai: a tap on its first command icon opens the command's
		/// popup, with that command's name.
		/// </summary>
		[Fact]
		public void FusionStatusCommandIconOpensItsPopup()
		{
			if (!QuestGame.InOwnProcess(nameof(FusionStatusCommandIconOpensItsPopup)))
				return;
			HomePlayer player = HomePlayer.Get();
			player.Scene("HomeUnitGrowthDetail");
			cSamurai samurai = player.Player.SamuraiList[0];
			cPrefabControllerHomeUIFusionItem status = new cPrefabControllerHomeUIFusionItem(player.Game.SceneManager.CurrentSceneController);
			HomePlayer.Run(status.Create(samurai, samurai));
			HomePlayer.Until(() => status.IsInitialize && !status.IsResourceLoading);
			status.Show();
			HomePlayer.Frames(10);
			QuestGame.Click(HomePlayer.Find("UIFusionItem/mbCommandList/ListItems0/IconParent/UICommandSkillButton/Button"));
			HomePlayer.Until(() => player.Shows("UIUnitCommandDetailPopup/CommandName", samurai.Command[cSamurai.Command2].Data.Name));
		}

		/// <summary>
		/// The inventory's material list after a material exchange: the two exchangeable materials
		/// leave the list and the other material stays.
		/// </summary>
		[Fact]
		public void InventoryDropsTheExchangedMaterialsOnly()
		{
			if (!QuestGame.InOwnProcess(nameof(InventoryDropsTheExchangedMaterialsOnly)))
				return;
			HomePlayer player = HomePlayer.Get();
			// Material rows 0 to 3 as the table stores them (rare, eval, flag, price, sort, category):
			// 2 and 3 exchangeable.
			Record r = new Record();
			for (int id = 0; id < 4; id++)
				r.U8(1).U8(0).U16(0).S32(10).U16(id).U8(id < 2 ? 0 : (int)eMaterialItemCategory.Exchange);
			FileReader reader = new FileReader(new Dictionary<string, byte[]> { { "Item", r.Bytes } });
			reader.open("Item");
			cMaterialItemData[] table = new cMaterialItemData[4];
			for (int id = 0; id < table.Length; id++)
			{
				table[id] = new cMaterialItemData();
				table[id].load((eMaterialItem)id, reader);
				if (id > 0)
					player.Player.ItemList.add(new cItem(eItemCategory.Material, (uint)id, 1));
			}
			typeof(cGameParamManager).GetField("m_MaterialItemData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Params, table);
			player.Scene("HomeInventry");
			HomePlayer.Until(() => HomePlayer.Find("UIInventry/Grid/ItemThumb(Clone)") != null);
			HomePlayer.Frames(30);
			object inventry = typeof(cSceneControllerHomeInventry).GetField("m_Inventry", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player.Game.SceneManager.CurrentSceneController);
			ArrayList list = (ArrayList)inventry.GetType().GetField("m_ThumbParam", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(inventry);
			Assert.Equal(3, list.Count);
			inventry.GetType().GetMethod("RemoveMaterial", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(inventry, null);
			Assert.Equal(new uint[] { 1 }, list.Cast<cItemThumbGridItemParam>().Select(x => x.Item.ID));
		}
	}
}
