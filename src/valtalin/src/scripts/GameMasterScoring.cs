/*
 * Keeps the game score and shows floating score labels in response to messenger messages. Single
 * bubbles, unused bubbles and bonus powerups add fixed or growing amounts at the message's
 * position. Group and floating group destructions add combo and drop bonuses shown at the centre
 * of the group's bounds. A stage resolved message resets the bonus state when that turn destroyed
 * no group. Each score change rewrites the score text as six zero-padded digits, and activate must
 * create the label nodes before messages arrive.
 */
using UnityEngine;

public class GameMasterScoring : MessangerGameMesageReceiver {

	public GameMaster gameMaster;
	public MessangerGameMessanger messenger;
	public Game game;

	private AnimatedNodeCache scorePointTextCache;

	private SceneNodeTextWithLabelNode comboBonusTextNode;
	private SceneNodeTextWithLabelNode dropBonusTextNode;

	/// <summary>
	/// Set by a group destruction and cleared on each stage resolved message; it decides whether
	/// the bonus chain survives the turn.
	/// </summary>
	private bool destroyedGroupOfBubbles;
	/// <summary>
	/// Counts destroyed unused bubbles and is not reset in this class, so each one scores 10 more
	/// than the last.
	/// </summary>
	private int numberOfUnusedBubble;

	/// <summary>
	/// Combo turn counter and running total of destroyed bubbles, shared by the combo and drop
	/// bonuses until resetBonus.
	/// </summary>
	private int bonusComboTurn;
	private int bonusBubblesDestroyed;

	const int GameScorePointTextCacheInitialSize = 64;

	public void activate() {
		scorePointTextCache = new AnimatedNodeCache("Prefabs/HUD/ScorePointsLabel", gameMaster.sceneNode.gameObject, GameScorePointTextCacheInitialSize);

		dropBonusTextNode = (Object.Instantiate(Resources.Load("Prefabs/HUD/ScoreDropBonusPointsLabel")) as GameObject).GetComponent<SceneNodeTextWithLabelNode>();
		dropBonusTextNode.transform.parent = gameMaster.sceneNode.transform;

		comboBonusTextNode = (Object.Instantiate(Resources.Load("Prefabs/HUD/ScoreComboBonusPointsLabel")) as GameObject).GetComponent<SceneNodeTextWithLabelNode>();
		comboBonusTextNode.transform.parent = gameMaster.sceneNode.transform;

		messenger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeStageResolved, 100);
		messenger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypePowerupCollected, 100);
		messenger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeBubbleFloatingGroupDestroyed, 100);
		messenger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeBubbleGroupDestroyed, 100);
		messenger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeUnusedBubbleDestroyed, 100);
		messenger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeBubbleDestroyed, 100);
	}

	public void deactivate() {
		messenger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeStageResolved);
		messenger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypePowerupCollected);
		messenger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeBubbleFloatingGroupDestroyed);
		messenger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeBubbleGroupDestroyed);
		messenger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeUnusedBubbleDestroyed);
		messenger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeBubbleDestroyed);

		scorePointTextCache = null;

		Object.Destroy(dropBonusTextNode.gameObject);
		Object.Destroy(comboBonusTextNode.gameObject);
	}

	public void receiveMessage(MessangerGameMessage message) {
		if (message.type == GameMessages.MessageTypeBubbleDestroyed) {
			int score = GameDefs.ScoreForBubble;
			Vector3 position = new Vector3(message.paramF1, message.paramF2);
			showScoreLabel(score, position);
			gameMaster.score += score;
			gameMaster.scoreNode.setText(gameMaster.score.ToString("D6"));

		} else if (message.type == GameMessages.MessageTypeUnusedBubbleDestroyed) {
			// The first unused bubble scores ScoreForUnusedBubble, the second 10 more, the third
			// 20 more, and so on.
			int score = GameDefs.ScoreForUnusedBubble + numberOfUnusedBubble * 10;
			numberOfUnusedBubble++;

			Vector3 position = new Vector3(message.paramF1, message.paramF2);
			showScoreLabel(score, position);
			gameMaster.score += score;
			gameMaster.scoreNode.setText(gameMaster.score.ToString("D6"));

		} else if (message.type == GameMessages.MessageTypeBubbleGroupDestroyed) {
			int nodesDestroyedSize = message.paramI1;
			int extraBubblesDestroyedSize = message.paramI2;
			// The bonus is based on paramI1 minus paramI2, and bonusBubblesDestroyed grows by that
			// same difference.
			int bonus = comboBonus(nodesDestroyedSize - extraBubblesDestroyedSize);

			if (bonus > 0) {
				// paramF1 to paramF4 are x, y, width and height; the label goes to the rectangle's
				// centre.
				Rect rectBounds = new Rect(message.paramF1, message.paramF2, message.paramF3, message.paramF4);
				Vector3 position = rectBounds.center;
				showComboBonusLabel(bonus, position);
				gameMaster.score += bonus;
				gameMaster.scoreNode.setText(gameMaster.score.ToString("D6"));
			}
			// Set even when no bonus was paid, so the next stage resolved message keeps the chain
			// going.
			destroyedGroupOfBubbles = true;

		} else if (message.type == GameMessages.MessageTypeBubbleFloatingGroupDestroyed) {
			int nodesDestroyedSize = message.paramI1;
			int extraBubblesDestroyedSize = message.paramI2;
			int bonus = dropBonus(nodesDestroyedSize - extraBubblesDestroyedSize);
			if (bonus > 0) {
				Rect rectBounds = new Rect(message.paramF1, message.paramF2, message.paramF3, message.paramF4);
				Vector3 position = rectBounds.center;
				showDropBonusLabel(bonus, position);
				gameMaster.score += bonus;
				gameMaster.scoreNode.setText(gameMaster.score.ToString("D6"));
			}

		} else if (message.type == GameMessages.MessageTypePowerupCollected) {
			GameDefs.BubbleType type = (GameDefs.BubbleType)message.paramI1;
			if (type == GameDefs.BubbleType.BubbleTypePowerupBonus) {
				int score = GameDefs.ScoreForBonusBubble;
				Vector3 position = new Vector3(message.paramF1, message.paramF2);
				showScoreLabel(score, position);
				gameMaster.score += score;
				gameMaster.scoreNode.setText(gameMaster.score.ToString("D6"));
			}
		} else if (message.type == GameMessages.MessageTypeStageResolved) {
			// A turn with no group destroyed breaks the chain; the flag is cleared for the next
			// turn either way.
			if (!destroyedGroupOfBubbles) {
				resetBonus();
			}
			destroyedGroupOfBubbles = false;
		}
	}

	void showScoreLabel(int score, Vector3 position) {
		// Takes a label node from the cache built in activate instead of instantiating one.
		SceneNodeTextWithOutlineNode scorePointTextNode = scorePointTextCache.acquireReusableNode().GetComponent<SceneNodeTextWithOutlineNode>();
		scorePointTextNode.transform.position = position;
		scorePointTextNode.setText(score.ToString());
		scorePointTextNode.animator.Play("ScorePointsLabel_Fly");
	}

	/// <summary>
	/// Pays only from the third group in a chain onward. For example, with 20 bubbles destroyed
	/// earlier in the chain and 3 now, the bonus is 3 × ScoreComboBonusBubbleScore plus
	/// sumOfArithmeticSequence(200, 10, 3).
	/// </summary>
	int comboBonus(int bubblesDestroyed) {
		bonusComboTurn++;

		int returnBonus = 0;
		int bulletsLimit = bonusBubblesDestroyed;
		bonusBubblesDestroyed += bubblesDestroyed;

		if (bonusComboTurn >= 3) {
			int base_pts = bubblesDestroyed * GameDefs.ScoreComboBonusBubbleScore;
			int plus_pts = UtilsGameMath.sumOfArithmeticSequence(bulletsLimit * 10, 10, bubblesDestroyed);
			returnBonus = base_pts + plus_pts;
		}
		return returnBonus;
	}

	void showComboBonusLabel(int bonus, Vector3 position) {
		comboBonusTextNode.transform.position = position;
		comboBonusTextNode.setText(bonus.ToString());
		comboBonusTextNode.GetComponent<Animator>().Play("ScoreComboBonusPointsLabel_Fly");
	}

	/// <summary>
	/// Unlike the combo bonus, this pays from the first drop and does not advance bonusComboTurn,
	/// but it adds to the same running total, so drops raise later combo bonuses.
	/// </summary>
	int dropBonus(int bubblesDestroyed) {
		int bulletsLimit = bonusBubblesDestroyed;
		bonusBubblesDestroyed += bubblesDestroyed;

		int base_pts = bubblesDestroyed * GameDefs.ScoreDropBonusBubbleScore;
		int plus_pts = UtilsGameMath.sumOfArithmeticSequence(bulletsLimit * 10, 10, bubblesDestroyed);
		return base_pts + plus_pts;
	}

	void showDropBonusLabel(int bonus, Vector3 position) {
		dropBonusTextNode.transform.position = position;
		dropBonusTextNode.setText(bonus.ToString());
		dropBonusTextNode.GetComponent<Animator>().Play("ScoreDropBonusPointsLabel_Fly");
	}

	/// <summary>
	/// Reached only from a stage resolved message when the turn destroyed no group.
	/// </summary>
	void resetBonus() {
		bonusComboTurn = 0;
		bonusBubblesDestroyed = 0;
	}
}
