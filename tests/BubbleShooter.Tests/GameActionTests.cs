/*
 * Checks the GameAction combinators sequence, race, parallel and repeat-while by running them on
 * the booted engine and logging, through mark, the time at which each block fires.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Actions run by GameActionManager's frames; log holds "name@seconds" when each block runs.
[Collection("Engine")]
public class GameActionTests {
	List<string> log = new List<string>();

	public GameActionTests() {
		Engine.Boot(LevelParserTests.DataFolder, null);
	}

	GameAction mark(string name) {
		// Time.time is rounded to tenths so that frame steps vanish: 0.5004 s gives round(5.004) /
		// 10 = 0.5.
		return GABlock.actionWithBlock(() => log.Add(name + "@" + Mathf.Round(Time.time * 10f) / 10f));
	}

	[Fact]
	public void SequenceRunsItsActionsOneAfterAnother() {
		// The delays add up: a fires at 0.5 s and b at 0.5 + 0.3 = 0.8 s.
		GameAction sequence = GASequence.sequenceWithActions(GADelay.actionWithDuration(0.5f), mark("a"), GADelay.actionWithDuration(0.3f), mark("b"));
		sequence.run();
		Engine.Run(1.5f);

		Assert.Equal(new[] { "a@0.5", "b@0.8" }, log);
		Assert.False(sequence.running);
	}

	[Fact]
	public void SequenceOrRaceOfOneActionIsThatAction() {
		GASequence.sequenceWithActions(mark("sequence")).run();
		GARace.raceWithActions(mark("race")).run();
		Engine.Run(0.5f);

		// A one-action sequence or race runs its block in the first frame, at time 0, in the order
		// the two were started.
		Assert.Equal(new[] { "sequence@0", "race@0" }, log);
	}

	[Fact]
	public void ParallelFinishesWithItsLongestAction() {
		GameAction parallel = GAParallel.parallelWithActions(
			GASequence.sequenceWithActions(GADelay.actionWithDuration(0.6f), mark("long")),
			GASequence.sequenceWithActions(GADelay.actionWithDuration(0.2f), mark("short")));
		GASequence.sequenceWithActions(parallel, mark("done")).run();
		Engine.Run(1.5f);

		// The short branch logs first, at 0.2. The parallel ends with the long branch at 0.6, and
		// the outer sequence's next block runs in that same frame.
		Assert.Equal(new[] { "short@0.2", "long@0.6", "done@0.6" }, log);
	}

	[Fact]
	public void RepeatWhileRunsItsActionWhileThePredicateHolds() {
		int count = 0;
		// Each pass waits 0.2 s, counts up, then logs. After the third tick at 0.6 the count is 3,
		// the predicate fails and "done" follows at once.
		GameAction repeat = GARepeatWhile.actionWithPredicate(() => count < 3,
			GASequence.sequenceWithActions(GADelay.actionWithDuration(0.2f), GABlock.actionWithBlock(() => count++), mark("tick")));
		GASequence.sequenceWithActions(repeat, mark("done")).run();
		Engine.Run(1.5f);

		Assert.Equal(new[] { "tick@0.2", "tick@0.4", "tick@0.6", "done@0.6" }, log);

		// a predicate false from the start finishes it at once
		GameAction never = GARepeatWhile.actionWithPredicate(() => false, mark("never"));
		GASequence.sequenceWithActions(never, mark("after")).run();
		Engine.Run(0.5f);

		// The first run took the time to 1.5 s and left four entries, so the fifth is "after",
		// logged with no wait.
		Assert.Equal("after@1.5", log[4]);
		Assert.False(never.running);
	}
}
