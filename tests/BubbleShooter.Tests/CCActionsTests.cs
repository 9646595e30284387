/*
 * Drives actions through CCActions.Instance and moves time on with Engine.Run. The tests check
 * that a sequence runs its steps in order, that a rotation passes through the middle angle and
 * reaches its end, and that stopping by tag halts only the tagged action.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CCActionsTests {
	public CCActionsTests() {
		// xUnit makes a new instance for every test, so every test starts on a newly booted
		// engine.
		Engine.Boot(LevelParserTests.DataFolder, null);
	}

	[Fact]
	public void SequenceOfMoveAndBlockRunsToItsEnd() {
		Transform node = new GameObject("Node").transform;
		List<Vector3> seen = new List<Vector3>();
		CCActions.Instance.addAction(CCSequence.actionWithActions(
			CCMoveTo.actionWithDuration(0.5f, node, new Vector3(2f, 1f, 0f)),
			CCBlock.actionWithBlock(() => seen.Add(node.position))), false);
		// One second covers the 0.5 s move, so the block runs after it and records the end point
		// (2, 1, 0) exactly once.
		Engine.Run(1f);

		Assert.Equal(new[] { new Vector3(2f, 1f, 0f) }, seen);
	}

	[Fact]
	public void RotateToTurnsByDegreesToTheAngleAndFinishes() {
		Transform node = new GameObject("Node").transform;
		bool done = false;
		CCActions.Instance.addAction(CCSequence.actionWithActions(
			CCRotateTo.actionWithDuration(0.5f, node, 90f),
			CCBlock.actionWithBlock(() => done = true)), false);
		Engine.Run(0.25f);
		// Half of the 0.5 s has passed, so the angle is half of 90, which is 45. Precision 0
		// allows for frame steps.
		Assert.Equal(45f, node.eulerAngles.z, 0);

		// Now 0.75 s have passed in all, past the end, so the angle is 90 and the block has run.
		Engine.Run(0.5f);
		Assert.Equal(90f, node.eulerAngles.z, 3);
		Assert.True(done);
	}

	[Fact]
	public void StopActionByTagStopsOnlyThatAction() {
		Transform stopped = new GameObject("Stopped").transform;
		Transform moving = new GameObject("Moving").transform;
		CCAction stop = CCMoveBy.actionWithDuration(1f, stopped, new Vector3(4f, 0f, 0f));
		// Tag 7 is the handle that stopActionByTag uses. The second action gets no tag.
		stop.tag = 7;
		CCActions.Instance.addAction(stop, false);
		CCActions.Instance.addAction(CCMoveBy.actionWithDuration(1f, moving, new Vector3(4f, 0f, 0f)), false);
		Engine.Run(0.5f);

		CCActions.Instance.stopActionByTag(7);
		float stoppedX = stopped.position.x;
		Engine.Run(1f);

		// At 0.5 s of a 1 s move by 4, the node stands near 2, and the range allows for frame
		// steps. After the stop, a further second leaves it there while the other node reaches 4.
		Assert.InRange(stoppedX, 1.5f, 2.5f);
		Assert.Equal(stoppedX, stopped.position.x);
		Assert.Equal(4f, moving.position.x, 3);
	}
}
