/*
 * Holds constants shared by the whole game: debug bit flags, physics layer names, layout and
 * timing tuning, scoring values, enums for results, modes and bubble types, and a table of
 * per-type properties. Game reads the row and column counts, padding, visible-row limits and
 * arcade fall values while loading a level, and it reads BubbleTypeInfos when shuffling colors.
 * The table and the BubbleType enum must keep the same order and length, because types are turned
 * into indexes with a plain cast. Apart from the static arrays, everything is const.
 */
using System;
using UnityEngine;

public class GameDefs {
	/// <summary>
	/// Each flag is its own power of two, from 2 up to 16384, so several can be OR-ed into one int;
	/// bits 0 and 10 are not given a name.
	/// </summary>
	public const int GameDebugFlagDebugPhysics = (1 << 1);
	public const int GameDebugFlagDebugMessenger = (1 << 2);
	public const int GameDebugFlagShowFPS = (1 << 3);
	public const int GameDebugFlagUseTestingLevels = (1 << 4);
	public const int GameDebugFlagUnlockAllLevels = (1 << 5);
	public const int GameDebugFlagShowMoreLevelStats = (1 << 6);
	public const int GameDebugFlagSendLevelStatsToServer = (1 << 7);
	public const int GameDebugFlagShowAlwaysBouncingTargettingLine = (1 << 8);
	public const int GameDebugFlagDebugAds = (1 << 9);
	public const int GameDebugFlagTestIslandUnlock = (1 << 11);
	public const int GameDebugFlagTestStagesUnlock = (1 << 12);
	public const int GameDebugFlagDisableAds = (1 << 13);
	public const int GameDebugFlagDebugTMXRead = (1 << 14);

	/// <summary>
	/// With 0, no flag bit is set, so any test of the form (GameDebugFlags &amp; flag) != 0 is
	/// false for every flag above.
	/// </summary>
	public const int GameDebugFlags = 0;
	

	/// <summary>
	/// Physics layers are referred to by name as strings.
	/// </summary>
	public const string PhysicsLayerBullet = "Bullet";
	public const string PhysicsLayerStage = "Stage";
	public const string PhysicsLayerWall = "Wall";
	public const string PhysicsLayerBarrier = "Barrier";
	public const string PhysicsLayerDead = "Dead";

	/// <summary>
	/// 100 pixels per world unit, which is also Unity's default; Game.loadLevel divides by each
	/// sprite's own pixelsPerUnit instead.
	/// </summary>
	public const int SpritePixelsPesUnit = 100;

	/// <summary>
	/// These make a 3:4 portrait aspect ratio.
	/// </summary>
	public const int SpriteDesignedWidth = 768;
	public const int SpriteDesignedHeight = 1024;

	public const float CarouselMinPanDistance = 0.4f;
	public const float CarouselMaxTapDistance = 0.4f;

	/// <summary>
	/// One third and one sixth of a second.
	/// </summary>
	public const float GameSummaryStageWhooshDelay = 0.333f;
	public const float GameSummaryHitEffectDelay = 0.166666667f;
	public const float GameSummaryNewHighscoreHitEffectDelay = 0.166666667f;

	public const int InitialStarsToUnlockLevels = 10;

	/// <summary>
	/// String keys for level properties.
	/// </summary>
	public const string LevelPropertyShootingBubblesCount = "ShootingBubblesCount";
	public const string LevelPropertyScoreRequiredToCollect3Stars = "ScoreRequiredToCollect3Stars";
	public const string LevelPropertyScoreRequiredToCollect2Stars = "ScoreRequiredToCollect2Stars";
	public const string LevelPropertyVersion = "Version";
	
	/// <summary>
	/// Game.loadLevel builds the stage height from 17 rows and the width from 11 columns, and
	/// passes the column count to the Stage.
	/// </summary>
	public const int StageRows = 17;
	public const int StageColumns = 11;
	/// <summary>
	/// These work out to 11 and 13. In puzzle mode both visible-row limits are held at 11 while
	/// parsing, then the maximum is raised to 13.
	/// </summary>
	public const int StageMinRows = StageRows - 6;
	public const int StageMaxRows = StageRows - 4;
	public const float StageGleamInterval = 5.0f;
	public const int StageMinBubblesInDeadGroup = 3;
	public const int StageMinBubblesInDeadWobbleGroup = 2;
	public const float StageAttachBubbleTime = 0.08f;
	public const int StageBumpRadius = 2;
	public const float StageBumpLengthInPercentOfBubbleRadius = 0.2f;
	public const float StageBumpTime1 = 0.05f;
	public const float StageBumpTime2 = 0.13f;
	public const int StageFirstVisibleRow = -8;
	public const float StageIntroductionDelayPuzzle = 0.0f;
	/// <summary>
	/// The arcade introduction waits one second; the puzzle one does not wait.
	/// </summary>
	public const float StageIntroductionDelayArcade = 1.0f;
	public const float StageIntroductionSpeed = 5.0f;
	
	public const float BubbleBodyScale = 0.5f;
	
	public const float ShootingBubbleFlyAwayAngle = 60.0f;
	public const float ShootingBubbleFlyAwaySpeed = 20.0f;
	public const float ShootingBubbleFlyAwayGravityScale = 1.0f;
	public const float ShootingBubbleSpeed = 10.0f;
	
	/// <summary>
	/// ±60 degrees converted to radians, about ±1.047. CannonBurstSpreadAngle and
	/// ShootingBubbleFlyAwayAngle below are left in degrees.
	/// </summary>
	public const float CannonMinAngle = -60.0f * (float)(Math.PI/180.0);
	public const float CannonMaxAngle = 60.0f * (float)(Math.PI/180.0);
	public const float CannonBurstSpreadAngle = 30.0f;
	public const int CannonDrawBubblesFromFrontRowsCount = 0;
	public const bool CannonDrawTakesNumberOfBubblesOnStageIntoAccount = true;
	public const int CannonMaxSameBubbles = 1;
	public const int CannonSwapsBeforeHidingArrowHint = 3;

	public const float ShootAndDestroyBubbleSpeedRatio = 0.5f;
	public const float ShootAndDestroyWaitTimeStart = 0.35f;
	public const float ShootAndDestroyWaitTimeVariance = 0.3f;

	public const float StageBubbleSizeInset = 2.0f;
	public const float StageBubbleSpacingXInPercentOfBubbleWidth = 0.0f;
	public const float StageBubbleSpacingYInPercentOfBubbleHeight = 0.0f;
	/// <summary>
	/// Game.loadLevel multiplies this directly by the bubble width, so 0.1 adds one tenth of a
	/// bubble; the other "InPercentOf" values nearby are plain fractions in the same way.
	/// </summary>
	public const float StagePaddingHorizonalInPercentOfBubbleWidth = 0.1f;
	public const float StageRowHeightInPercentOfBubbleHeight = 0.85f;
	/// <summary>
	/// In arcade mode, loadLevel copies these three into the stage's bubbles manager once the level
	/// is parsed.
	/// </summary>
	public const float StageArcadeFallSpeed = 0.125f;
	public const int StageArcadeFastFallMaxRows = 3;
	public const float StageArcadeFastFallMultiplier = 4.0f;

	/// <summary>
	/// The order Start, Won, Lost matches the columns of GameEnvironmentsSounds, and the count of 3
	/// equals the number of columns.
	/// </summary>
	public enum GameEnvironmentSoundType
	{
		GameEnvironmentSoundTypeStart,
		GameEnvironmentSoundTypeWon,
		GameEnvironmentSoundTypeLost,

		GameEnvironmentSoundTypesCount
	}

	/// <summary>
	/// NoMoreShootingBubbles follows Win and so equals 1. Game casts paramI1 of a game-over message
	/// straight into this enum.
	/// </summary>
	public enum GameResult
	{
		GameResultMinusOne_ = -1,
		GameResultStageResolved = 0,
		GameResultWin = GameResultStageResolved,
		GameResultNoMoreShootingBubbles,
	}

	/// <summary>
	/// Values run from 0 to 3 in the order listed.
	/// </summary>
	public enum GameLevelsUnlockFlag {
		GameLevelsUnlockFlagNull,
		GameLevelsUnlockFlagNothingHappend,
		GameLevelsUnlockFlagNewStagesUnlocked,
		GameLevelsUnlockFlagNewIslandUnlocked
	}

	/// <summary>
	/// Puzzle is 0 and Arcade is 1; Game branches on these when setting up clips, barriers, rows
	/// and bonuses.
	/// </summary>
	public enum GameMode {
		GameModePuzzle,
		GameModeArcade
	};

		
	/// <summary>
	/// The real types run from 0 to 19, so BubbleTypesCount is 20 and BubbleTypeMAX is the same
	/// value. BubbleTypeMinusOne_ is given -1 explicitly, so placing it last does not shift any
	/// other value. A new type must go before BubbleTypesCount, and a matching entry must be added
	/// to BubbleTypeInfos.
	/// </summary>
	public enum BubbleType {
		BubbleTypeBaloonBlack,
		BubbleTypeBaloonDeepblue,
		BubbleTypeBaloonGreen,
		BubbleTypeBaloonOrange,
		BubbleTypeBaloonRed,
		BubbleTypeBaloonPurple,
		BubbleTypeBaloonTurquoise,
		BubbleTypeBaloonYellow,
		BubbleTypeBaloonStone,
		BubbleTypeBaloonRandom,
		BubbleTypePowerupBouncingLine,
		BubbleTypePowerupDynamite,
		BubbleTypePowerupLaser,
		BubbleTypePowerupRainbowBubble,
		BubbleTypePowerupBonus,
		BubbleTypePin,
		BubbleTypeBaloonRainbow,
		BubbleTypeBaloonDynamite,
		BubbleTypeBaloonLaser,
		BubbleTypePowerupPause,
		BubbleTypesCount,
		BubbleTypeMAX = BubbleTypesCount,
		BubbleTypeMinusOne_ = -1,
	};

	/// <summary>
	/// The types form the half-open range from Black up to, but not including, Count: 20 values.
	/// </summary>
	public const BubbleType BubbleTypesStart = BubbleType.BubbleTypeBaloonBlack;
	public const BubbleType BubbleTypesEnd = BubbleType.BubbleTypesCount;
	public const int NumberOfBubbleTypes = (int)BubbleType.BubbleTypesCount;

	/// <summary>
	/// One record of yes-or-no rules per bubble type plus its gleam style. Game reads
	/// participateInInitialMixing to decide which colors get shuffled.
	/// </summary>
	public class BubbleTypeInfo {
		public bool participateInInitialMixing;
		public bool canBeDrawnForShootingInPuzzle;
		public bool shouldBeReplacedIfNotExistOnStage;
		public bool imitatedByRainbowBubble;
		public bool canReplaceRandomBubble;
		public bool collidesWithShootingBubble;
		public bool mustBeDestroyedToCompleteLevel;
		public bool resistantToStageBump;
		public bool resistantToDynamite;
		public bool resistantToLaser;

		public BubbleGleamType gleamType;

		/// <summary>
		/// Every argument is a positional bool in field order, so swapping two of them still
		/// compiles and silently changes a type's rules.
		/// </summary>
		public BubbleTypeInfo(bool participateInInitialMixing, bool canBeDrawnForShootingInPuzzle, bool shouldBeReplacedIfNotExistOnStage, bool imitatedByRainbowBubble, bool canReplaceRandomBubble, bool collidesWithShootingBubble, bool mustBeDestroyedToCompleteLevel, bool resistantToStageBump, bool resistantToDynamite, bool resistantToLaser, BubbleGleamType gleamType)
		{
			this.participateInInitialMixing = participateInInitialMixing;
			this.canBeDrawnForShootingInPuzzle = canBeDrawnForShootingInPuzzle;
			this.shouldBeReplacedIfNotExistOnStage = shouldBeReplacedIfNotExistOnStage;
			this.imitatedByRainbowBubble = imitatedByRainbowBubble;
			this.canReplaceRandomBubble = canReplaceRandomBubble;
			this.collidesWithShootingBubble = collidesWithShootingBubble;
			this.mustBeDestroyedToCompleteLevel = mustBeDestroyedToCompleteLevel;
			this.resistantToStageBump = resistantToStageBump;
			this.resistantToDynamite = resistantToDynamite;
			this.resistantToLaser = resistantToLaser;
			this.gleamType = gleamType;
		}
	}

	/// <summary>
	/// Normal is 0 and Powerup is 1.
	/// </summary>
	public enum BubbleGleamType {
		BubbleGleamTypeNormal,
		BubbleGleamTypePowerup
	};

	/// <summary>
	/// Twenty entries in BubbleType order, read by a plain (int) cast. The eight plain colors alone
	/// set the five mixing and replacement flags. Stone, Random and the rainbow, dynamite and laser
	/// balloons only collide and must be destroyed. The six power-up entries do not collide, must
	/// be destroyed and use the power-up gleam. Pin is the only entry not needed to finish a level
	/// and the only one resistant to bumps, dynamite and lasers.
	/// </summary>
	public static readonly BubbleTypeInfo[] BubbleTypeInfos = {
		new BubbleTypeInfo( // BubbleTypeBaloonBlack
			true, //participateInInitialMixing
			true, //canBeDrawnForShootingInPuzzle
			true, //shouldBeReplacedIfNotExistOnStage
			true, //imitatedByRainbowBubble
			true, //canReplaceRandomBubble
			true, //collidesWithShootingBubble
			true, //mustBeDestroyedToCompleteLevel
			false, //resistantToStageBump
			false, //resistantToDynamite
			false, //resistantToLaser
			BubbleGleamType.BubbleGleamTypeNormal
		),
		new BubbleTypeInfo( // BubbleTypeBaloonDeepblue
			true, //participateInInitialMixing
			true, //canBeDrawnForShootingInPuzzle
			true, //shouldBeReplacedIfNotExistOnStage
			true, //imitatedByRainbowBubble
			true, //canReplaceRandomBubble
			true, //collidesWithShootingBubble
			true, //mustBeDestroyedToCompleteLevel
			false, //resistantToStageBump
			false, //resistantToDynamite
			false, //resistantToLaser
			BubbleGleamType.BubbleGleamTypeNormal
		),
		new BubbleTypeInfo( // BubbleTypeBaloonGreen
			true, //participateInInitialMixing
			true, //canBeDrawnForShootingInPuzzle
			true, //shouldBeReplacedIfNotExistOnStage
			true, //imitatedByRainbowBubble
			true, //canReplaceRandomBubble
			true, //collidesWithShootingBubble
			true, //mustBeDestroyedToCompleteLevel
			false, //resistantToStageBump
			false, //resistantToDynamite
			false, //resistantToLaser
			BubbleGleamType.BubbleGleamTypeNormal
		),
		new BubbleTypeInfo( // BubbleTypeBaloonOrange
			true, //participateInInitialMixing
			true, //canBeDrawnForShootingInPuzzle
			true, //shouldBeReplacedIfNotExistOnStage
			true, //imitatedByRainbowBubble
			true, //canReplaceRandomBubble
			true, //collidesWithShootingBubble
			true, //mustBeDestroyedToCompleteLevel
			false, //resistantToStageBump
			false, //resistantToDynamite
			false, //resistantToLaser
			BubbleGleamType.BubbleGleamTypeNormal
		),
		new BubbleTypeInfo( // BubbleTypeBaloonRed
			true, //participateInInitialMixing
			true, //canBeDrawnForShootingInPuzzle
			true, //shouldBeReplacedIfNotExistOnStage
			true, //imitatedByRainbowBubble
			true, //canReplaceRandomBubble
			true, //collidesWithShootingBubble
			true, //mustBeDestroyedToCompleteLevel
			false, //resistantToStageBump
			false, //resistantToDynamite
			false, //resistantToLaser
			BubbleGleamType.BubbleGleamTypeNormal
		),
		new BubbleTypeInfo( // BubbleTypeBaloonPurple
			true, //participateInInitialMixing
			true, //canBeDrawnForShootingInPuzzle
			true, //shouldBeReplacedIfNotExistOnStage
			true, //imitatedByRainbowBubble
			true, //canReplaceRandomBubble
			true, //collidesWithShootingBubble
			true, //mustBeDestroyedToCompleteLevel
			false, //resistantToStageBump
			false, //resistantToDynamite
			false, //resistantToLaser
			BubbleGleamType.BubbleGleamTypeNormal
		),
		new BubbleTypeInfo( // BubbleTypeBaloonTurquoise
			true, //participateInInitialMixing
			true, //canBeDrawnForShootingInPuzzle
			true, //shouldBeReplacedIfNotExistOnStage
			true, //imitatedByRainbowBubble
			true, //canReplaceRandomBubble
			true, //collidesWithShootingBubble
			true, //mustBeDestroyedToCompleteLevel
			false, //resistantToStageBump
			false, //resistantToDynamite
			false, //resistantToLaser
			BubbleGleamType.BubbleGleamTypeNormal
		),
		new BubbleTypeInfo( // BubbleTypeBaloonYellow
			true, //participateInInitialMixing
			true, //canBeDrawnForShootingInPuzzle
			true, //shouldBeReplacedIfNotExistOnStage
			true, //imitatedByRainbowBubble
			true, //canReplaceRandomBubble
			true, //collidesWithShootingBubble
			true, //mustBeDestroyedToCompleteLevel
			false, //resistantToStageBump
			false, //resistantToDynamite
			false, //resistantToLaser
			BubbleGleamType.BubbleGleamTypeNormal
		),
		new BubbleTypeInfo( // BubbleTypeBaloonStone
			false, //participateInInitialMixing
			false, //canBeDrawnForShootingInPuzzle
			false, //shouldBeReplacedIfNotExistOnStage
			false, //imitatedByRainbowBubble
			false, //canReplaceRandomBubble
			true, //collidesWithShootingBubble
			true, //mustBeDestroyedToCompleteLevel
			false, //resistantToStageBump
			false, //resistantToDynamite
			false, //resistantToLaser
			BubbleGleamType.BubbleGleamTypeNormal
		),
		new BubbleTypeInfo( // BubbleTypeBaloonRandom
			false, //participateInInitialMixing
			false, //canBeDrawnForShootingInPuzzle
			false, //shouldBeReplacedIfNotExistOnStage
			false, //imitatedByRainbowBubble
			false, //canReplaceRandomBubble
			true, //collidesWithShootingBubble
			true, //mustBeDestroyedToCompleteLevel
			false, //resistantToStageBump
			false, //resistantToDynamite
			false, //resistantToLaser
			BubbleGleamType.BubbleGleamTypeNormal
		),
		new BubbleTypeInfo( // BubbleTypePowerupBouncingLine
			false, //participateInInitialMixing
			false, //canBeDrawnForShootingInPuzzle
			false, //shouldBeReplacedIfNotExistOnStage
			false, //imitatedByRainbowBubble
			false, //canReplaceRandomBubble
			false, //collidesWithShootingBubble
			true, //mustBeDestroyedToCompleteLevel
			false, //resistantToStageBump
			false, //resistantToDynamite
			false, //resistantToLaser
			BubbleGleamType.BubbleGleamTypePowerup
		),
		new BubbleTypeInfo( // BubbleTypePowerupDynamite
			false, //participateInInitialMixing
			false, //canBeDrawnForShootingInPuzzle
			false, //shouldBeReplacedIfNotExistOnStage
			false, //imitatedByRainbowBubble
			false, //canReplaceRandomBubble
			false, //collidesWithShootingBubble
			true, //mustBeDestroyedToCompleteLevel
			false, //resistantToStageBump
			false, //resistantToDynamite
			false, //resistantToLaser
			BubbleGleamType.BubbleGleamTypePowerup
		),
		new BubbleTypeInfo( // BubbleTypePowerupLaser
			false, //participateInInitialMixing
			false, //canBeDrawnForShootingInPuzzle
			false, //shouldBeReplacedIfNotExistOnStage
			false, //imitatedByRainbowBubble
			false, //canReplaceRandomBubble
			false, //collidesWithShootingBubble
			true, //mustBeDestroyedToCompleteLevel
			false, //resistantToStageBump
			false, //resistantToDynamite
			false, //resistantToLaser
			BubbleGleamType.BubbleGleamTypePowerup
		),
		new BubbleTypeInfo( // BubbleTypePowerupRainbowBubble
			false, //participateInInitialMixing
			false, //canBeDrawnForShootingInPuzzle
			false, //shouldBeReplacedIfNotExistOnStage
			false, //imitatedByRainbowBubble
			false, //canReplaceRandomBubble
			false, //collidesWithShootingBubble
			true, //mustBeDestroyedToCompleteLevel
			false, //resistantToStageBump
			false, //resistantToDynamite
			false, //resistantToLaser
			BubbleGleamType.BubbleGleamTypePowerup
		),
		new BubbleTypeInfo( // BubbleTypePowerupBonus
			false, //participateInInitialMixing
			false, //canBeDrawnForShootingInPuzzle
			false, //shouldBeReplacedIfNotExistOnStage
			false, //imitatedByRainbowBubble
			false, //canReplaceRandomBubble
			false, //collidesWithShootingBubble
			true, //mustBeDestroyedToCompleteLevel
			false, //resistantToStageBump
			false, //resistantToDynamite
			false, //resistantToLaser
			BubbleGleamType.BubbleGleamTypePowerup
		),
		new BubbleTypeInfo( // BubbleTypePin
			false, //participateInInitialMixing
			false, //canBeDrawnForShootingInPuzzle
			false, //shouldBeReplacedIfNotExistOnStage
			false, //imitatedByRainbowBubble
			false, //canReplaceRandomBubble
			true, //collidesWithShootingBubble
			false, //mustBeDestroyedToCompleteLevel
			true, //resistantToStageBump
			true, //resistantToDynamite
			true, //resistantToLaser
			BubbleGleamType.BubbleGleamTypeNormal
		),
		new BubbleTypeInfo( // BubbleTypeBaloonRainbow
			false, //participateInInitialMixing
			false, //canBeDrawnForShootingInPuzzle
			false, //shouldBeReplacedIfNotExistOnStage
			false, //imitatedByRainbowBubble
			false, //canReplaceRandomBubble
			true, //collidesWithShootingBubble
			true, //mustBeDestroyedToCompleteLevel
			false, //resistantToStageBump
			false, //resistantToDynamite
			false, //resistantToLaser
			BubbleGleamType.BubbleGleamTypeNormal
		),
		new BubbleTypeInfo( // BubbleTypeBaloonDynamite
			false, //participateInInitialMixing
			false, //canBeDrawnForShootingInPuzzle
			false, //shouldBeReplacedIfNotExistOnStage
			false, //imitatedByRainbowBubble
			false, //canReplaceRandomBubble
			true, //collidesWithShootingBubble
			true, //mustBeDestroyedToCompleteLevel
			false, //resistantToStageBump
			false, //resistantToDynamite
			false, //resistantToLaser
			BubbleGleamType.BubbleGleamTypeNormal
		),
		new BubbleTypeInfo( // BubbleTypeBaloonLaser
			false, //participateInInitialMixing
			false, //canBeDrawnForShootingInPuzzle
			false, //shouldBeReplacedIfNotExistOnStage
			false, //imitatedByRainbowBubble
			false, //canReplaceRandomBubble
			true, //collidesWithShootingBubble
			true, //mustBeDestroyedToCompleteLevel
			false, //resistantToStageBump
			false, //resistantToDynamite
			false, //resistantToLaser
			BubbleGleamType.BubbleGleamTypeNormal
		),
		new BubbleTypeInfo( // BubbleTypePowerupPause
			false, //participateInInitialMixing
			false, //canBeDrawnForShootingInPuzzle
			false, //shouldBeReplacedIfNotExistOnStage
			false, //imitatedByRainbowBubble
			false, //canReplaceRandomBubble
			false, //collidesWithShootingBubble
			true, //mustBeDestroyedToCompleteLevel
			false, //resistantToStageBump
			false, //resistantToDynamite
			false, //resistantToLaser
			BubbleGleamType.BubbleGleamTypePowerup
		)
	};

	/// <summary>
	/// Scores are whole points; the bonus bubble is worth 100 times a single bubble.
	/// </summary>
	public const int ScoreForBubble = 10;
	public const int ScoreForUnusedBubble = 50;
	public const int ScoreComboBonusBubbleScore = 50;
	public const int ScoreDropBonusBubbleScore = 100;
	public const int ScoreScoreBonusForBonusBubble = 10;
	public const int ScoreForBonusBubble = 1000;

	/// <summary>
	/// Matches the four entries in each per-environment array below; index i refers to the same
	/// environment in every one of them.
	/// </summary>
	public const int GameEnvironmentsCount = 4;
	public static String[] GameSummaryHitEffectsFiles = {"summary_hit_lo", "summary_hit_med", "summary_hit_hi"};
	public static String[] GameEnvironmentPauseMenuLoadingNodesFiles = { "Prefabs/Environment/Castle/LoadingStripeCastle", "Prefabs/Environment/Woods/LoadingStripeWoods", "Prefabs/Environment/Rocks/LoadingStripeRocks", "Prefabs/Environment/Crystal/LoadingStripeCrystal" };
	public static String[] HudStripeNames = { "HudStripeCastle", "HudStripeCastle", "HudStripeCastle", "HudStripeCastle" };
	/// <summary>
	/// Indexed as [environment, GameEnvironmentSoundType], giving four rows of three sound names.
	/// </summary>
	public static String[,] GameEnvironmentsSounds = { {"env_castle_start", "env_castle_won", "env_castle_lost"}, {"env_forest_start", "env_forest_won", "env_forest_lost"}, {"env_rocks_start", "env_rocks_won", "env_rocks_lost"}, {"env_crystals_start", "env_crystals_won", "env_crystals_lost"} };
	/// <summary>
	/// Unlike the arrays above, this one is readonly, so the field cannot be pointed at another
	/// array, though its elements can still be changed.
	/// </summary>
	public static readonly String[] GameEnvironmentFiles = { "GameSceneCastle", "GameSceneWoods", "GameSceneRocks", "GameSceneCrystal" }; // Unity parses scene's name String
	/// <summary>
	/// The same reach, 2, as StageBumpRadius.
	/// </summary>
	public const int ShootingBubbleDynamiteRange = 2;

}
