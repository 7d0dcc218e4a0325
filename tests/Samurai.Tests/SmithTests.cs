using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The smith through its shipped views, against the server stand-in's answers from the player's state.
	/// </summary>
	public class SmithTests
	{
		/// <summary>A tap on the object at that path, then on the next one of its name beside it.</summary>
		static void TapSecond(HomePlayer player, string path)
		{
			player.Tap(path);
			UnityEngine.GameObject first = HomePlayer.Find(path);
			foreach (UnityEngine.Transform t in first.transform.parent)
				if (t.gameObject != first && t.gameObject.activeInHierarchy && t.name == first.name)
				{
					QuestGame.Click(t.gameObject);
					HomePlayer.Frames(45);
					return;
				}
		}

		/// <summary>A long press on the object at that path.</summary>
		static void Hold(string path)
		{
			HomePlayer.Until(() => HomePlayer.Find(path) != null);
			HomePlayer.Frames(10);
			UnityEngine.GameObject target = HomePlayer.Find(path);
			UICamera.Notify(target, "OnPress", true);
			HomePlayer.Frames(40);
			UICamera.Notify(target, "OnPress", false);
			UICamera.Notify(target, "OnClick", null);
			HomePlayer.Frames(45);
		}

		/// <summary>
		/// The gift box's three swords show in the weapon list; from a sword's detail there, its upgrade
		/// at the smith: a composite with two materials costs more than the player has and is refused by
		/// the game's check; with one, the material is gone, the sword gains the level its exp gives and
		/// the money goes down by the composite's cost; its demo plays its cuts to the level up and hands
		/// back at a tap. A long press on a material shows its info popup.
		/// </summary>
		[Fact]
		public void SmithComposesASwordWithAnotherAndItsDemoPlays()
		{
			if (!QuestGame.InOwnProcess(nameof(SmithComposesASwordWithAnotherAndItsDemoPlays)))
				return;
			HomePlayer player = HomePlayer.Get();
			player.ReceivePresents();
			Assert.Equal(3, player.Player.WeaponList.Count);
			int money = player.Player.Money;

			player.Scene("HomeWeaponList");
			HomePlayer.Until(() => HomePlayer.Find("UIWeaponList/List/Grid/ItemThumb(Clone)") != null);
			Assert.Equal("3", HomePlayer.Find("UIWeaponList/CountBase/Count").GetComponent<UILabel>().text);

			// The first sword's detail, and from it its upgrade at the smith.
			player.Tap("UIWeaponList/List/Grid/ItemThumb(Clone)");
			player.Tap("Upgread/UpgreadButton");
			HomePlayer.Until(() => SceneManager.GetActiveScene().name == "HomeSmith");
			// A long press on a material opens its info popup (the sword's name and level), whose close hands back to the list.
			Hold("UIFacilitySmithMaterialWeaponList/Grid/ItemThumb(Clone)");
			HomePlayer.Until(() => player.Shows("UIItemInfoPopup/WindowParent/UIItemInfoPopupWeapon/WeaponStatus/Name", "CommonWeaponName1002"));
			Assert.True(player.Shows("UIItemInfoPopupWeapon/LevelOther/Lv/Max", "/10"));
			player.Tap("UIItemInfoPopup/CloseBtn");
			HomePlayer.Until(() => HomePlayer.Find("UIItemInfoPopup") == null);
			TapSecond(player, "UIFacilitySmithMaterialWeaponList/Grid/ItemThumb(Clone)");
			player.Tap("UIFacilitySmithMaterialWeaponList/DecideButton");
			HomePlayer.Until(() => player.Shows("HomeSmithCaution_ShortageMoney"));
			Assert.Equal(money, player.Player.Money);
			player.Tap("CommonDialog/Window/BottomParts/Agree/AgreeButton");
			player.Tap("UIFacilitySmithMaterialWeaponList/ClearButton");
			player.Tap("UIFacilitySmithMaterialWeaponList/Grid/ItemThumb(Clone)");
			player.Tap("UIFacilitySmithMaterialWeaponList/DecideButton");
			HomePlayer.Until(() => player.Player.WeaponList.Count == 2);
			Assert.Equal(money - 1000, player.Player.Money);
			Assert.Contains(2, player.Player.WeaponList.Select(weapon => weapon.Level));
			// The demo's cuts have played through to the level up's, which waits for a tap.
			HomePlayer.Until(() => HomePlayer.Find("DemoSceneweaponCutweapon_strength/Cuts/Cut3LevelUp") != null);
			Assert.Null(HomePlayer.Find("DemoSceneweaponCutweapon_strength/Cuts/Cut1"));
			player.Tap("DemoSceneweaponCutweapon_strength/Input");
			HomePlayer.Until(() => HomePlayer.Find("DemoSceneweaponCutweapon_strength") == null && HomePlayer.Find("UIFacilitySmithMaterialWeaponList/DecideButton") != null);
		}
	}
}
