using System.IO;
using System.Text.Json;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The account jobs, from the start with taps against the server stand-in.
	/// </summary>
	public class AccountTests
	{
		const string SignUp = "tap StartButton\ntap YesButton\ntap Random\ntap SignUp\nquit\n";

		static string Inherit(string code)
		{
			return "tap InheritButton\ntap YesButton\ntap CodeInheritSprite\ntap ScrollView/Code\ntype " + code + "\ntap YesButton\nscreen\nquit\n";
		}

		static string Pref(string dataFolder, string key)
		{
			using (JsonDocument prefs = JsonDocument.Parse(File.ReadAllText(Path.Combine(dataFolder, "files", "PlayerPrefs.json"))))
				return prefs.RootElement.GetProperty("strings").GetProperty(key).GetString();
		}

		/// <summary>
		/// A passcode issued for the first player moves them to a second device, which then
		/// signs in as them; a wrong code shows the failure and leaves the device as it was.
		/// </summary>
		[Fact]
		public void APasscodeMovesThePlayerToAnotherDevice()
		{
			using (LocalGame game = new LocalGame())
			{
				string first = LocalGame.NewDataFolder(), second = LocalGame.NewDataFolder();
				game.Start(first, SignUp);
				string device = Pref(first, "PLAYERPREFS_DEVICE_ID");
				string body = "{\"device_id\":\"" + device + "\",\"secret_key\":\"" + Pref(first, "PLAYERPREFS_SECRET_KEY") + "\"}";
				string passcode = JsonDocument.Parse(game.api.Handle("POST", "/auth/passcode", "", null, null, body).body).RootElement.GetProperty("passcode").GetString();

				Assert.Contains("label The data could not be transferred.", game.Start(second, Inherit("ABCD2345")));
				string own = Pref(second, "PLAYERPREFS_DEVICE_ID");
				Assert.NotEqual(device, own);

				Assert.Contains("label The data was transferred.", game.Start(second, Inherit(passcode)));
				Assert.Equal(device, Pref(second, "PLAYERPREFS_DEVICE_ID"));
				lock (game.paths)
					game.paths.Clear();
				game.Start(second, "tap StartButton\nscreen\nquit\n");
				lock (game.paths)
					Assert.Contains("api/v1/player/signin", game.paths);
			}
		}
	}
}
