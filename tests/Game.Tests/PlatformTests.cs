using UnityEngine;
using Xunit;

/// <summary>Platform parts: the mouse cursor, hidden by keys and shown again by the mouse.</summary>
public class PlatformTests : GameTest
{
	[Fact]
	public void AKeyHidesTheCursorAndMovingTheMouseShowsIt()
	{
		Start("EulaScene", 10);
		Assert.True(Cursor.visible);
		Host.KeyDown(KeyCode.LeftShift);
		Wait(2);
		Assert.False(Cursor.visible);
		// while a key is held, the key wins over a mouse move
		Host.MouseMove(300, 200);
		Wait(2);
		Assert.False(Cursor.visible);
		Host.KeyUp(KeyCode.LeftShift);
		Wait(30);
		Assert.False(Cursor.visible);
		Host.MouseMove(310, 200);
		Wait(2);
		Assert.True(Cursor.visible);
	}

	[Fact]
	public void AMouseButtonIsNoKeyAndShowsTheCursor()
	{
		Start("EulaScene", 10);
		Host.MouseMove(300, 200);
		Key(KeyCode.DownArrow, 4);
		Assert.False(Cursor.visible);
		// a click where the mouse already is: only the button tells of the mouse
		Click(300, 200);
		Assert.True(Cursor.visible);
	}
}
