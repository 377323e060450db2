/*
 * Redeem tests log in against a local GameServer on a free loopback port, send a code through
 * NetManager.A_E, advance frames until the request ends and then check the record, the bag and the
 * message screen. Config.SERVER_URL is static, so it is kept in a field and put back by Dispose,
 * which also stops the server when one was started.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Redeem codes through NetManager against the server stand-in, started here on a free port.
/// </summary>
public class NetTests : IDisposable
{
	private readonly string defaultUrl = Config.SERVER_URL;
	private GameServer server;

	// The address goes to Config before the login: LoadStart hands it to NetManager.A_IU.
	private void LoginWithServer(bool serverUp)
	{
		// Port 0 makes the OS choose a free port, which is read back and released; the server, or
		// nobody when serverUp is false, then takes it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		if (serverUp)
		{
			server = new GameServer(port, "1.0.0", Path.Combine(AppContext.BaseDirectory, "sncodes.txt"));
			server.Start();
		}
		Config.SERVER_URL = "http://127.0.0.1:" + port + "/";
		GameHost.Login();
	}

	// Sends the code; the wait screen is up (input blocked) until frames take the reply in.
	private static void Redeem(string code)
	{
		Control.netManager.A_E(code);
		// Polls up to 500 times 10 ms, about five seconds, without running frames: the wait screen
		// must open from the send alone, with input blocked.
		for (int i = 0; i < 500 && Control.guiManager.FindGUI(GUIType.WAIT_FOR_REQ) == null; i++)
			Thread.Sleep(10);
		Assert.False(Control.inputManager.GetState());
		// The reply is taken in only while frames run; one more frame after isReq clears closes
		// the wait screen and unblocks input.
		for (int i = 0; i < 500 && Control.netManager.isReq; i++)
		{
			Thread.Sleep(10);
			Host.Frame();
		}
		Host.Frame();
		Assert.Null(Control.guiManager.FindGUI(GUIType.WAIT_FOR_REQ));
		Assert.True(Control.inputManager.GetState());
	}

	public void Dispose()
	{
		if (server != null)
			server.Stop();
		Config.SERVER_URL = defaultUrl;
	}

	[Fact]
	public void ARedeemedCodeGivesCurrenciesToTheRecordAndItemsToTheBag()
	{
		LoginWithServer(true);
		Record record = PlayerManager.currRecord;
		int ingot = record.Ingot, coins = record.Coins, stones = PropsManager.GetPropsCount(1001);

		Redeem("WELCOME");

		Assert.Equal(ingot + 100, record.Ingot);
		Assert.Equal(coins + 5000, record.Coins);
		Assert.Equal(stones + 2, PropsManager.GetPropsCount(1001));
		Assert.Null(Control.guiManager.FindGUI(1));
	}

	[Fact]
	public void ARefusedCodeShowsItsMessageAndGivesNothing()
	{
		LoginWithServer(true);
		int coins = PlayerManager.currRecord.Coins;

		Redeem("OLD");

		Assert.NotNull(Control.guiManager.FindGUI(1));
		Assert.True(GameHost.Shows("该兑换码已过期"));
		Assert.Equal(coins, PlayerManager.currRecord.Coins);
	}

	[Fact]
	public void WithTheServerDownTheWaitEndsWithARequestError()
	{
		LoginWithServer(false);

		Redeem("WELCOME");

		// Even with no server the request flag clears and screen 1 shows the request error.
		Assert.False(Control.netManager.isReq);
		Assert.NotNull(Control.guiManager.FindGUI(1));
		Assert.True(GameHost.Shows("请求错误"));
	}
}
