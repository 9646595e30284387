/*
 * Keeps the stage's bubble grid and the stage node's scroll position in step with play. Physics
 * callbacks record contacts between flying bubbles and stage bubbles or barriers into a list. On
 * each update-end message that list is processed. Powerup contacts are handled directly, one
 * attach or wobble contact is chosen, and an attach builds a game action that places the bubble,
 * removes groups and floating bubbles, animates effects, rescrolls the stage and announces the
 * result. activate must run before any other call, since it captures the neutral position, creates
 * the contact list and registers the handlers; deactivate undoes this and detaches every grid
 * bubble.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ionic.Zlib;
using UnityEngine;

/// <summary>
/// Implements three roles: gameActionDidFinish as action delegate, receiveMessage as message
/// receiver, and the three contact callbacks as physics contact handler.
/// </summary>
public class StageBubblesManager : GameActionDelegate, MessangerGameMesageReceiver, GamePhysicsContactHandler
{
	/// <summary>
	/// x is the column width and y the row height used by every grid-to-position calculation.
	/// </summary>
	public Vector2 bubbleSize;
	/// <summary>
	/// When true, a grid that grows past stageMaxVisibleRows shifts the stage node up so the bottom
	/// row stays at the same height.
	/// </summary>
	public bool adjustNodePositionOnRowCountChange;
	/// <summary>
	/// Lower bound that introduceStageWithDelay and the post-attach scroll try to keep visible; the
	/// upper bound follows on the next line.
	/// </summary>
	public int stageMinVisibleRows;
	public int stageMaxVisibleRows;
	/// <summary>
	/// The fall settings are only read in receiveMessage, where the offset grows by stageFallSpeed
	/// rows per second, multiplied when fewer than stageFastFallMaxRows rows remain above the
	/// offset.
	/// </summary>
	public bool stageFallEnabled;
	public float stageFallSpeed;
	public int stageFastFallMaxRows;
	public float stageFastFallMultiplier;
	public Stage stage;
	public TopBarrier topBarrier;
	public BottomBarrier bottomBarrier;
	public MessangerGameMessanger messenger;
	public SceneNodePowerupStorageNode powerupStorage;
	/// <summary>
	/// Stage position captured in activate; every later stage position is this plus a vertical
	/// offset derived from stageStartOffsetInRows.
	/// </summary>
	private Vector3 stageNeutralPosition;
	/// <summary>
	/// Scroll offset in rows. The node sits at neutral minus offset times the row height, so
	/// negative values lift the stage and falling makes the value grow. It is a float because
	/// falling advances it by fractions of a row.
	/// </summary>
	private float stageStartOffsetInRows = 0f;
	/// <summary>
	/// Mean of bubble width and height; it scales how far neighbours are pushed on impact.
	/// </summary>
	private float bubbleRadius;
	/// <summary>
	/// Filled by the physics callbacks during a frame and emptied in receiveMessage; null after
	/// deactivate.
	/// </summary>
	private List<StageContactInfo> contactInfos;
	/// <summary>
	/// Attach action currently running; the handlers set this object as its target, and
	/// gameActionDidFinish clears the field.
	/// </summary>
	private GameAction action;
	/// <summary>
	/// Shared accumulator of bubbles to destroy. Unions keep it free of duplicates, and it is
	/// cleared after each wobble contact and at the end of each attach.
	/// </summary>
	private List<Bubble> deadBubbles = new List<Bubble>();

	/// <summary>
	/// Must run before bubbles are added: the frame width set here is what
	/// positionOfBubbleWithWidth measures from.
	/// </summary>
	public void activate()
	{
		this.stageNeutralPosition = this.stage.node.transform.position;
		// Average of width and height, e.g. size (1.0, 0.9) gives 0.95.
		this.bubbleRadius = (this.bubbleSize.x + this.bubbleSize.y) * 0.5f;

		BoxCollider2D stageFrame = this.stage.node.GetComponent<BoxCollider2D>();
		Vector3 bounds = stageFrame.bounds.size;
		// Width comes from the column count; height is set later from the row count in addBubble
		// and in the stage-moving step.
		bounds.x = GameUtils.widthOfRowBubbles(this.stage.grid.NumberOfColumns, bubbleSize.x);
		stageFrame.size = bounds;

		this.adjustTopBarrierSize();
		this.adjustBottomBarrierPosition();
		this.adjustBubblesVisibility();

		this.contactInfos = new List<StageContactInfo>();
		// Priority +100 sets where this receiver sits among others handling the same update-end
		// message.
		this.messenger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeUpdateEnd, +100);
		// Barrier contacts are routed here with the barrier as entity, which is what
		// bodyBeginContact tests for.
		Physics.Instance.addContactHandlerForBody(this, this.topBarrier.body, this.topBarrier);
		Physics.Instance.addContactHandlerForBody(this, this.bottomBarrier.body, this.bottomBarrier);
	}

	/// <summary>
	/// Removes handlers and the subscription before detaching bubbles, so no contacts or messages
	/// are processed during teardown.
	/// </summary>
	public void deactivate()
	{
		this.contactInfos = null;
		Physics.Instance.removeContactHandlerForBody(this, this.topBarrier.body);
		Physics.Instance.removeContactHandlerForBody(this, this.bottomBarrier.body);
		this.messenger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeUpdateEnd);

		// Walks every cell and detaches each existing bubble: layer moved to "Dead", contact
		// handler removed, cell unset.
		for (int rowIdx = 0; rowIdx < this.stage.grid.NumberOfRows; ++rowIdx)
		{
			for (int columnIdx = 0; columnIdx < this.stage.grid.NumberOfColumns; ++columnIdx)
			{
				if (this.stage.grid.bubbleExist(rowIdx, columnIdx))
				{
					Bubble bubble = this.stage.grid.bubbleAt(rowIdx, columnIdx);
					this.detachBubble(bubble);
				}
			}
		}
	}

	/// <summary>
	/// Puts a bubble straight into its cell with no animation, unlike attachBubble, which leaves
	/// positioning to the attach action.
	/// </summary>
	public void addBubble(Bubble bubble, int rowIdx, int columnIdx)
	{
		var originalNumOfRows = this.stage.grid.NumberOfRows;
        this.stage.grid.setBubble(bubble, rowIdx, columnIdx);

		// Row count can change because setBubble may add rows, for example when the new cell lies
		// below the current last row.
		bool rowsChanged = originalNumOfRows != this.stage.grid.NumberOfRows;
		if (rowsChanged)
		{
			BoxCollider2D stageFrame = this.stage.node.GetComponent<BoxCollider2D>();
			Vector3 bounds = stageFrame.bounds.size;
			// Frame height is twice the height of the current rows; positionOfBubbleWithWidth
			// reads the frame centre, so this also moves where rows are placed.
			bounds.y = GameUtils.heightOfBubbles(this.stage.grid.NumberOfRows, bubbleSize.y) * 2.0f;
			stageFrame.size = bounds;

			// Example: offset 0, 12 rows, max 10 gives 12 > 10, so the offset becomes -2 and the
			// stage jumps up two row heights at once.
			var activeRows = this.stageStartOffsetInRows + this.stage.grid.NumberOfRows;
			if (this.adjustNodePositionOnRowCountChange && activeRows > this.stageMaxVisibleRows)
			{
				var offset = activeRows - this.stageMaxVisibleRows;
				this.stageStartOffsetInRows -= offset;
				this.stage.node.transform.position = this.stageNeutralPosition + new Vector3(0, -this.stageStartOffsetInRows * GameDefs.StageRowHeightInPercentOfBubbleHeight * this.bubbleSize.y);
			}
		}

		// Parent first so the node moves with the stage when it scrolls later.
		bubble.node.transform.parent = this.stage.node.transform;
		Vector3 position = this.positionOfBubbleWithWidth(this.bubbleSize.x, this.bubbleSize.y, rowIdx, columnIdx);
		// Because Y position of stage is flipped, local position of bubble
		// should be opposite to its grid position.
		position.y = -position.y;
		bubble.node.transform.position = position;
		bubble.node.transform.rotation = Quaternion.identity;

		var gameDefs = GameDefs.BubbleTypeInfos[(int)bubble.Type];
		// Types that do not collide with shooting bubbles become triggers, so their hits arrive in
		// triggerEnter as powerup contacts instead of in bodyBeginContact.
		if (!gameDefs.collidesWithShootingBubble)
		{
			bubble.node.circleCollider.isTrigger = true;
		}

		// Registers this object as handler for the bubble's body, which lets bodyBeginContact and
		// the trigger callbacks see contacts with it.
		Physics.Instance.addContactHandlerForBody(this, bubble.body, bubble);
	}

	public delegate void completed();

	/// <summary>
	/// Scrolls the stage from its neutral spot to where only stageMinVisibleRows rows are visible,
	/// while the bottom barrier, cannon, counter and powerup storage rise from below into their
	/// current places.
	/// </summary>
	public void introduceStageWithDelay(float delay, float speed, completed completed)
	{
		// Starts from offset 0 so the animation always begins at the neutral position.
		this.stageStartOffsetInRows = 0;
		this.stage.node.transform.position = this.stageNeutralPosition + new Vector3(0, -this.stageStartOffsetInRows * GameDefs.StageRowHeightInPercentOfBubbleHeight * this.bubbleSize.y);
		
		// Example: min 6 and 10 rows give min(0, -4) = -4, so the stage lifts four rows. With 4
		// rows min(0, 2) is 0 and nothing moves.
		stageStartOffsetInRows = Mathf.Min(0, stageMinVisibleRows - stage.grid.NumberOfRows);

		Vector3 stageFinishingPostion = this.stageNeutralPosition + new Vector3(0, -stageStartOffsetInRows * GameDefs.StageRowHeightInPercentOfBubbleHeight * this.bubbleSize.y);
		// speed is in rows per second; an offset of -4 at speed 8 lasts 0.5 s, and an offset of 0
		// gives a zero-length move.
		var duration = Mathf.Abs(this.stageStartOffsetInRows) / speed;

		// Bubble body attachment is switched off during the move and back on after it plus 0.1 s;
		// then visibility is recalculated and completed is called.
		var introAction = CCSequence.actionWithActions(
			CCBlock.actionWithBlock(() => {
				// Mute bubbles.
				foreach (Bubble bubble in stage.grid.gridBubbles) {
					bubble.attachBodyToNodeComponent.deactivate();
				}
			}),
			CCDelayTime.actionWithDuration(delay),
			CCMoveTo.actionWithDuration(duration, this.stage.node.transform, stageFinishingPostion),
			CCDelayTime.actionWithDuration(0.1f),
			CCBlock.actionWithBlock(() => {
				// Unmute bubbles.
				foreach (Bubble bubble in stage.grid.gridBubbles) {
					bubble.attachBodyToNodeComponent.activate();
				}
				this.adjustBubblesVisibility();
				completed();
			}));
		// The moves added after this start at once, not after delay, so the other elements animate
		// while the stage waits.
		CCActions.Instance.addAction(introAction, true);

		var bottomBarrierPosition = stage.bottomBariier.node.transform.position;
		// A negative offset moves the barrier down by the same distance the stage will rise; it
		// then animates back to its saved position over the same duration.
		stage.bottomBariier.node.transform.position = stage.bottomBariier.node.transform.position + new Vector3(0, stageStartOffsetInRows * GameDefs.StageRowHeightInPercentOfBubbleHeight * this.bubbleSize.y);
		CCActions.Instance.addAction(CCMoveTo.actionWithDuration(duration, stage.bottomBariier.node.transform, bottomBarrierPosition), true);
		
		var canonPosition = stage.canon.node.transform.position;
		stage.canon.node.transform.position = stage.canon.node.transform.position + new Vector3(0, stageStartOffsetInRows * GameDefs.StageRowHeightInPercentOfBubbleHeight * this.bubbleSize.y);
		CCActions.Instance.addAction(CCMoveTo.actionWithDuration(duration, stage.canon.node.transform, canonPosition), true);

		// The counter node is optional, so it is only offset and animated when present.
		if (stage.canon.bubbleCounterNode != null) {
			var bubbleCounterPosition = stage.canon.bubbleCounterNode.transform.position;
			stage.canon.bubbleCounterNode.transform.position = stage.canon.bubbleCounterNode.transform.position + new Vector3(0, stageStartOffsetInRows * GameDefs.StageRowHeightInPercentOfBubbleHeight * this.bubbleSize.y);
			CCActions.Instance.addAction(CCMoveTo.actionWithDuration(duration, stage.canon.bubbleCounterNode.transform, bubbleCounterPosition), true);
		}

		var powerupStoragePosition = stage.powerupStorageNode.gameObject.transform.position;
		stage.powerupStorageNode.gameObject.transform.position = stage.powerupStorageNode.gameObject.transform.position + new Vector3(0, stageStartOffsetInRows * GameDefs.StageRowHeightInPercentOfBubbleHeight * this.bubbleSize.y);
		CCActions.Instance.addAction(CCMoveTo.actionWithDuration(duration, stage.powerupStorageNode.gameObject.transform, powerupStoragePosition), true);
	}

	/// <summary>
	/// Each bubble is taken off the grid before it pops, so it is no longer found by later grid
	/// queries.
	/// </summary>
	public void popBubblesAtRow(int row)
	{
		foreach (Bubble bubble in this.stage.grid.allBubblesAtRow(row))
		{
			this.detachBubble(bubble);
			bubble.state.pop();
		}
	}

	/// <summary>
	/// Rows hidden above the view are the scroll rows plus StageFirstVisibleRow, clamped to the row
	/// count. Example: offset -3, 10 rows gives 10 - min(3 + StageFirstVisibleRow, 10). The int
	/// cast drops fractional offsets from falling.
	/// </summary>
	public int visibleRowsCount()
	{
		var rowsOffscreen = (int)Mathf.Clamp(-this.stageStartOffsetInRows + GameDefs.StageFirstVisibleRow, 0, this.stage.grid.NumberOfRows);
		return this.stage.grid.NumberOfRows - rowsOffscreen;
	}

	#region Private

	/// <summary>
	/// Turns a flying bubble into a stage bubble: velocity zeroed, "Stage" layer, wobble collider
	/// off, grid cell set, handler added, reparented. The move into place is animated later by the
	/// popping step.
	/// </summary>
	private void attachBubble(Bubble bubble, int rowIdx, int columnIdx)
	{
		bubble.body.velocity = Vector2.zero;
		bubble.node.bubblePhysics.layer = LayerMask.NameToLayer("Stage");
		bubble.node.wobbleCollider.gameObject.SetActive(false);
		this.stage.grid.setBubble(bubble, rowIdx, columnIdx);
		Physics.Instance.addContactHandlerForBody(this, bubble.body, bubble);
		bubble.node.transform.parent = this.stage.node.transform;
	}

	/// <summary>
	/// Calls stopWobbling on every existing bubble in the 5×5 block of cells centred on the target,
	/// checking bubbleExist before bubbleAt.
	/// </summary>
	private void stopWobbling(int rowIdx, int columnIdx)
	{
		for (var row = rowIdx - 2; row <= rowIdx + 2; ++row)
		{
			for (var column = columnIdx - 2; column <= columnIdx + 2; ++column)
			{
				if (this.stage.grid.bubbleExist(row, column))
				{
					var bubble = this.stage.grid.bubbleAt(row, column);
					bubble.state.stopWobbling();
				}
			}
		}
	}

	/// <summary>
	/// Leaves parent, visibility and animation untouched; callers choose pop, flyAway or storage
	/// afterwards.
	/// </summary>
	private void detachBubble(Bubble bubble)
	{
		bubble.node.bubblePhysics.layer = LayerMask.NameToLayer("Dead");
		Physics.Instance.removeContactHandlerForBody(this, bubble.body);
		this.stage.grid.unsetBubble(bubble);
	}

	private void adjustTopBarrierSize()
	{
	}

	/// <summary>
	/// Puts the barrier StageMaxRows row heights below the stage's current y, so it depends on
	/// where the stage is when activate runs.
	/// </summary>
	private void adjustBottomBarrierPosition()
	{
		var bottomY = this.stage.node.transform.position.y - GameUtils.heightOfBubbles(GameDefs.StageMaxRows, bubbleSize.y);
		this.stage.bottomBariier.node.transform.position = new Vector3(this.stage.bottomBariier.node.transform.position.x, bottomY);
		this.stage.bottomBariier.attachBodyToNodeComponent.apply();
	}

	/// <summary>
	/// Hides every bubble whose row lies above the visible threshold. Example: offset -2.6
	/// truncates to 2, so rows below 2 + StageFirstVisibleRow are hidden.
	/// </summary>
	private void adjustBubblesVisibility()
	{
		int rowsThatShouldBeVisible = (int)(-this.stageStartOffsetInRows) + GameDefs.StageFirstVisibleRow;
		foreach (Bubble bubble in this.stage.grid.gridBubbles)
		{
			GameUtils.setVisibility(bubble.node.transform, bubble.rowIdx >= rowsThatShouldBeVisible);
		}
	}

	/// <summary>
	/// Returns the cell centre relative to the stage frame, with y pointing down the rows; callers
	/// negate y before assigning it.
	/// </summary>
	private Vector3 positionOfBubbleWithWidth(float width, float height, int rowIdx, int columnIdx)
	{
		Bounds stageFrameBounds = this.stage.node.GetComponent<BoxCollider2D>().bounds;
		// Starts at the frame's left edge; indented rows shift half a bubble right.
		float x = -stageFrameBounds.size.x / 2.0f;
		if (this.stage.grid.bubbleGridRowIsIndented(rowIdx))
		{
			x += 0.5f * width;
		}
		// Example: column 2, no indent, spacing s gives -W/2 + 2w + 2sw + 0.5w, the centre of the
		// third slot.
		x += columnIdx * width + columnIdx * GameDefs.StageBubbleSpacingXInPercentOfBubbleWidth * width + 0.5f * width;

		// Each row adds row height plus vertical spacing, and half a height centres the bubble in
		// its row.
		float y = -stageFrameBounds.center.y + (rowIdx * GameDefs.StageRowHeightInPercentOfBubbleHeight * height + rowIdx * GameDefs.StageBubbleSpacingYInPercentOfBubbleHeight * height + 0.5f * height);
		return new Vector3(x, y);
	}

	/// <summary>
	/// A flying bubble that hits the top goes into the nearest empty cell of row 0, or else of the
	/// first lower row that has one.
	/// </summary>
	private void handleContactWithTop(StageContactInfo contactInfo)
	{
		int resultRowIdx;
		int resultColumnIdx;
		Vector3 contactPoint = contactInfo.contactPoint;
		
		resultRowIdx = 0;
		resultColumnIdx = this.closestEmptyColumnInRow(resultRowIdx, contactPoint, this.bubbleSize.x, this.bubbleSize.y);
		if (resultColumnIdx == -1) {
			resultRowIdx = 1;
			// If every row is full, the loop ends with the row index equal to NumberOfRows and the
			// column at -1, and those values go on to actionAttachingBubble unchanged.
			for (; resultRowIdx < this.stage.grid.NumberOfRows; ++resultRowIdx)
			{
				resultColumnIdx = this.closestEmptyColumnInRow(resultRowIdx, contactPoint, this.bubbleSize.x, this.bubbleSize.y);
				if (resultColumnIdx != -1)
				{
					break;
				}
			}
		}

		// contactStageBubble is null here, so the random-bubble replacement step is skipped for
		// top hits.
		this.action = this.actionAttachingBubble(contactInfo.contactBubble, resultRowIdx, resultColumnIdx, null, contactInfo.contactPoint);
		this.action.target = this;
		this.action.run();
	}

	/// <summary>
	/// The side on which the flying bubble touched the stage bubble picks the empty neighbour cell
	/// it attaches to.
	/// </summary>
	private void handleContactWithBaloon(StageContactInfo contactInfo)
	{
		Vector3 contactStageBubblePosition = contactInfo.contactStageBubble.node.transform.position;
		Vector3 contactVector = contactInfo.contactPoint - contactStageBubblePosition;
		
		// The result is converted with Mathf.Rad2Deg before closestEmptyRow receives it as
		// degrees.
		float angle = Km.b3VectorAngle(contactVector);
		// The returned vector holds the row in x and the column in y.
		Vector2 dstRowAndColumn = this.stage.grid.closestEmptyRow(contactInfo.contactStageBubble.rowIdx, contactInfo.contactStageBubble.columnIdx, angle * Mathf.Rad2Deg);

		this.action = this.actionAttachingBubble(contactInfo.contactBubble, (int)dstRowAndColumn.x, (int)dstRowAndColumn.y, contactInfo.contactStageBubble, contactInfo.contactPoint);
		this.action.target = this;
		this.action.run();
	}

	/// <summary>
	/// Same target-cell lookup as an attach, but nothing is attached: it only decides which bubbles
	/// wobble.
	/// </summary>
	private void handleContactWithWobble(StageContactInfo contactInfo)
	{
		Vector3 contactStageBubblePosition = contactInfo.contactStageBubble.node.transform.position;
		Vector3 contactVector = contactInfo.contactPoint - contactStageBubblePosition;
		
		float angle = Km.b3VectorAngle(contactVector);
		Vector2 dstRowAndColumn = this.stage.grid.closestEmptyRow(contactInfo.contactStageBubble.rowIdx, contactInfo.contactStageBubble.columnIdx, angle * Mathf.Rad2Deg);

		// Collects the group the flying bubble would form at that cell; only a group of at least
		// StageMinBubblesInDeadWobbleGroup joins deadBubbles.
		var popedBubbles = this.stage.grid.bubbleGroupStartingAt(contactInfo.contactBubble, (int)dstRowAndColumn.x, (int)dstRowAndColumn.y);
		if (popedBubbles.Count >= GameDefs.StageMinBubblesInDeadWobbleGroup)
		{
			this.deadBubbles = this.deadBubbles.Union(popedBubbles).ToList();
		}
		
		// With no qualifying group only the touched stage bubble wobbles; otherwise the whole
		// group wobbles and the shared list is emptied.
		if (this.deadBubbles.Count == 0)
		{
			contactInfo.contactStageBubble.state.wobble();
		}
		else
		{
			foreach (Bubble popedBubble in this.deadBubbles)
			{
				popedBubble.state.wobble();
			}
			this.deadBubbles.Clear();
		}
	}

	/// <summary>
	/// Collects a non-colliding stage bubble touched by a flying bubble: a sound and a message,
	/// then the bubble leaves the grid.
	/// </summary>
	private void handleContactWithPowerUp(StageContactInfo contactInfo)
	{
		if (contactInfo.contactStageBubble.Type == GameDefs.BubbleType.BubbleTypePowerupBonus)
		{
			SoundSystem.Instance.playSfx("powerup_coin");
		}
		else
		{
			SoundSystem.Instance.playSfx("powerup_obtain");
		}

		Vector3 contactStageBubblePosition = contactInfo.contactStageBubble.node.transform.position;
		// The message carries the type and the bubble's position, read before detaching.
		var msg = this.messenger.acquireResuseableMessage();
		msg.type = GameMessages.MessageTypePowerupCollected;
		msg.paramI1 = (int)contactInfo.contactStageBubble.Type;
		msg.paramF1 = contactStageBubblePosition.x;
		msg.paramF2 = contactStageBubblePosition.y;
		this.messenger.sendMessage(msg);

		this.detachBubble(contactInfo.contactStageBubble);
		// Deactivates the body attachment after detaching, so the bubble no longer follows the
		// stage's body setup.
		contactInfo.contactStageBubble.attachBodyToNodeComponent.deactivate();

		// Bonus bubbles just pop; all other powerup types go to powerupStorage.
		if (contactInfo.contactStageBubble.Type != GameDefs.BubbleType.BubbleTypePowerupBonus)
		{
			this.powerupStorage.addPowerupBubble(contactInfo.contactStageBubble);
		}
		else
		{
			contactInfo.contactStageBubble.state.pop();
		}
	}

	/// <summary>
	/// Returns -1 when no column in the row is empty. Ties keep the lower column, because the
	/// comparison is strict.
	/// </summary>
	private int closestEmptyColumnInRow(int rowIdx, Vector3 position, float width, float height){
		float minDistance = Single.MaxValue;
		int closestColumnIdx = -1;
		
		for (int columnIdx = 0; columnIdx < this.stage.grid.NumberOfColumns; ++columnIdx) {
			Vector3 bpos = this.positionOfBubbleWithWidth(width, height, rowIdx, columnIdx);
			float dist = Vector3.Magnitude(bpos - position);
			
			if (dist < minDistance && !this.stage.grid.bubbleExist(rowIdx, columnIdx)) {
				minDistance = dist;
				closestColumnIdx = columnIdx;
			}
		}
		
		return closestColumnIdx;
	}

	/// <summary>
	/// Builds the sequence for one attach. The bubble is placed and destruction is resolved first.
	/// The move into place, the neighbour bump and the explosion visuals then run in parallel,
	/// followed by the stage scroll and the StageResolved message.
	/// </summary>
	private GameAction actionAttachingBubble(Bubble bubble, int rowIdx, int columnIdx, Bubble contactStageBubble, Vector3 contactPoint)
	{
		GameAction attachingActionAttachment = GABlock.actionWithBlock(() =>
        {
            // Wobble around the target cell stops before the bubble occupies it.
            this.stopWobbling(rowIdx, columnIdx);
            this.attachBubble(bubble, rowIdx, columnIdx);
			
			// Rainbow bubbles test every type marked imitatedByRainbowBubble and add each group
			// that reaches StageMinBubblesInDeadGroup.
			if (bubble.Type == GameDefs.BubbleType.BubbleTypeBaloonRainbow)
			{
				for (int imitatedBubbleTypeIndex = 0; imitatedBubbleTypeIndex < GameDefs.NumberOfBubbleTypes; ++imitatedBubbleTypeIndex)
				{
					var bubbleTypeInfo = GameDefs.BubbleTypeInfos[imitatedBubbleTypeIndex];
					if (bubbleTypeInfo.imitatedByRainbowBubble)
					{
						var bubblesOfOfImitatedType = this.stage.grid.bubbleGroupStartingAtRow(rowIdx, columnIdx, (GameDefs.BubbleType)imitatedBubbleTypeIndex);
						if (bubblesOfOfImitatedType.Count >= GameDefs.StageMinBubblesInDeadGroup)
						{
							this.deadBubbles = this.deadBubbles.Union(bubblesOfOfImitatedType).ToList();
						}
					}
				}
			}
			else if (bubble.Type == GameDefs.BubbleType.BubbleTypeBaloonDynamite)
			{
				// Dynamite takes every bubble within ShootingBubbleDynamiteRange except types
				// marked resistantToDynamite.
				var inRangeBubbles = this.stage.grid.bubblesInRange(GameDefs.ShootingBubbleDynamiteRange, rowIdx, columnIdx);
				
				// Iterating backwards keeps indices valid while resistant bubbles are removed.
				for (int bubbleIndex = inRangeBubbles.Count - 1; bubbleIndex >=0; --bubbleIndex)
				{
					var rangedBubble = inRangeBubbles[bubbleIndex];
					if (GameDefs.BubbleTypeInfos[(int)rangedBubble.Type].resistantToDynamite)
					{
						inRangeBubbles.Remove(rangedBubble);
					}
				}
				
				this.deadBubbles = this.deadBubbles.Union(inRangeBubbles).ToList();
			}
			else if (bubble.Type == GameDefs.BubbleType.BubbleTypeBaloonLaser)
			{
				SoundSystem.Instance.playSfx("powerup_laser");

				// The laser clears the attached row except bubbles marked resistantToLaser.
				var inRowBubbles = this.stage.grid.allBubblesAtRow(rowIdx);
				
				for (int bubbleIndex = inRowBubbles.Count - 1; bubbleIndex >=0; --bubbleIndex)
				{
					var rangedBubble = inRowBubbles[bubbleIndex];
					if (GameDefs.BubbleTypeInfos[(int)rangedBubble.Type].resistantToLaser)
					{
						inRowBubbles.Remove(rangedBubble);
					}
				}
				
				this.deadBubbles = this.deadBubbles.Union(inRowBubbles).ToList();
			}
			else
			{
				// Normal bubbles pass a null start bubble and the attached cell, and destroy the
				// group only at StageMinBubblesInDeadGroup or more.
				var bubblesOfTheSameType = this.stage.grid.bubbleGroupStartingAt(null, rowIdx, columnIdx);
				if (bubblesOfTheSameType.Count >= GameDefs.StageMinBubblesInDeadGroup)
				{
					this.deadBubbles = this.deadBubbles.Union(bubblesOfTheSameType).ToList();
				}
			}

			if (this.deadBubbles.Count > 0)
			{
				// The union of the sprite rects is built before any bubble is detached or
				// animated, so positions are still in place.
				Rect deadBubblesRect = new Rect();
				foreach (var deadBubble in this.deadBubbles)
				{
					var deadBubbleSprite = deadBubble.node.bubbleSprite;
					// Sprite size in world units is pixels over pixelsPerUnit, e.g. 128 px at 100
					// ppu gives 1.28.
					float spriteWidth = deadBubbleSprite.sprite.rect.size.x / deadBubbleSprite.sprite.pixelsPerUnit;
					float spriteHeight = deadBubbleSprite.sprite.rect.size.y / deadBubbleSprite.sprite.pixelsPerUnit;
					float spriteX = deadBubble.node.transform.position.x - spriteWidth / 2.0f;
					float spriteY = deadBubble.node.transform.position.y - spriteHeight / 2.0f;
					var bubbleRect = new Rect(spriteX, spriteY, spriteWidth, spriteHeight);
					deadBubblesRect = GameUtils.rectUnion(deadBubblesRect, bubbleRect);
				}

				foreach (var deadBubble in this.deadBubbles)
				{
					this.detachBubble(deadBubble);
					// Dynamite victims pop; every other destruction makes the bubbles fly away.
					if (bubble.Type == GameDefs.BubbleType.BubbleTypeBaloonDynamite)
					{
						deadBubble.state.pop();
					}
					else
					{
						deadBubble.state.flyAway();
					}

					var deadBubblePosition = deadBubble.node.transform.position;
					var destroyedMsg = this.messenger.acquireResuseableMessage();
					destroyedMsg.type = GameMessages.MessageTypeBubbleDestroyed;
					destroyedMsg.paramF1 = deadBubblePosition.x;
					destroyedMsg.paramF2 = deadBubblePosition.y;
					this.messenger.sendMessage(destroyedMsg);
				}

				// Counts how many destroyed bubbles came from the cannon; this goes out as
				// paramI2.
				int shotBubblesCount = 0;
				foreach (var deadBubble in this.deadBubbles)
				{
					if (deadBubble.shotFromCanon)
					{
						++shotBubblesCount;
					}
				}

				var groupMsg = this.messenger.acquireResuseableMessage();
				groupMsg.type = GameMessages.MessageTypeBubbleGroupDestroyed;
				// paramI1 is the group size; paramF1 to paramF4 carry the rect's x, y, width and
				// height.
				groupMsg.paramI1 = this.deadBubbles.Count;
				groupMsg.paramI2 = shotBubblesCount;
				groupMsg.paramF1 = deadBubblesRect.x;
				groupMsg.paramF2 = deadBubblesRect.y;
				groupMsg.paramF3 = deadBubblesRect.width;
				groupMsg.paramF4 = deadBubblesRect.height;
				this.messenger.sendMessage(groupMsg);
			}

			// Queried after the dead bubbles are unset, so bubbles that lost their support through
			// them are included.
			var floatingBubbles = this.stage.grid.floatingBubbles();
			foreach (var floatingBubble in floatingBubbles)
			{
				this.detachBubble(floatingBubble);
				floatingBubble.state.pop();

				var floatingBubblePosition = floatingBubble.node.transform.position;
				var destroyedMsg = this.messenger.acquireResuseableMessage();
				destroyedMsg.type = GameMessages.MessageTypeBubbleDestroyed;
				destroyedMsg.paramF1 = floatingBubblePosition.x;
				destroyedMsg.paramF2 = floatingBubblePosition.y;
				this.messenger.sendMessage(destroyedMsg);
			}

			// Same message layout as the dead group, sent as a floating-group message.
			if (floatingBubbles.Count > 0)
			{
				Rect floatingBubblesRect = new Rect();
				foreach (var floatingBubble in floatingBubbles)
				{
					var floatingBubbleSprite = floatingBubble.node.bubbleSprite;
					float spriteWidth = floatingBubbleSprite.sprite.rect.size.x / floatingBubbleSprite.sprite.pixelsPerUnit;
					float spriteHeight = floatingBubbleSprite.sprite.rect.size.y / floatingBubbleSprite.sprite.pixelsPerUnit;
					float spriteX = floatingBubble.node.transform.position.x - spriteWidth / 2.0f;
					float spriteY = floatingBubble.node.transform.position.y - spriteHeight / 2.0f;
					var bubbleRect = new Rect(spriteX, spriteY, spriteWidth, spriteHeight);
					floatingBubblesRect = GameUtils.rectUnion(floatingBubblesRect, bubbleRect);
				}

				int shotBubblesCount = 0;
				foreach (var deadBubble in floatingBubbles)
				{
					if (deadBubble.shotFromCanon)
					{
						++shotBubblesCount;
					}
				}

				var groupMsg = this.messenger.acquireResuseableMessage();
				groupMsg.type = GameMessages.MessageTypeBubbleFloatingGroupDestroyed;
				groupMsg.paramI1 = floatingBubbles.Count;
				groupMsg.paramI2 = shotBubblesCount;
				groupMsg.paramF1 = floatingBubblesRect.x;
				groupMsg.paramF2 = floatingBubblesRect.y;
				groupMsg.paramF3 = floatingBubblesRect.width;
				groupMsg.paramF4 = floatingBubblesRect.height;
				this.messenger.sendMessage(groupMsg);
			}

			// Top-row bubbles are copied into a new list before detaching, because detachBubble
			// changes the grid. Bubbles already removed as dead or floating are excluded.
			if (this.stage.grid.boring())
			{
				var topRowBubbles = new List<Bubble>(this.stage.grid.allBubblesAtRow(0));
				topRowBubbles = topRowBubbles.Except(this.deadBubbles).ToList();
				topRowBubbles = topRowBubbles.Except(floatingBubbles).ToList();

				foreach (var topRowBubble in topRowBubbles)
				{
					this.detachBubble(topRowBubble);
					topRowBubble.state.pop();

					var topRowBubblePosition = topRowBubble.node.transform.position;
					var destroyedMsg = this.messenger.acquireResuseableMessage();
					destroyedMsg.type = GameMessages.MessageTypeBubbleDestroyed;
					destroyedMsg.paramF1 = topRowBubblePosition.x;
					destroyedMsg.paramF2 = topRowBubblePosition.y;
					this.messenger.sendMessage(destroyedMsg);
				}
			}

			// Pop sound size comes from dead plus floating counts; when nothing was destroyed the
			// wall bounce plays.
			if (this.deadBubbles.Count + floatingBubbles.Count > 0)
			{
				this.playBubbleGroupPopSound(this.deadBubbles.Count + floatingBubbles.Count);
			}
			else
			{
				SoundSystem.Instance.playSfx("wall_bounce");
			}

			// Replacement runs only for contacts with a stage bubble that still has a cell after
			// the destruction above.
			if (contactStageBubble != null && contactStageBubble.rowIdx != -1 && contactStageBubble.columnIdx != -1)
			{
				// Keeps only random-type bubbles within range 1 of the attached cell.
				var randomBubbles = this.stage.grid.bubblesInRange(1, rowIdx, columnIdx);
				for (int bubbleIndex = randomBubbles.Count - 1; bubbleIndex >= 0; --bubbleIndex)
				{
					var rangedBubble = randomBubbles[bubbleIndex];
					if (rangedBubble.Type != GameDefs.BubbleType.BubbleTypeBaloonRandom)
					{
						randomBubbles.Remove(rangedBubble);
					}
				}

				bool[] replacementTypes = new bool[GameDefs.NumberOfBubbleTypes];
				for (int typeIndex = 0; typeIndex < GameDefs.NumberOfBubbleTypes; ++typeIndex)
				{
					replacementTypes[typeIndex] = GameDefs.BubbleTypeInfos[typeIndex].canReplaceRandomBubble;
				}

				// If the stage holds any bubbles that can replace a random one, the choice narrows
				// to replaceable types actually present.
				if (this.stage.grid.numberOfBubblesOnStageThatCanReplaceRandomBubble() > 0)
				{
					for (int typeIndex = 0; typeIndex < GameDefs.NumberOfBubbleTypes; ++typeIndex)
					{
						int bubblesWithType = this.stage.grid.numberOfBubblesWithType((GameDefs.BubbleType)typeIndex);
						replacementTypes[typeIndex] = replacementTypes[typeIndex] && bubblesWithType > 0;
					}
				}

				int replacementTypesCount = 0;
				for (int typeIndex = 0; typeIndex < GameDefs.NumberOfBubbleTypes; ++typeIndex)
				{
					if (replacementTypes[typeIndex])
					{
						++replacementTypesCount;
					}
				}

				foreach (var randomBubble in randomBubbles)
				{
					int newTypeIndex = 0;
					// Random.Range with int arguments excludes the maximum, giving 0 to count-1.
					// Example: allowed [F,T,F,T,T] and typesToSkip 1 passes index 1 and stops at
					// index 3.
					int typesToSkip = UnityEngine.Random.Range(0, replacementTypesCount);
					while (true)
					{
						if (replacementTypes[newTypeIndex])
						{
							if (typesToSkip == 0)
							{
								break;
							}
							--typesToSkip;
						}
						++newTypeIndex;
					}

					int randomBubbleRowIdx = randomBubble.rowIdx;
					int randomBubbleColumnIdx = randomBubble.columnIdx;
					// The bubble is unset, its type changed on entity and node, and set back into
					// the same cell.
					this.stage.grid.unsetBubble(randomBubble);
					randomBubble.Type = (GameDefs.BubbleType)newTypeIndex;
					randomBubble.node.Type = (GameDefs.BubbleType)newTypeIndex;
					this.stage.grid.setBubble(randomBubble, randomBubbleRowIdx, randomBubbleColumnIdx);
				}
			}

			// Emptied so the next contact starts with no leftovers.
			this.deadBubbles.Clear();
		});

		GameAction popingActionAttachment = GABlockWithFinish.actionWithBlocks((GABlockWithFinish.finishBlock finish) => 
        {
			// Animates only when the bubble still has a cell; otherwise the step finishes at once.
			if (bubble.rowIdx != -1 && bubble.columnIdx != -1) {
				Vector3 newPosition = this.positionOfBubbleWithWidth(this.bubbleSize.x, this.bubbleSize.y, rowIdx, columnIdx);
				// Negated for the same reason as in addBubble.
				newPosition.y = -newPosition.y;
				
				CCAction moveIntoPlaceAction = CCSequence.actionWithActions(CCSpawn.actionWithActions(CCMoveTo.actionWithDuration(GameDefs.StageAttachBubbleTime, bubble.node.transform, newPosition),
                                                                                       CCRotateTo.actionWithDuration(GameDefs.StageAttachBubbleTime, bubble.node.transform, 0.0f)),
                                                             CCBlock.actionWithBlock(() => { finish(); }));
				CCActions.Instance.addAction(moveIntoPlaceAction, true);
			} else {
				finish();
			}
        });
		
		GameAction wobbilingActionAttachment = GABlock.actionWithBlock(() =>
        {
			// The attached bubble is excluded so it does not bump itself.
			var neighbours = new List<Bubble>(this.stage.grid.neighboursOfBubbleAt(rowIdx, columnIdx, GameDefs.StageBumpRadius));
			if (neighbours.Contains(bubble))
			{
				neighbours.Remove(bubble);
			}
			
			// Largest neighbour distance from the stage node; it is the upper end of the range fed
			// to lerpf.
			float furhtherNeighbourDistanceFromCenter = 0.0f;
			foreach (var neighbour in neighbours)
			{
				var neighbourDistanceFromCenter = Vector3.Magnitude(neighbour.node.transform.position - this.stage.node.transform.position);
				furhtherNeighbourDistanceFromCenter = Mathf.Max(neighbourDistanceFromCenter, furhtherNeighbourDistanceFromCenter);
			}
			
			foreach (var neighbour in neighbours)
			{
				if (!GameDefs.BubbleTypeInfos[(int)neighbour.Type].resistantToStageBump)
				{
					var moveVector = neighbour.node.transform.position - contactPoint;
					var moveLength = Vector3.Magnitude(moveVector);
					
					// The push scales with the neighbour's distance from the contact point against
					// that range, times StageBumpLengthInPercentOfBubbleRadius of bubbleRadius.
					var dumpingProgress = UtilsGameMath.lerpf(moveLength, 0, furhtherNeighbourDistanceFromCenter, 0.0f, 1.0f);
					var dump = dumpingProgress * GameDefs.StageBumpLengthInPercentOfBubbleRadius * this.bubbleRadius;
					
					var newPosition = Vector3.Normalize(moveVector) * dump;
					
					// Moves away along the push vector, then back to the position read when the
					// action was built.
					var wobblingAction = CCSequence
						.actionWithActions(CCMoveBy.actionWithDuration(GameDefs.StageBumpTime1, neighbour.node.transform, newPosition),
						                   CCMoveTo.actionWithDuration(GameDefs.StageBumpTime2, neighbour.node.transform, neighbour.node.transform.position));
					CCActions.Instance.addAction(wobblingAction, true);
				}
			}
		});
		
		GameAction explosionActionAttachment = GABlock.actionWithBlock(() =>
        {
			if (bubble.Type == GameDefs.BubbleType.BubbleTypeBaloonDynamite)
			{
				SoundSystem.Instance.playSfx("bomb");

				List<CCAction> actions = new List<CCAction>();
				// Rings of radius 0.5w, 1.5w and 0.5w. Bursts per ring are circumference over w,
				// truncated: π gives 3 and 3π gives 9, so 15 bursts.
				float[] rings = { this.bubbleSize.x * 0.5f, this.bubbleSize.x * 1.5f, this.bubbleSize.x * 0.5f };
				for (int ringIdx = 0; ringIdx < 3; ++ringIdx)
				{
					var radius = rings[ringIdx];
					var circubference = 2 * Mathf.PI * radius;
					
					var numberOfBubbles = (int)(circubference / this.bubbleSize.x);
					var randomizedCircleSegments = new int[numberOfBubbles];
					var segmentLength = 2 * Mathf.PI / numberOfBubbles;
					for (int segment = 0; segment < numberOfBubbles; ++segment)
					{
						randomizedCircleSegments[segment] = segment;
					}
					
					// Each ring's segment order is shuffled, and each burst gets a random angle
					// inside its segment.
					GameUtils.shuffleArrayI(randomizedCircleSegments);

					for (int segment = 0; segment < numberOfBubbles; ++segment)
					{
						float angle = randomizedCircleSegments[segment] * segmentLength + UnityEngine.Random.Range(0.0f, 1.0f) * segmentLength;
						var position = new Vector3(radius * Mathf.Cos(angle), radius * Mathf.Sin(angle));
						position = bubble.node.transform.position + position;
						var animationAction = CCSequence.actionWithActions(CCBlock.actionWithBlock(() => {
							var explosionSprite = this.stage.explosionCache.acquireReusableNode();
							explosionSprite.transform.position = position;
							var animator = explosionSprite.GetComponent<Animator>();				
							animator.SetTrigger("explode");
						}), CCDelayTime.actionWithDuration(0.1f));
						actions.Add(animationAction);
					}
				}
				
				// All bursts run in one sequence 0.1 s apart, about 1.5 s for 15 bursts.
				var explosionSelectorAction = CCSequence.actionWithActions(actions.ToArray());
				CCActions.Instance.addAction(explosionSelectorAction, true);
			}
			else if (bubble.Type == GameDefs.BubbleType.BubbleTypeBaloonLaser)
			{
				var position = this.positionOfBubbleWithWidth(this.bubbleSize.x, this.bubbleSize.y, rowIdx, columnIdx);
				position.y = -position.y;
				// Scale factor that stretches the beam to the stage frame's width.
				float scale = this.stage.node.GetComponent<BoxCollider2D>().bounds.size.x / this.stage.laserBeam.GetComponent<BoxCollider2D>().bounds.size.x;
				this.stage.laserBeam.transform.position = position;
				this.stage.laserBeam.transform.localScale = new Vector3(1, 1, 1);
				
				// The beam shows and widens while moving to the stage parent's x, then its second
				// scale goes to 0, and it hides, each step 0.1 s.
				var explosionActionAttachments = CCSequence.actionWithActions(CCShow.action(this.stage.laserBeam.transform),
				                                                              CCSpawn.actionWithActions(CCScaleTo.actionWithDuration(0.1f, this.stage.laserBeam.transform, scale, 1),
				                                                                                        CCMoveTo.actionWithDuration(0.1f, this.stage.laserBeam.transform, new Vector2(this.stage.node.transform.parent.position.x, this.stage.laserBeam.transform.position.y))),
				                                                              CCScaleTo.actionWithDuration(0.1f, this.stage.laserBeam.transform, scale, 0),
				                                                              CCHide.action(this.stage.laserBeam.transform));
				CCActions.Instance.addAction(explosionActionAttachments, true);
			}
        });

		// Row count read when the action is built, before the attach, so the scroll step sees the
		// net change from this shot.
		int currentNumOfRows = this.stage.grid.NumberOfRows;
		
		GameAction stageMovingActionAttachment = GABlockWithFinish.actionWithBlocks((GABlockWithFinish.finishBlock finish) =>
         {
			var currentStageSize = this.stage.node.GetComponent<Collider2D>().bounds.size;
			// Frame height is set again to twice the height of the current rows, as in addBubble.
			currentStageSize.y = GameUtils.heightOfBubbles(this.stage.grid.NumberOfRows, this.bubbleSize.y) * 2.0f;
			this.stage.node.GetComponent<BoxCollider2D>().size = (Vector2)currentStageSize;
			
			var destinationStagePosition = this.stage.node.transform.position;

			// Growth uses the same rule as addBubble, but the move is animated here.
			if (this.stage.grid.NumberOfRows > currentNumOfRows) 
			{
				if (this.adjustNodePositionOnRowCountChange)
				{
                    var stageRows = this.stageStartOffsetInRows + this.stage.grid.NumberOfRows;
                    if (stageRows > this.stageMaxVisibleRows)
                    {
                        var offset = stageRows - this.stageMaxVisibleRows;
                        this.stageStartOffsetInRows -= offset;
                        destinationStagePosition = this.stageNeutralPosition + new Vector3(0, -this.stageStartOffsetInRows * GameDefs.StageRowHeightInPercentOfBubbleHeight * this.bubbleSize.y);
                    }
				}
			}
			else if (this.stage.grid.NumberOfRows < currentNumOfRows)
			{
				// Example: offset -4, 8 rows, min 6 gives 4 < 6, so the offset becomes -2 and the
				// stage drops two rows.
				if (this.stage.grid.NumberOfRows > this.stageMinVisibleRows)
				{
					var stageRows = this.stageStartOffsetInRows + this.stage.grid.NumberOfRows;
					if (stageRows < this.stageMinVisibleRows)
					{
						var offset = this.stageMinVisibleRows - stageRows;
						this.stageStartOffsetInRows += offset;
						destinationStagePosition = this.stageNeutralPosition + new Vector3(0, -this.stageStartOffsetInRows * GameDefs.StageRowHeightInPercentOfBubbleHeight * this.bubbleSize.y);
					}
				}
				else
				{
					// With rows at or below the minimum, any upward scroll is removed and the
					// stage returns to neutral.
					if (this.stageStartOffsetInRows < 0 )
					{
						this.stageStartOffsetInRows = 0;
						destinationStagePosition = this.stageNeutralPosition;
					}
				}
			}
			// Without a move it finishes at once and visibility is not recalculated.
			if (destinationStagePosition == this.stage.node.transform.position)
			{
				finish();
			}
			else
			{
                var action = CCSequence.actionWithActions(CCMoveTo.actionWithDuration(0.5f, this.stage.node.transform, destinationStagePosition),
                                                          CCBlock.actionWithBlock(() => 
                                                          {
					                                          this.adjustBubblesVisibility();
					                                          finish();
				                                          }));
				CCActions.Instance.addAction(action, true);
			}
        });
		
		// Last step of the sequence, so the message goes out only after the scroll has finished.
		GameAction updateStateAttachment = GABlock.actionWithBlock(() =>
        {
			var msg = this.messenger.acquireResuseableMessage();
			msg.type = GameMessages.MessageTypeStageResolved;
			this.messenger.sendMessage(msg);
        });

		GameAction rootAction = GASequence.sequenceWithActions(attachingActionAttachment,
		                                                     GAParallel.parallelWithActions(popingActionAttachment, wobbilingActionAttachment, explosionActionAttachment),
                                                             stageMovingActionAttachment,
                                                             updateStateAttachment);
		return rootAction;
	}
	
	/// <summary>
	/// Random.Range(1, 3) gives 1 or 2. Example: 6 bubbles give "pop_groupsmall1" or
	/// "pop_groupsmall2".
	/// </summary>
	private void playBubbleGroupPopSound(int numOfBubbles)
	{
		string type = null;
		
		int randomizationKey = UnityEngine.Random.Range(1, 3);
		
		if (numOfBubbles <= 4)
		{
			type = "single";
		}
		else if (numOfBubbles <= 8)
		{
			type = "groupsmall";
		}
		else if (numOfBubbles <= 16)
		{
			type = "groupmedium";
		}
		else
		{
			type = "grouplarge";
		}
		
		SoundSystem.Instance.playSfx(String.Format("pop_{0}{1}", type, randomizationKey));
	}

	#endregion

	#region Contact Handling
	
	/// <summary>
	/// Records contacts only for flying bubbles, whose row and column are both -1; hits between
	/// stage bubbles are ignored. Entity A is tested as Bubble or TopBarrier and B as the other
	/// party.
	/// </summary>
	public void bodyBeginContact(Rigidbody2D bodyA, Rigidbody2D bodyB, Collision2D collision, PhysicsContactHelper contactHelperA, PhysicsContactHelper contactHelperB)
	{
		var entityA = contactHelperA.entity;
		if (entityA is Bubble) {
			var bubbleA = (Bubble)entityA;
			var entityB = contactHelperB.entity;
			if (entityB is Bubble) {
				var bubbleB = (Bubble)entityB;
				if (bubbleB.rowIdx == -1 && bubbleB.columnIdx == -1) {
					StageContactInfo contactInfo = new StageContactInfo();
					contactInfo.contactType = StageContactInfoType.StageContactInfoTypeContactWithBubble;
					contactInfo.contactBubble = bubbleB;
					contactInfo.contactStageBubble = bubbleA;
					// Uses the first contact point Unity reports for the collision.
					contactInfo.contactPoint = (Vector3)collision.contacts[0].point;
					contactInfo.contactVelocity = bodyB.velocity;
					this.contactInfos.Add(contactInfo);
				}
			} else if (entityB is BottomBarrier) {
				StageContactInfo contactInfo = new StageContactInfo();
				contactInfo.contactType = StageContactInfoType.StageContactInfoTypeContactWithBarrier;
				contactInfo.contactStageBubble = bubbleA;
				this.contactInfos.Add(contactInfo);
			}
		} else if (entityA is TopBarrier) {
			var entityB = contactHelperB.entity;
			if (entityB is Bubble) {
				var bubbleB = (Bubble)entityB;
				if (bubbleB.rowIdx == -1 && bubbleB.columnIdx == -1) {
					StageContactInfo contactInfo = new StageContactInfo();
					contactInfo.contactType = StageContactInfoType.StageContactInfoTypeContactWithTop;
					contactInfo.contactBubble = bubbleB;
					contactInfo.contactStageBubble = null;
					contactInfo.contactPoint = (Vector3)collision.contacts[0].point;
					contactInfo.contactVelocity = Vector3.zero;
					this.contactInfos.Add(contactInfo);
				}
			}
		}
	}
	
	/// <summary>
	/// Trigger entries from the wobble collider are ignored here and handled in triggerExit.
	/// </summary>
	public void triggerEnter(Rigidbody2D bodyA, Rigidbody2D bodyB, Collider2D collider, PhysicsContactHelper contactHelperA, PhysicsContactHelper contactHelperB)
	{
		if (collider.gameObject.name != "WobbleCollider") {
			var entityA = contactHelperA.entity;
			if (entityA is Bubble) {
				var bubbleA = (Bubble)entityA;
				var entityB = contactHelperB.entity;
				if (entityB is Bubble) {
					var bubbleB = (Bubble)entityB;
					if (bubbleB.rowIdx == -1 && bubbleB.columnIdx == -1) {
						StageContactInfo contactInfo = new StageContactInfo();
						contactInfo.contactType = StageContactInfoType.StageContactInfoTypeContactWithPowerup;
						contactInfo.contactBubble = bubbleB;
						contactInfo.contactStageBubble = bubbleA;
						// The contact point is the stage bubble's own position; no collision
						// points exist for triggers.
						contactInfo.contactPoint = bubbleA.node.transform.position;
						contactInfo.contactVelocity = bodyB.velocity;
						
						this.contactInfos.Add(contactInfo);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// A flying bubble leaving a stage bubble's wobble collider records a wobble contact, unless
	/// the stage bubble's type does not collide with shooting bubbles.
	/// </summary>
	public void triggerExit(Rigidbody2D bodyA, Rigidbody2D bodyB, Collider2D collider, PhysicsContactHelper contactHelperA, PhysicsContactHelper contactHelperB)
	{
		if (collider.gameObject.name == "WobbleCollider") {
			var entityA = contactHelperA.entity;
			if (entityA is Bubble) {
				var bubbleA = (Bubble)entityA;
				
				var bubbleADefs = GameDefs.BubbleTypeInfos[(int)bubbleA.Type];
				if (!bubbleADefs.collidesWithShootingBubble)
				{
					return;
				}

				// The flying bubble is found through the node that is the parent of the collider's
				// transform.
				SceneNodeBubbleNode bubbleNode = collider.transform.parent.gameObject.GetComponent<SceneNodeBubbleNode>();

				// x and y become the midpoint of the two positions; z stays the sum.
				Vector3 contactPoint = bubbleA.node.transform.position + bubbleNode.transform.position;
				contactPoint.x /= 2.0f;
				contactPoint.y /= 2.0f;


				StageContactInfo contactInfo = new StageContactInfo();
				contactInfo.contactType = StageContactInfoType.StageContactInfoTypeContactWithWobbleCollider;
				contactInfo.contactStageBubble = bubbleA;
				contactInfo.contactBubble = bubbleNode.bubbleEntity;
				contactInfo.contactPoint = contactPoint;
				contactInfo.contactVelocity = contactInfo.contactBubble.body.velocity;

				this.contactInfos.Add(contactInfo);
			}
		}
	}
	#endregion
	
	#region MessangerGameMesageReceiver interface
	
	/// <summary>
	/// Contacts are only processed at update end, after the frame's physics callbacks have all been
	/// collected.
	/// </summary>
	public void receiveMessage(MessangerGameMessage message)
	{
		if (message.type == GameMessages.MessageTypeUpdateEnd){
			//1. Process contact events.
			if (this.contactInfos.Count > 0)
			{
				StageContactInfo earliestContact = null;

				// Every qualifying powerup contact is handled, not just one.
				foreach (var contactInfo in this.contactInfos)
				{
					var handleContact = contactInfo.contactType == StageContactInfoType.StageContactInfoTypeContactWithPowerup && contactInfo.contactStageBubble != null && !GameDefs.BubbleTypeInfos[(int)contactInfo.contactStageBubble.Type].collidesWithShootingBubble;
					if (handleContact)
					{
						this.handleContactWithPowerUp(contactInfo);
					}
				}

				// The first top or colliding-bubble contact wins. Wobble contacts are only kept if
				// no such contact follows. Example: [wobble1, wobble2, bubble] picks bubble;
				// [wobble1, wobble2] picks wobble2.
				foreach (var contactInfo in this.contactInfos)
				{
                    if (contactInfo.contactType == StageContactInfoType.StageContactInfoTypeContactWithWobbleCollider)
                    {
                        earliestContact = contactInfo;
                    }

                    if (contactInfo.contactType == StageContactInfoType.StageContactInfoTypeContactWithTop)
                    {
                        earliestContact = contactInfo;
                        break;
                    }
                    else if (contactInfo.contactType == StageContactInfoType.StageContactInfoTypeContactWithBubble)
					{
						var handleContact = GameDefs.BubbleTypeInfos[(int)contactInfo.contactStageBubble.Type].collidesWithShootingBubble;
						if (handleContact)
						{
							earliestContact = contactInfo;
                            break;
						}
					}
				}

                if (earliestContact != null)
                {
                    if (earliestContact.contactType == StageContactInfoType.StageContactInfoTypeContactWithTop)
                    {
                        this.handleContactWithTop(earliestContact);
                    }
                    else if (earliestContact.contactType == StageContactInfoType.StageContactInfoTypeContactWithBubble)
					{
						this.handleContactWithBaloon(earliestContact);
					}	
                    else if (earliestContact.contactType == StageContactInfoType.StageContactInfoTypeContactWithWobbleCollider)
					{
						this.handleContactWithWobble(earliestContact);
					}
                }

                var hitBarrier = false;
                foreach (var contactInfo in this.contactInfos)
				{
                    if (contactInfo.contactType == StageContactInfoType.StageContactInfoTypeContactWithBarrier)
                    {
                        hitBarrier = true;
                        break;
                    }
                }
				// Cleared whether or not a contact was handled, so unchosen contacts are dropped.
				this.contactInfos.Clear();

                if (hitBarrier)
                {
                    var msg = this.messenger.acquireResuseableMessage();
                    msg.type = GameMessages.MessageTypeStageHitBarrier;
                    this.messenger.sendMessage(msg);
                }
            }

            if (this.stageFallEnabled)
            {
                // paramF1 of the update-end message is the frame time.
                float deltaT = message.paramF1;
				var fallspeed = this.stageFallSpeed;
                
                var stageRows = this.stageStartOffsetInRows + this.stage.grid.NumberOfRows;
                // Example: speed 0.2 rows/s and dt 0.016 s add 0.0032 rows; with a multiplier of 3
                // that becomes 0.0096.
                if (stageRows < this.stageFastFallMaxRows)
                {
					fallspeed *= stageFastFallMultiplier;
                }

                this.stageStartOffsetInRows += fallspeed * deltaT;
                this.stage.node.transform.position = this.stageNeutralPosition + new Vector3(0, -this.stageStartOffsetInRows * GameDefs.StageRowHeightInPercentOfBubbleHeight * this.bubbleSize.y);
                this.adjustBubblesVisibility();

                // The node moves every frame; one last-row body is woken so it takes part in
                // physics and can report a contact with the bottom barrier.
                if (this.stage.grid.NumberOfRows > 0)
                {
                    var anyBubble = this.stage.grid.anyBubbleInLastRow();
                    anyBubble.body.WakeUp();
                }
            }
		}
	}

	/// <summary>
	/// Only clears the field; the next contact replaces it anyway.
	/// </summary>
	public void gameActionDidFinish(GameAction action)
	{
		this.action = null;
	}
	
	#endregion

}
