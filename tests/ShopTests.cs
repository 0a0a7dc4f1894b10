using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>A new guest on the map with level 001's info open, as the map's tap opens it.</summary>
	static void OpenLevelInfo(string save = null)
	{
		GameRun.Start(save ?? GameRun.NewSaveFolder());
		Player.Run(0.5f);
		Assert.True(PlayerInput.Click("TouristButton"));
		Player.Step();
		WindowInfo info = new WindowInfo();
		info.id = "001";
		info.parentPanel = UIPanelEnum.MapPanel;
		PanelController.DisplayPanel(UIPanelEnum.LevelInfoPanel, info);
		Player.Run(1f);
	}

	[Fact]
	public void PlaySpendsOneLifeAndLoadsTheLevelScene()
	{
		OpenLevelInfo();
		string screen = PlayerInput.Show();
		System.Console.WriteLine(screen);
		Assert.Contains("\"Level 1\"", screen);
		Assert.True(PlayerInput.Click("StartButton"));
		Player.Run(2f);
		Assert.Equal("Lv_001", Player.LoadedScene);
		Assert.Equal(4, GameManager.Instance().EnergySystem.GetCurrentEnergyCount());
		Assert.Empty(Player.Errors);
	}
}
