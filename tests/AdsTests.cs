using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The offer wall and the rewarded video, which the server's config turns on.</summary>
public class AdsTests
{
	static void Click(string name)
	{
		Assert.True(PlayerInput.Click(name), "no control " + name);
		Player.Run(2f);
	}

	[Fact]
	public void TheServersConfigOpensTheOfferWallInTheShopAndAWatchedVideoGivesThreeCoins()
	{
		string folder = Path.Combine(GameRun.NewSaveFolder(), "server");
		Directory.CreateDirectory(folder);
		string data = File.ReadAllText(Path.Combine(Application.dataPath, "..", "stubs", "Services", "GameServerData.json"));
		File.WriteAllText(Path.Combine(folder, "data.json"), data.Replace("\"config\": null", "\"config\": {\"version\":\"1.0\",\"store\":\"TestStore\"," +
			"\"canPay\":\"1\",\"toggleOfferWall\":\"1\",\"offerwall\":\"TapJoy\",\"toggleVideo\":\"1\",\"video\":\"Vungle\"}"));
		GameServer server = GameServer.Start(GameServer.FreePort(), folder);
		try
		{
			string save = GameRun.OnlineSave(server.Port);
			GameRun.Start(save);
			Player.Run(0.5f);
			Click("TouristButton");
			Click("DailyCloseButton");
			int shown = AdNetworks.Shown.Count;

			Click("AddCoinButton");
			Click("CoinComponent0");
			Assert.Equal("TapJoy offerwall", AdNetworks.Shown[shown]);
			Click("ShopCloseButton");

			int coins = GameManager.Instance().ItemSystem.GetAllCoin();
			Click("TkChooseLevel-0");
			Click("VideoButton");
			Assert.Equal("Vungle video", AdNetworks.Shown[shown + 1]);
			Assert.Equal(coins + 3, GameManager.Instance().ItemSystem.GetAllCoin());
			Assert.Empty(Player.Errors);
		}
		finally { server.Stop(); }
	}
}
