using UnityEngine.SceneManagement;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The smith through its shipped views, against the server stand-in's answers from the player's state.
	/// </summary>
	public class SmithTests
	{
		/// <summary>
		/// The gift box's two swords show in the weapon list; at the smith one is composed with the other, which is gone, the
		/// sword gains the level its exp gives and the money goes down by the composite's cost; the
		/// composite's demo plays its cuts to the level up and hands back to the smith at a tap.
		/// </summary>
		[Fact]
		public void SmithComposesASwordWithAnotherAndItsDemoPlays()
		{
			if (!QuestGame.InOwnProcess(nameof(SmithComposesASwordWithAnotherAndItsDemoPlays)))
				return;
			HomePlayer player = HomePlayer.Get();
			player.Scene("HomeGiftBox");
			player.Tap("UIGiftBox/Open");
			player.Tap("UIGiftCategoryGet/Receive");
			HomePlayer.Until(() => player.Player.PresentCount == 0);
			Assert.Equal(2, player.Player.WeaponList.Count);
			int money = player.Player.Money;

			player.Scene("HomeWeaponList");
			HomePlayer.Until(() => HomePlayer.Find("UIWeaponList/List/Grid/ItemThumb(Clone)") != null);
			Assert.Equal("2", HomePlayer.Find("UIWeaponList/CountBase/Count").GetComponent<UILabel>().text);

			player.Scene("HomeSmith");
			player.Tap("CompositeButton");
			player.Tap("UIFacilitySmithBaseWeaponList/Grid/ItemThumb(Clone)");
			player.Tap("UIFacilitySmithMaterialWeaponList/Grid/ItemThumb(Clone)");
			player.Tap("UIFacilitySmithMaterialWeaponList/DecideButton");
			HomePlayer.Until(() => player.Player.WeaponList.Count == 1);
			Assert.Equal(money - 1000, player.Player.Money);
			Assert.Equal(2, player.Player.WeaponList[0].Level);
			// The demo's cuts have played through to the level up's, which waits for a tap.
			HomePlayer.Until(() => HomePlayer.Find("DemoSceneweaponCutweapon_strength/Cuts/Cut3LevelUp") != null);
			Assert.Null(HomePlayer.Find("DemoSceneweaponCutweapon_strength/Cuts/Cut1"));
			player.Tap("DemoSceneweaponCutweapon_strength/Input");
			HomePlayer.Until(() => HomePlayer.Find("DemoSceneweaponCutweapon_strength") == null && HomePlayer.Find("UIFacilitySmithMaterialWeaponList/DecideButton") != null);
		}
	}
}
