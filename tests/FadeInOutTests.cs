/*
 * Fades the screen to opaque black within 120 frames, then back to clear. One frame after FadeIn,
 * the alpha has only just begun to drop.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class FadeInOutTests
{
	[Fact]
	public void FadesOutToBlackAndBackIn()
	{
		Host.Reset(Path.GetTempPath());
		FadeInOut fade = new GameObject("Fade").AddComponent<FadeInOut>();
		Assert.NotNull(FadeInOut.fadeOutTexture);

		fade.FadeOut();
		Host.Run(120);
		Assert.Equal(1f, FadeInOut.color.a);
		Assert.Contains(Host.Drawn, d => d.Kind == "Texture" && d.Rect.width == Screen.width);

		fade.FadeIn();
		Host.Frame();
		Assert.True(FadeInOut.color.a < 1f && FadeInOut.color.a > 0.9f);
		Host.Run(120);
		Assert.Equal(0f, FadeInOut.color.a);
	}
}
