/*
 * Starts the game and checks that it settles in the not-licensed status with its warning dialog,
 * and that either button only requests quit.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Theory]
	[InlineData("确定")]
	[InlineData("取消")]
	public void StartEndsAtTheLicenceDialogWhoseButtonsQuit(string button)
	{
		GameHost.Start();
		Assert.NotNull(Control.guiManager);
		Assert.NotNull(Control.playerManager);
		Assert.NotNull(Control.myGuideManager);

		// Three frames are enough for start-up to reach that status.
		Host.Run(3);
		Assert.Equal(Control.STATUS_NOT_COA, Control.gameStatus);
		Assert.True(GameHost.Shows("你运行的是破解版游戏，请支持正版游戏！(0)"));

		Assert.True(Host.ClickText(button));
		Host.Run(3);
		Assert.True(Host.QuitRequested);
		Assert.Equal(Control.STATUS_NOT_COA, Control.gameStatus);
	}
}
