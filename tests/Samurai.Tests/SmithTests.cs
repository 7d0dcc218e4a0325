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
		/// The gift box's two swords: at the smith one is composed with the other, which is gone; the
		/// composite's demo plays and hands back to the smith, the sword gains the level its exp gives
		/// and the money goes down by the composite's cost.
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

			player.Scene("HomeSmith");
			player.Tap("CompositeButton");
			player.Tap("UIFacilitySmithBaseWeaponList/Grid/ItemThumb(Clone)");
			player.Tap("UIFacilitySmithMaterialWeaponList/Grid/ItemThumb(Clone)");
			player.Tap("UIFacilitySmithMaterialWeaponList/DecideButton");
			HomePlayer.Until(() => player.Player.WeaponList.Count == 1);
			Assert.Equal(money - 1000, player.Player.Money);
			Assert.Equal(2, player.Player.WeaponList[0].Level);
		}
	}
}
