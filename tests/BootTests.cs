using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The boot behind the licence check: install, version check, login with the record and the tables,
/// the save and its reading back, the language.
/// </summary>
public class BootTests : IDisposable
{
	readonly bool install = Config.enableInstall, update = Config.enableUpdate;
	readonly string language = Config.language, server = Config.SERVER_URL;

	public void Dispose()
	{
		Config.enableInstall = install;
		Config.enableUpdate = update;
		Config.language = language;
		Config.SERVER_URL = server;
		S.LoadLanguage(null);
	}

	// The login screen: the record and the tables are loaded (the first scene loads behind) and its
	// button is drawn.
	static bool AtLogin()
	{
		return (Control.gameStatus == Control.STATUS_START_LOAD || Control.gameStatus == Control.STATUS_LOADING_DATA)
			&& Host.Drawn.Exists(d => d.Kind == "Button" && d.Rect.Equals(Resource.loginRes.rects[4]));
	}

	[Fact]
	public void FirstStartCreatesTheRecordLoadsTheTablesAndShowsTheLogin()
	{
		GameHost.Login();

		Assert.True(AtLogin());
		Assert.False(Control.isHadRecord);
		Assert.True(PlayerPrefs.HasKey(RecordId.IS_EXIST_RECORD));
		// ti_juese and ti_dengji: the starting goods, equipment and level 1
		Assert.Equal("model_3000", PlayerManager.player.strBaseModel);
		Assert.Equal(100, PlayerManager.player.UpdateExperience);
		Assert.Equal(100, PlayerManager.currRecord.Ingot);
		Assert.Equal(5000, PlayerManager.currRecord.Coins);
		Assert.Equal(5, PropsManager.GetPropsCount(1001));
		Assert.NotNull(PlayerManager.player.mainWeapon);
		// the others' tables
		Assert.Equal(2, ChooseFubenGUI.iGuideScene);
		Assert.NotEmpty(RewardManager.allAchieveMission);
		Assert.NotNull(StoreManager.GetStoreById(901));
		Assert.DoesNotContain(Host.Log, l => l.Contains("Exception"));

		// the login screen; its button reaches BeginGame, whose first line (NetManager.A_SL) throws
		GameHost.ClickLogin();
		Host.Frame();
		Assert.Contains(Host.Log, l => l.Contains("CryptographicException") && l.Contains("Control.BeginGame"));
		Assert.False(Control.isHadBeginGame);
	}

	[Fact]
	public void LaterStartReadsBackTheSavedRecord()
	{
		GameHost.Login();
		Record record = PlayerManager.currRecord;
		record.ModifyIngot(-30);
		record.ModifyBossMoney(70);
		Control.playerManager.ModifyExp(150, false);
		PropsManager.HandleGetProps(1004, 2);
		// the first start loads the tutorial level behind the login: a pause opens PauseGUI there
		Assert.True(PlayerManager.IsInFuben);
		Host.Pause(true);
		Assert.NotNull(Control.guiManager.FindGUI(6));
		// a change over 200000 saves at once, after the floor at zero
		record.ModifyCoins(-300000);

		GameHost.Login(keepSave: true);
		Assert.True(Control.isHadRecord);
		Assert.True(AtLogin());
		record = PlayerManager.currRecord;
		Assert.Equal(0, record.Coins);
		Assert.Equal(300000, record.iUsedCoins);
		Assert.Equal(70, record.Ingot);
		Assert.Equal(30, record.iUsedIngot);
		Assert.Equal(70, record.BossMoney);
		Assert.Equal(2, PlayerManager.player.Level);
		Assert.Equal(50, PlayerManager.player.CurExperience);
		Assert.Equal(5, PropsManager.GetPropsCount(1004));
		Assert.NotNull(PlayerManager.player.mainWeapon);

		// in the hub a pause only saves
		Assert.False(PlayerManager.IsInFuben);
		record.ModifyCoins(40);
		Host.Pause(true);
		Assert.Null(Control.guiManager.FindGUI(6));
		GameHost.Login(keepSave: true);
		Assert.Equal(40, PlayerManager.currRecord.Coins);
	}

	[Fact]
	public void InstallUnpacksTheBundlesOnceAndTheGuideLevelLoadsFromThem()
	{
		GameHost.Start();
		Control.gameStatus = Control.STATUS_INIT2;
		Host.Frame();
		Assert.Equal(Control.STATUS_INSTALL, Control.gameStatus);
		Assert.True(GameHost.Shows("正在安装资源，不会产生网络流量，请稍候..."));
		Assert.True(GameHost.Shows("安装：0.01M / 0.01M"));
		Assert.True(GameHost.Shows("100%"));

		// the next start does not install again; the new player's first level comes from the installed files
		File.Delete(Resource.EXTERNAL_DIR + "Scenes/scene_101");
		GameHost.Login(keepSave: true);
		Assert.True(AtLogin());
		Assert.False(File.Exists(Resource.EXTERNAL_DIR + "Scenes/scene_101"));
		Control.isHadBeginGame = true;
		Control.sceneManager.FinishSceneLoad();
		ShopHost.RunUntil(() => Control.gameStatus == Control.STATUS_GAMELOOP);
		Assert.Equal(Resource.EXTERNAL_DIR + "Scenes/", Resource.SCENE_DIR);
		Assert.Equal("scene_xinshou", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("山妖_201"));
	}

	[Theory]
	[InlineData("1.0.0", true)]
	[InlineData("1.0.1", false)]
	public void VersionCheckLogsInOnlyWhenTheServerHasTheGamesVersion(string serverVersion, bool current)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		GameServer server = new GameServer(port, serverVersion, Path.Combine(AppContext.BaseDirectory, "sncodes.txt"));
		server.Start();
		try
		{
			Config.enableUpdate = true;
			Config.SERVER_URL = "http://127.0.0.1:" + port + "/";
			GameHost.Start();
			Control.gameStatus = Control.STATUS_INIT2;
			Host.Run(2);
			Assert.True(GameHost.Shows("正在检查版本，请稍候..."));
			for (int i = 0; i < 500 && Control.gameStatus == Control.STATUS_CHECKVER; i++)
			{
				Thread.Sleep(10);
				Host.Frame();
			}
			Host.Run(3);

			if (current)
			{
				Assert.True(AtLogin());
			}
			else
			{
				Assert.Equal(Control.STATUS_UPDATEVER, Control.gameStatus);
				Assert.True(GameHost.Shows("发现新版本 1.0.1（当前版本 1.0.0），请更新游戏后再进入！"));
				Assert.False(PlayerPrefs.HasKey(RecordId.IS_EXIST_RECORD));
			}
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void EnglishLoadsTheTranslation()
	{
		Config.language = Config.LANGUAGES[1];
		GameHost.Start();
		Assert.True(GameHost.Shows("Loading, please wait..."));
	}
}
