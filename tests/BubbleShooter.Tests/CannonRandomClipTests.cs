/*
 * Checks that CannonUnlimitedRandomClip draws only the balloon colours present on the StageGrid it
 * is given, leaving out stone. It also checks that with two colours left it alternates. Bubbles
 * are put in row 0 of the grid, and the fixed seed makes the draws repeat from run to run.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CannonRandomClipTests {
	StageGrid grid = new StageGrid(11, false);
	CannonUnlimitedRandomClip clip = new CannonUnlimitedRandomClip();

	public CannonRandomClipTests() {
		Engine.Boot(LevelParserTests.DataFolder, null);
		Random.InitState(5);
		clip.stageGrid = grid;
	}

	void put(GameDefs.BubbleType type, int column) {
		grid.setBubble(StageGridTests.makeBubble(type), 0, column);
	}

	[Fact]
	public void DrawsTheColoursOnTheStageAndNoOther() {
		put(GameDefs.BubbleType.BubbleTypeBaloonRed, 0);
		put(GameDefs.BubbleType.BubbleTypeBaloonGreen, 1);
		put(GameDefs.BubbleType.BubbleTypeBaloonYellow, 2);
		// Stone is on the stage but must never be drawn.
		put(GameDefs.BubbleType.BubbleTypeBaloonStone, 3);

		HashSet<GameDefs.BubbleType> drawn = new HashSet<GameDefs.BubbleType>();
		// 200 draws are enough to meet each of the three colours.
		for (int i = 0; i < 200; i++) {
			drawn.Add(clip.popBubble());
		}

		Assert.Equal(new HashSet<GameDefs.BubbleType> { GameDefs.BubbleType.BubbleTypeBaloonRed, GameDefs.BubbleType.BubbleTypeBaloonGreen, GameDefs.BubbleType.BubbleTypeBaloonYellow }, drawn);
	}

	[Fact]
	public void WithTwoColoursLeftNeverDrawsOneTwiceInARow() {
		// Red twice and black once make two colours, so every draw must differ from the one
		// before.
		put(GameDefs.BubbleType.BubbleTypeBaloonRed, 0);
		put(GameDefs.BubbleType.BubbleTypeBaloonRed, 1);
		put(GameDefs.BubbleType.BubbleTypeBaloonBlack, 2);

		GameDefs.BubbleType last = clip.popBubble();
		for (int i = 0; i < 50; i++) {
			GameDefs.BubbleType next = clip.popBubble();
			Assert.NotEqual(last, next);
			last = next;
		}
	}
}
