/*
 * Feeds levels through ModulesGameLevelParser with this class as its delegate, collecting each
 * bubble's type, row and column and the reported count. It checks that all three encodings give
 * the same map, and that a database marks a level without a file as not available.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// TMX levels in Data/Level: PuzzleEnv1Level01 gzip, PuzzleEnv1Level02 zlib, ArcadeLevel001 plain base64, the same map.
[Collection("Engine")]
public class LevelParserTests : ModulesGameLevelParserDelegate {
	/// <summary>
	/// The data folder under the test assembly's base directory; the other test classes boot the
	/// engine on it too.
	/// </summary>
	public static readonly string DataFolder = Path.Combine(AppContext.BaseDirectory, "Data");

	List<(GameDefs.BubbleType, int, int)> bubbles = new List<(GameDefs.BubbleType, int, int)>();
	int bubblesCount;

	/// <summary>
	/// The parser calls this for each bubble in the order it reads them, and the test compares that
	/// order.
	/// </summary>
	void ModulesGameLevelParserDelegate.levelParserDidReadBubbleWithType(ModulesGameLevelParser levelParser, GameDefs.BubbleType bubbleType, int row, int column) {
		bubbles.Add((bubbleType, row, column));
	}

	void ModulesGameLevelParserDelegate.levelParserDidReadBubblesCount(ModulesGameLevelParser levelParser, int count) {
		bubblesCount = count;
	}

	[Theory]
	[InlineData("PuzzleEnv1Level01")]
	[InlineData("PuzzleEnv1Level02")]
	[InlineData("ArcadeLevel001")]
	public void ParserGivesBubbleTypesAtRowsAndColumns(string level) {
		// The engine is booted before parsing in every case of the theory.
		Engine.Boot(DataFolder, null);
		ModulesGameLevelParser parser = ModulesGameLevelParser.levelParser();
		parser.target = this;
		parser.parseLevelFromTMXFile(level);

		// The count arrives through its own callback and is checked apart from the seven listed
		// bubbles.
		Assert.Equal(23, bubblesCount);
		Assert.Equal(new[] {
			(GameDefs.BubbleType.BubbleTypeBaloonBlack, 0, 0),
			(GameDefs.BubbleType.BubbleTypeBaloonBlack, 0, 1),
			(GameDefs.BubbleType.BubbleTypeBaloonGreen, 0, 2),
			(GameDefs.BubbleType.BubbleTypeBaloonYellow, 0, 10),
			(GameDefs.BubbleType.BubbleTypeBaloonStone, 1, 0),
			(GameDefs.BubbleType.BubbleTypeBaloonRainbow, 1, 5),
			(GameDefs.BubbleType.BubbleTypePin, 2, 3),
		}, bubbles);
	}

	[Fact]
	public void LevelWithoutFileIsNotAvailable() {
		Engine.Boot(DataFolder, null);
		ModulesGameDataBase dataBase = new ModulesGameDataBase();
		// Level03 has no file in Data/Level.
		dataBase.makeWithLevelsNames(new[] { "PuzzleEnv1Level01", "PuzzleEnv1Level03" });

		Assert.True(dataBase.levelsProperties["PuzzleEnv1Level01"].available);
		// The three-star threshold comes from the level's file.
		Assert.Equal(300, dataBase.levelsProperties["PuzzleEnv1Level01"].scoreRequiredToCollect3Stars);
		Assert.False(dataBase.levelsProperties["PuzzleEnv1Level03"].available);
	}
}
