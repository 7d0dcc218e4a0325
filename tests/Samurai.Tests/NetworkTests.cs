using System;
using Samurai.Network;
using Xunit;

namespace Samurai.Tests
{
	[CollectionDefinition(nameof(NetworkTests), DisableParallelization = true)]
	public class NetworkTestsCollection
	{
	}

	[Collection(nameof(NetworkTests))]
	public class NetworkTests
	{
		[Fact]
		public void ServerAddressesComeFromTheSettingAndDefaultToThisMachine()
		{
			Environment.SetEnvironmentVariable(cServerSettings.SERVER_URL_VARIABLE, null);
			Assert.Equal("http://127.0.0.1:8400/", cServerSettings.gameURL);
			Environment.SetEnvironmentVariable(cServerSettings.SERVER_URL_VARIABLE, "http://10.0.0.5:9000");
			Assert.Equal("http://10.0.0.5:9000/", cServerSettings.authURL);
			Assert.Equal("http://10.0.0.5:9000/cdn/", cServerSettings.cdnURL);
			Assert.Equal("10.0.0.5", cServerSettings.chatIP);
			Assert.Equal("chat.host", cServerSettings.GetIP("chat.host:7000"));
			Assert.Equal(7000, cServerSettings.GetPort("chat.host:7000"));
			Environment.SetEnvironmentVariable(cServerSettings.SERVER_URL_VARIABLE, null);
		}
	}
}
