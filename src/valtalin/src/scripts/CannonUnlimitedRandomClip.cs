/*
 * Endless bubble supply for the cannon. Types already held in an inner clip come out first; once
 * it is empty, a type is drawn at random, weighted by how many bubbles of each drawable type are
 * on the stage. popBubble tracks the current run of equal types, so drawBubble can exclude a type
 * once that run reaches the game's maximum.
 */
using System;
public class CannonUnlimitedRandomClip : CannonClip {
	private CannonNormalClip clip;
	private int numOfPoppedBubbles;
	private GameDefs.BubbleType lastBubbleType;
	private int lastBubbleTypeCount;

	public StageGrid stageGrid;

	public CannonUnlimitedRandomClip() {
		clip = new CannonNormalClip();
	}

	public override void pushBubble(GameDefs.BubbleType bubble) {
		clip.pushBubble(bubble);
		target.clipDidPushBubble(this, bubble);
	}

	public override GameDefs.BubbleType popBubble() {
		GameDefs.BubbleType retModelCannonShootingBubbleType;
		// Buffered types come first; a new type is drawn only when the inner clip is empty.
		if (!clip.empty()) {
			retModelCannonShootingBubbleType = clip.popBubble();
		} else {
			retModelCannonShootingBubbleType = drawBubble();
		}
		// The first pop starts a run of 1, an equal type extends the run, and any other type
		// restarts it at 1.
		if (numOfPoppedBubbles == 0) {
			lastBubbleType = retModelCannonShootingBubbleType;
			lastBubbleTypeCount = 1;
		} else if (lastBubbleType == retModelCannonShootingBubbleType) {
			lastBubbleTypeCount++;
		} else {
			lastBubbleType = retModelCannonShootingBubbleType;
			lastBubbleTypeCount = 1;
		}
		numOfPoppedBubbles++;
		return retModelCannonShootingBubbleType;
	}

	public override GameDefs.BubbleType peekBubble() {
		if (!clip.empty()) {
			return clip.peekBubble();
		}
		// Drawing on peek stores the type in the inner clip, so the following pop returns the same
		// type instead of drawing again.
		GameDefs.BubbleType type = drawBubble();
		clip.pushBubble(type);
		return type;
	}

	public override int numOfBubbles() {
		return int.MaxValue;
	}

	public override bool empty() {
		return false;
	}

	public override bool replaceInvalidBubbles() {
		// Swaps the next bubble when its type is marked for replacement and none of that type
		// remain on a non-empty stage; the popped bubble still counts toward run tracking.
		if (!empty() && stageGrid.gridBubbles.Count > 0 && GameDefs.BubbleTypeInfos[(int)peekBubble()].shouldBeReplacedIfNotExistOnStage && stageGrid.numberOfBubblesWithType(peekBubble()) == 0) {
			popBubble();
			pushBubble(drawBubble());
			return true;
		}
		return false;
	}

	private GameDefs.BubbleType drawBubble() {
		// sum for later calculations
		bool[] sampledShootingTypes = new bool[21];
		// The per-type arrays are sized 21, so NumberOfBubbleTypes must not exceed 21.
		int[] sampledTypes = new int[21];

		int numOfUsableTypes = 0;
		int sampledTypesSum = 0;
		// to run some prob we need first calculate num of types of bubbles
		int j = 0;
		for (; j < GameDefs.NumberOfBubbleTypes; j++) {
			sampledShootingTypes[j] = GameDefs.BubbleTypeInfos[j].canBeDrawnForShootingInPuzzle;
			sampledTypes[j] = (sampledShootingTypes[j] ? 1 : 0);
		}

		// only sample bubble types on puzzle if they exist.. Otherwise it
		// would artificialy decrease probability of other bubble types
		if (stageGrid.numberOfDrawableBubblesOnStage() > 0) {
			for (j = 0; j < GameDefs.NumberOfBubbleTypes; j++) {
				int bubblesWithTypeCount = stageGrid.numberOfBubblesWithType((GameDefs.BubbleType)j);
				// With drawable bubbles on the stage, a type is usable only if present, and its
				// weight is its stage count: 6 red and 2 blue give red 6/8 and blue 2/8. With none
				// on the stage, every shooting-drawable type has weight 1.
				sampledShootingTypes[j] = sampledShootingTypes[j] && bubblesWithTypeCount > 0;
				sampledTypes[j] = bubblesWithTypeCount;
			}
		}

		for (j = 0; j < GameDefs.NumberOfBubbleTypes; j++) {
			if (sampledShootingTypes[j]) {
				numOfUsableTypes++;
				sampledTypesSum += sampledTypes[j];
			}
		}

		// Once a type has come out CannonMaxSameBubbles times in a row, it is dropped from this
		// draw unless it is the only usable type.
		if (numOfPoppedBubbles > 0 && numOfUsableTypes > 1 && sampledShootingTypes[(int)lastBubbleType] && lastBubbleTypeCount >= GameDefs.CannonMaxSameBubbles) {
			sampledShootingTypes[(int)lastBubbleType] = false;
			numOfUsableTypes--;
			sampledTypesSum -= sampledTypes[(int)lastBubbleType];
		}

		// do the probability roll
		j = 0;
		// Range(0, sum) returns 0 to sum-1, and the loop subtracts weights until val falls inside
		// one. With weights 6 and 2, val 7 passes the first (7-6=1) and picks the second. The loop
		// relies on at least one usable type with positive weight.
		int val = UnityEngine.Random.Range(0, sampledTypesSum);
		for (j = 0; ; j++) {
			if (sampledShootingTypes[j]) {
				if (val < sampledTypes[j]) {
					break;
				}
				val -= sampledTypes[j];
			}
		}
		// return the selected type
		return (GameDefs.BubbleType)j;
	}
}
