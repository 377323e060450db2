/*
 * Checks the GUIManager's stack of open screens: the newest one holds the focus, closing it hands
 * the focus to the one below, and each frame draws them from the bottom up.
 */
using UnityEngine;
using Xunit;

public class GUIManagerTests
{
	[Fact]
	public void TheLastOpenedScreenHasTheFocusAndClosingHandsItBack()
	{
		GameHost.Start();
		GUIManager gm = Control.guiManager;
		Assert.False(gm.IsHaveOpenGUI());

		ShowInfoGUI box = new ShowInfoGUI(true, "一", "提示");
		gm.OpenGUI(box);
		PropsInfoGUI info = new PropsInfoGUI(null, "说明", "名字", 1);
		gm.OpenGUI(info);

		Assert.True(gm.IsHaveOpenGUI());
		Assert.Same(info, gm.FindGUI(4));
		Assert.False(box.GetGUIData().isFocus);
		Assert.True(info.GetGUIData().isFocus);

		// An id with no open screen is ignored.
		gm.CloseGUI(999);
		Assert.Same(info, gm.FindGUI(4));

		gm.CloseGUI(4);
		Assert.Null(gm.FindGUI(4));
		Assert.True(box.GetGUIData().isFocus);

		gm.CloseGUI(1);
		Assert.False(gm.IsHaveOpenGUI());
	}

	[Fact]
	public void OpenScreensAreDrawnEachFrameBottomToTop()
	{
		GameHost.Start();
		Control.guiManager.OpenGUI(new ShowInfoGUI(true, "下面", "提示"));
		Control.guiManager.OpenGUI(new ShowInfoGUI(true, "上面", "提示"));
		Host.Frame();
		// Draw order shows in the order of the drawn texts, so the lower box's text comes first.
		int lower = Host.Texts().IndexOf("下面"), upper = Host.Texts().IndexOf("上面");
		Assert.True(lower >= 0 && upper > lower);
	}
}
