/*
 * Tests the grid's neighbour rules on bubbles placed by hand: colour groups, bubbles left floating
 * once their hold is gone, the rainbow matching any colour, the boring check and the last-row
 * lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Rows: row 0 is not indented, so bubble (0,c) touches (1,c-1) and (1,c); (1,c) touches (2,c) and (2,c+1).
[Collection("Engine")]
public class StageGridTests {
	const GameDefs.BubbleType Red = GameDefs.BubbleType.BubbleTypeBaloonRed;
	const GameDefs.BubbleType Green = GameDefs.BubbleType.BubbleTypeBaloonGreen;
	const GameDefs.BubbleType Black = GameDefs.BubbleType.BubbleTypeBaloonBlack;

	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts on an empty grid.
	/// </summary>
	StageGrid grid = new StageGrid(11, false);

	public StageGridTests() {
		Engine.Boot(LevelParserTests.DataFolder, null);
	}

	// a bubble entity with the node its Type needs
	public static Bubble makeBubble(GameDefs.BubbleType type) {
		// Kept inactive so the Game component added to it does not awake; it only serves as the
		// node's game, with no stage sprites.
		GameObject gameObject = new GameObject("Game");
		gameObject.SetActive(false);
		Game game = gameObject.AddComponent<Game>();
		game.stageSprites = new Sprite[0];
		Bubble bubble = new Bubble();
		bubble.node = new GameObject("Bubble").AddComponent<SceneNodeBubbleNode>();
		bubble.node.bubbleSprite = bubble.node.gameObject.AddComponent<SpriteRenderer>();
		bubble.node.game = game;
		bubble.Type = type;
		return bubble;
	}

	Bubble put(GameDefs.BubbleType type, int row, int column) {
		Bubble bubble = makeBubble(type);
		grid.setBubble(bubble, row, column);
		return bubble;
	}

	[Fact]
	public void GroupHoldsTouchingBubblesOfOneColour() {
		Bubble a = put(Red, 0, 0), b = put(Red, 0, 1), c = put(Red, 1, 0);
		put(Black, 0, 2);
		put(Red, 0, 3);

		// The Black at (0,2) cuts off the Red at (0,3), so only (0,1) and (1,0) join the start.
		List<Bubble> group = grid.bubbleGroupStartingAt(null, 0, 0);

		Assert.Equal(3, group.Count);
		Assert.Contains(a, group);
		Assert.Contains(b, group);
		Assert.Contains(c, group);
	}

	[Fact]
	public void BubblesLeftWithoutHoldAreFloating() {
		put(Red, 0, 0);
		Bubble middle = put(Black, 1, 0);
		Bubble hanging = put(Green, 2, 1);
		Assert.Empty(grid.floatingBubbles());

		// The Black at (1,0) is the Green's only link to row 0, through (2,1).
		grid.unsetBubble(middle);

		Assert.Equal(new[] { hanging }, grid.floatingBubbles());
	}

	[Fact]
	public void RainbowMatchesEveryColour() {
		put(Red, 0, 0);
		Bubble rainbow = put(GameDefs.BubbleType.BubbleTypeBaloonRainbow, 0, 1);
		put(Red, 0, 2);
		put(GameDefs.BubbleType.BubbleTypeBaloonStone, 1, 1);

		// The Stone at (1,1) touches the rainbow but is not pulled in; asked for Green, the
		// rainbow stands alone.
		List<Bubble> group = grid.bubbleGroupStartingAtRow(0, 1, Red);

		Assert.Equal(3, group.Count);
		Assert.Contains(rainbow, group);
		Assert.Single(grid.bubbleGroupStartingAtRow(0, 1, Green));
	}

	[Fact]
	public void BoringWhenOnlySeparateBubblesInTheTopRowAreLeft() {
		put(Red, 0, 0);
		put(Black, 0, 2);
		put(Red, 0, 4);
		Assert.True(grid.boring());

		Bubble below = put(Green, 1, 4);
		Assert.False(grid.boring());

		grid.unsetBubble(below);
		// Two touching Reds in the top row also end the boring state, even with nothing below
		// them.
		put(Red, 0, 5);
		Assert.False(grid.boring());
	}

	[Fact]
	public void LastRowOfAnEmptiedGridHasNoBubble() {
		Bubble top = put(Red, 0, 0), below = put(Green, 1, 0);
		Assert.Equal(below, grid.anyBubbleInLastRow());

		grid.unsetBubble(below);
		grid.unsetBubble(top);

		Assert.Null(grid.anyBubbleInLastRow());
	}
}
